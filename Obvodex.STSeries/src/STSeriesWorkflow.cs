using System;

using System.Xml;

using System.Collections.Generic;

using System.IO;

using System.Security;


namespace Obvodex.STSeries
{
	/// <summary>
	/// Parses an XML Workflow file into <see cref="STSeriesWorkflowPhase">Phases</see>, which may be used
	/// to display signature capture screens, etc.
	/// </summary>
	/// <seealso cref="STSeriesWorkflowException"/>
	/// <seealso cref="STSeriesWorkflowPhase"/>
	/// <seealso cref="ISTSeriesWorkflowPhase"/>
	/// <seealso cref="STSeriesWorkflowButton"/>
	/// <seealso cref="STSeriesWorkflowImage"/>
	public class STSeriesWorkflowParser
	{
		/// <summary>
		/// Instantiates a Workflow Parser
		/// </summary>
		public STSeriesWorkflowParser()
		{
		}
		
		//////////////
		// Functions
		
		/// <summary>
		/// Parses the XML Workflow file, and produces a list of Workflow Phases.
		/// </summary>
		/// <exception cref="STSeriesWorkflowException">The Workflow.xml file contains
		/// an unrecognized format and does not conform to the XSD schema.</exception>
		/// <returns>A List of Workflow Phases from scratch. The phases contain all buttons,
		/// texts, and images.</returns>
		/// <param name="workflowFilename">The filename of the Workflow XML file to parse.</param>
		public List<ISTSeriesWorkflowPhase> Parse(string workflowFilename)
		{
			// Filled phase by phase in file order. If any phase fails, the whole list is cleared
			// and an exception is thrown, so callers never get a partial workflow.
			List<ISTSeriesWorkflowPhase> list = new List<ISTSeriesWorkflowPhase>();
			FileInfo fInfo = new FileInfo(workflowFilename);
			
			// A missing file is not an error here: the method returns an empty list. Callers must
			// check for zero phases themselves.
			if(fInfo.Exists)
			{
				try
				{
					XmlDocument doc = new XmlDocument();
					// With no resolver, loading never fetches external DTDs or entities that the
					// file refers to. Only the file's own content is parsed.
					doc.XmlResolver = null;
					doc.Load(fInfo.ToString());
					
					XmlNode root = doc.DocumentElement;
					// The path is absolute from the document root, so only Phase elements directly
					// under a Workflow root are read. Phases under any other root element are
					// ignored.
					XmlNodeList phases = root.SelectNodes("/Workflow/Phase");
					
					// for each phase
					for(int i = 0; i < phases.Count; ++i)
					{
						XmlNode phase = phases.Item(i);
						XmlAttributeCollection phaseAttrs = phase.Attributes;
						List<STSeriesWorkflowButton> buttonList = new List<STSeriesWorkflowButton>();
						
						// Relative paths, so only direct children of this Phase count. Nested
						// Image or Button elements further down are not seen.
						XmlNodeList phaseImage = phase.SelectNodes("Image");
						XmlNodeList buttons = phase.SelectNodes("Button");
						
						// The -1 defaults matter only for nextPhaseId and previousPhaseId, which
						// keep -1 when the attribute is present but empty. Every other value is
						// always overwritten or the parse throws.
						int phaseId = -1;
						string imageFilename = null;
						int imageX = -1;
						int imageY = -1;
						int previousPhaseId = -1;
						int nextPhaseId = -1;
						
						// Each failed check below throws inside the try, so the catch-all rewraps
						// it as a new STSeriesWorkflowException with the same message.
						if(phaseAttrs.GetNamedItem("phaseId") == null)
						{
							throw new STSeriesWorkflowException("There must be 1 phaseId for each Phase");
						}
						if(phaseImage.Count != 1)
						{
							throw new STSeriesWorkflowException("There must be 1 Image for each Phase");
						}
						if(buttons.Count < 1)
						{
							throw new STSeriesWorkflowException("There must be at least 1 Button per Phase");
						}
						
						// Int32.Parse throws on empty or non-numeric text, such as phaseId="".
						// That becomes an STSeriesWorkflowException through the general catch.
						phaseId = Int32.Parse(phaseAttrs.GetNamedItem("phaseId").InnerText);
						
						XmlAttributeCollection imageAttrs = phaseImage.Item(0).Attributes;
						
						if(imageAttrs.GetNamedItem("file") == null)
						{
							throw new STSeriesWorkflowException("There must be 1 file for each Image");
						}
						if(imageAttrs.GetNamedItem("x") == null)
						{
							throw new STSeriesWorkflowException("There must be 1 X location for each Image");
						}
						if(imageAttrs.GetNamedItem("y") == null)
						{
							throw new STSeriesWorkflowException("There must be 1 Y location for each Image");
						}
						
						imageFilename = imageAttrs.GetNamedItem("file").InnerText;
						imageX = Int32.Parse(imageAttrs.GetNamedItem("x").InnerText);
						imageY = Int32.Parse(imageAttrs.GetNamedItem("y").InnerText);
						
						// Both link attributes must exist, but either may be empty. For example,
						// previousPhaseId="" on the first screen yields -1, meaning there is no
						// previous phase.
						if(phaseAttrs.GetNamedItem("nextPhaseId") == null)
						{
							throw new STSeriesWorkflowException("There must be 1 nextPhaseId for each Phase");
						}
						if(phaseAttrs.GetNamedItem("previousPhaseId") == null)
						{
							throw new STSeriesWorkflowException("There must be 1 previousPhaseId for each Phase");
						}
						
						// Only a non-empty value is parsed. Whitespace such as " " still reaches
						// Int32.Parse and fails the whole file.
						if(phaseAttrs.GetNamedItem("nextPhaseId").InnerText.Length > 0)
						{
							nextPhaseId = Int32.Parse(phaseAttrs.GetNamedItem("nextPhaseId").InnerText);
						}
						if(phaseAttrs.GetNamedItem("previousPhaseId").InnerText.Length > 0)
						{
							previousPhaseId = Int32.Parse(phaseAttrs.GetNamedItem("previousPhaseId").InnerText);
						}
						
						// for each button
						for(int b = 0; b < buttons.Count; ++b)
						{
							XmlNode button = buttons.Item(b);
							XmlAttributeCollection buttonAttrs = button.Attributes;
							
							int left = -1;
							int right = -1;
							int top = -1;
							int bottom = -1;
							string buttonType = null;
							// This initial value is always replaced by the mapping below, or the
							// parse throws. It is never a silent fallback for an unknown type.
							STSeriesWorkflowButton.WorkflowButtonType type = STSeriesWorkflowButton.WorkflowButtonType.ACCEPT_SIGNATURE;
							
							if(buttonAttrs.GetNamedItem("left") == null)
							{
								throw new STSeriesWorkflowException("There must be 1 left attribute for each Button");
							}
							if(buttonAttrs.GetNamedItem("right") == null)
							{
								throw new STSeriesWorkflowException("There must be 1 right attribute for each Button");
							}
							if(buttonAttrs.GetNamedItem("top") == null)
							{
								throw new STSeriesWorkflowException("There must be 1 top attribute for each Button");
							}
							if(buttonAttrs.GetNamedItem("bottom") == null)
							{
								throw new STSeriesWorkflowException("There must be 1 bottom attribute for each Button");
							}
							if(buttonAttrs.GetNamedItem("buttonType") == null)
							{
								throw new STSeriesWorkflowException("There must be 1 buttonType attribute for each Button");
							}
							
							// Coordinates are taken as written. No check is made that left is less
							// than right or that top is less than bottom.
							left = Int32.Parse(buttonAttrs.GetNamedItem("left").InnerText);
							right = Int32.Parse(buttonAttrs.GetNamedItem("right").InnerText);
							top = Int32.Parse(buttonAttrs.GetNamedItem("top").InnerText);
							bottom = Int32.Parse(buttonAttrs.GetNamedItem("bottom").InnerText);
							
							buttonType = buttonAttrs.GetNamedItem("buttonType").InnerText;
							
							// Matching ignores case under the current culture, so "nextscreen" and
							// "NEXTSCREEN" both map to NEXT_SCREEN. The XML names differ from the
							// enum names, for example ClearSignature maps to CLEAR_SCREEN.
							if(buttonType.Equals("NextScreen", StringComparison.CurrentCultureIgnoreCase))
							{
								type = STSeriesWorkflowButton.WorkflowButtonType.NEXT_SCREEN;
							}
							else if(buttonType.Equals("HomeScreen", StringComparison.CurrentCultureIgnoreCase))
							{
								type = STSeriesWorkflowButton.WorkflowButtonType.HOME_SCREEN;
							}
							else if(buttonType.Equals("PreviousScreen", StringComparison.CurrentCultureIgnoreCase))
							{
								type = STSeriesWorkflowButton.WorkflowButtonType.PREVIOUS_SCREEN;
							}
							else if(buttonType.Equals("ClearSignature", StringComparison.CurrentCultureIgnoreCase))
							{
								type = STSeriesWorkflowButton.WorkflowButtonType.CLEAR_SCREEN;
							}
							else if(buttonType.Equals("AcceptSignature", StringComparison.CurrentCultureIgnoreCase))
							{
								type = STSeriesWorkflowButton.WorkflowButtonType.ACCEPT_SIGNATURE;
							}
							else
							{
								throw new STSeriesWorkflowException("Unrecognized ButtonType: " + buttonType);
							}
							
							STSeriesWorkflowButton workflowButton = new STSeriesWorkflowButton(left, right, top, bottom, type);
							// List order matters: StartPhase turns the button at index i into
							// device region i + 3. Reordering Button elements changes region
							// numbers.
							buttonList.Add(workflowButton);
						}
						
						STSeriesWorkflowImage workflowImage = new STSeriesWorkflowImage(imageX, imageY, imageFilename);
						STSeriesWorkflowPhase workflowPhase = new STSeriesWorkflowPhase(phaseId, 
						                                                                previousPhaseId, 
						                                                                nextPhaseId, 
						                                                                workflowImage, 
						                                                                buttonList);
						
						// Phase IDs are not checked for duplicates, and next or previous targets
						// are not checked to exist. The list holds phases in file order, not by
						// ID.
						list.Add(workflowPhase);
					}
				}
				catch(FileNotFoundException fnfe)
				{
					// Clears the phases already added before the failure, so nothing partial
					// escapes.
					list.Clear();
					throw new STSeriesWorkflowException(fnfe.Message);
				}
				catch(UnauthorizedAccessException uae)
				{
					list.Clear();
					throw new STSeriesWorkflowException(uae.Message);
				}
				catch(DirectoryNotFoundException dnfe)
				{
					list.Clear();
					throw new STSeriesWorkflowException(dnfe.Message);
				}
				catch(SecurityException se)
				{
					list.Clear();
					throw new STSeriesWorkflowException(se.Message);
				}
				catch(Exception e)
				{
					list.Clear();
					throw new STSeriesWorkflowException(e.Message);
				}
			}
			else
			{
				// file doesn't exist, an empty list is returned
			}
			
			return list;
		}
	}
	
	/// <summary>
	/// A Workflow is a collection of phases that may be displayed in a certain order, based on
	/// user input.  This class is an implementation of a <see cref="STSeriesWorkflowPhase"/>, and should 
	/// be created by calling <see cref="STSeriesWorkflowParser"/>, or passing in all of this information 
	/// to the constructor.
	/// <para>
	/// Typically this is a collection of buttons related to certain data entry, a second data entry screen, 
	/// a signature capture box, etc.  Data entry fields should be linked with buttons.
	/// </para>
	/// </summary>
	/// <seealso cref="STSeriesWorkflowException"/>
	/// <seealso cref="STSeriesWorkflowButton"/>
	/// <seealso cref="ISTSeriesWorkflowPhase"/>
	/// <seealso cref="STSeriesWorkflowImage"/>
	/// <seealso cref="STSeriesWorkflowParser"/>
	public class STSeriesWorkflowPhase : ISTSeriesWorkflowPhase
	{
		// The first Region ID that a Workflow may use is 3
		private static int FIRST_REGION_ID = 3;
		
		/// <summary>
		/// Set once in the constructor. The XML parser supplies -1 for an empty next or previous
		/// link.
		/// </summary>
		private int phaseId;
		private int previousPhaseId;
		private int nextPhaseId;
		private STSeriesWorkflowImage image;
		/// <summary>
		/// The caller's list is kept, not copied. An index in this list fixes the button's region
		/// number, FIRST_REGION_ID + index.
		/// </summary>
		private List<STSeriesWorkflowButton> buttons;
		/// <summary>
		/// Set by StartPhase. StopPhase and ButtonSelected rely on it, so neither may run before
		/// StartPhase.
		/// </summary>
		private STSeriesDevice currentDevice;
		private PhaseCompleteDelegate phaseCallback;
		private STNullDevice.ButtonSelectedEventHandler bHandler;
		/// <summary>
		/// Once true, further button events are ignored. This keeps a phase from reporting
		/// completion twice before it is unregistered.
		/// </summary>
		private bool phaseComplete;
		
		/// <summary>
		/// Called when the phase is complete, with the phaseId to go to next.
		/// </summary>
		/// <param name="sender">The phase that has completed.</param>
		/// <param name="phaseId">The phase to go to next, or -1 when the signature was accepted.</param>
		public delegate void PhaseCompleteDelegate(object sender, int phaseId);
		
		/// <summary>
		/// Manually instantiates a workflow, contains a phaseId, next and previous phase IDs.  A workflow
		/// phase consists of a set of buttons, and an image.  A <see cref="STSeriesWorkflowPhase"/>
		/// is registered against a device, and may then be started and stopped.
		/// </summary>
		/// <param name="phaseId">The current phase identification.<para><B>NOTE</B>: 1 is the 
		/// special phaseId for the first phase, there is always a 'first phase' that is entered.  
		/// This is usually the starting point for most documents.</para></param>
		/// <param name="nextPhaseId">The phase to go to if the NEXT SCREEN button is touched.  
		/// Make this -1 if this is no next phase (i.e. for the last form).</param>
		/// <param name="previousPhaseId">The phase to go to if the PREVIOUS SCREEN button is 
		/// touched - make this -1 if this is the very first form.</param>
		/// <param name="buttons">A List of Workflow Buttons to add to the phase before it is displayed.</param>
		/// <param name="image">The background image Workflow Image to overlay on the LCD, in BitMap (*.bmp) 
		/// format.  MUST be monochrome BitMap format - you may use the FontBuilder 
		/// Utility to create these images.  You may include many text strings 
		/// in a single image.</param>
		public STSeriesWorkflowPhase(int phaseId, int previousPhaseId, int nextPhaseId, STSeriesWorkflowImage image, List<STSeriesWorkflowButton> buttons)
		{
			this.previousPhaseId = previousPhaseId;
			this.phaseId = phaseId;
			this.nextPhaseId = nextPhaseId;
			this.image = image;
			this.buttons = buttons;
		}
		
		
		/////////////////
		// Functions
		
		
		/// <summary>
		/// Gets the workflow phase ID.
		/// </summary>
		/// <returns>Workflow Phase id</returns>
		public int GetPhaseId()
		{
			return phaseId;
		}
		
		
		/// <summary>
		/// Gets the Phase Id to change to if the NEXT SCREEN Button is pressed.
		/// </summary>
		/// <returns>-1 if there is no next screen</returns>
		public int GetNextPhaseId()
		{
			return nextPhaseId;
		}
		
		
		/// <summary>
		/// Gets the Phase Id to return to if the PREVIOUS SCREEN button is pressed.
		/// </summary>
		/// <returns>-1 if there is no previous screen</returns>
		public int GetPreviousPhaseId()
		{
			return previousPhaseId;
		}
		
		
		/// <summary>
		/// Starts the current phase on the device: enables ink on the container when the phase
		/// accepts a signature, writes a region for each button, renders the background image
		/// and registers for button events.
		/// <para>
		/// This method should only be called once per form, otherwise you should expect spurious
		/// screen results.
		/// </para>
		/// </summary>
		public void StartPhase(STSeriesDevice device, PhaseCompleteDelegate callback)
		{
			// Reset first so a phase object can be started again after a previous completion.
			phaseComplete = false;
			currentDevice = device;
			phaseCallback = callback;
			// Pending region edits on the device are thrown away before the regions for this phase
			// are written.
			currentDevice.DiscardRegionChanges();
			
			// Ink is enabled only if at least one button accepts a signature. A screen of
			// navigation buttons gets a container without ink.
			bool capture = false;
			foreach(STSeriesWorkflowButton button in buttons)
			{
				if(button.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.ACCEPT_SIGNATURE)
				{
					capture = true;
					break;
				}
			}
			
			//find the container in the current device, if it doesn't exist then don't add it
			//if it *does* exist then take it and modify the properties
			
			STSeriesRegion[] tempRegions = currentDevice.CurrentDisplay.Regions;
			STSeriesContainerRegion container = null;
			
			for(int i=0; i<tempRegions.Length; ++i)
			{
				// Region 2 is the container that the button regions below attach to through
				// ContainerNumber. If it is absent, buttons are still written.
				if(tempRegions[i].RegionNumber == 2)
				{
					// Casts region 2 to a container region. Any other region type with that number
					// makes this cast throw InvalidCastException.
					container = (STSeriesContainerRegion)tempRegions[i];
					break;
				}
			}
			
			//enable ink on the container if a signature is to be captured
			if(container != null)
			{
				container.InkEnabled = capture;
				container.SetDevice(currentDevice);
				container.WriteRegion();
			}
			
			// Set up buttons from XML configuration
			for(int id = FIRST_REGION_ID; id < buttons.Count + FIRST_REGION_ID; ++id)
			{
				STSeriesWorkflowButton button = buttons[id - FIRST_REGION_ID];
				
				STSeriesButtonRegion region = new STSeriesButtonRegion();
				region.Top = button.Top;
				region.Left = button.Left;
				region.Right = button.Right;
				region.Bottom = button.Bottom;
				region.RegionNumber = id;
				region.ContainerNumber = 2;
				region.Visible = true;
				region.HighlightOnSelect = false;
				region.HasFrame = false;
				region.Caption = "";
				
				if(button.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.NEXT_SCREEN 
				    || button.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.ACCEPT_SIGNATURE)
				{
					// Moving to the next screen or accepting the signature clears the container
					// when the region is selected. Previous, Home and Clear do not.
					region.ClearContainerOnSelect = true;
				}
				else
				{
					region.ClearContainerOnSelect = false;
				}
				
				region.Enabled = true;
				region.SetDevice(currentDevice);
				currentDevice.CurrentDisplay.AddRegion(region);
				region.WriteRegion();
			}
			
			// Render the image
			currentDevice.RenderImageAsBW(image.Filename, (ushort)image.X, (ushort)image.Y);
			
			// Register for events
			bHandler = new STNullDevice.ButtonSelectedEventHandler(ButtonSelected);
			// Registration comes last, so no button event can reach this phase before its regions
			// and image are in place.
			device.RegisterForButtonSelectedEvent(this, bHandler);
		}
		
		
		/// <summary>
		/// Stops the current phase and unregisters from the device's button events.
		/// <para>
		/// This method should only be called once per form.
		/// </para>
		/// </summary>
		public void StopPhase()
		{
			// Set before unregistering, so an event already in flight is ignored.
			phaseComplete = true;
			
			currentDevice.UnregisterForButtonSelectedEvent(this, bHandler);
		}
		
		
		/// <summary>
		/// Callback method for when a workflow button is pressed.  This method is used to alert the driver
		/// code that the current workflow phase is complete, and to go to the next one.  Listen on a phase
		/// callback for the next necessary callback.
		/// </summary>
		/// <param name="sender">The device that registered the callback.</param>
		/// <param name="args">Holds information about the event, and contains the button's region number that was touched.</param>
		public void ButtonSelected(object sender, STNullDevice.RegionSelectedEventArgs args)
		{
			// Acts only on finger-up, so a single touch completes at most once rather than on
			// every sampled point.
			if((phaseComplete == false) 
			   && (args.SigPoint.SwitchStatus == STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp))
			{
				for(int i=0; i<buttons.Count; ++i)
				{
					STSeriesWorkflowButton workflowButton = buttons[i];
					// Converts the button index back to the region number assigned in StartPhase.
					// Events for regions outside 3 to 3 + count - 1 match nothing and are ignored.
					if(i+FIRST_REGION_ID == args.RegionNumber)
					{
						if(workflowButton.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.ACCEPT_SIGNATURE)
						{
							// Each completing branch sets the flag and unregisters before invoking
							// the callback. The callback may then start another phase without this
							// one reacting again.
							phaseComplete = true;
							currentDevice.UnregisterForButtonSelectedEvent(this, bHandler);
							// -1 tells the callback that the signature was accepted. A phase whose
							// next link is -1 also reports -1 through NEXT_SCREEN.
							phaseCallback.Invoke(this, -1);
							
						}
						else if(workflowButton.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.CLEAR_SCREEN)
						{
							// Clearing redraws the background image only. The phase stays active
							// and no callback is made.
							currentDevice.RenderImageAsBW(image.Filename, (ushort)image.X, (ushort)image.Y);
						}
						else if(workflowButton.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.NEXT_SCREEN)
						{
							phaseComplete = true;
							currentDevice.UnregisterForButtonSelectedEvent(this, bHandler);
							phaseCallback.Invoke(this, GetNextPhaseId());
						}
						else if(workflowButton.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.PREVIOUS_SCREEN)
						{
							phaseComplete = true;
							currentDevice.UnregisterForButtonSelectedEvent(this, bHandler);
							phaseCallback.Invoke(this, GetPreviousPhaseId());
						}
						else if(workflowButton.ButtonType == STSeriesWorkflowButton.WorkflowButtonType.HOME_SCREEN)
						{
							phaseComplete = true;
							currentDevice.UnregisterForButtonSelectedEvent(this, bHandler);
							// Home always goes to phase 1, whatever this phase's links are.
							phaseCallback.Invoke(this, 1);
						}
					}
				}
			}
		}
	}
}
