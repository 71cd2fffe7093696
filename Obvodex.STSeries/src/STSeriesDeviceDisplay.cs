namespace Obvodex.STSeries
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Collections;
	using System.Diagnostics;
	using System.IO;

	// A different version of this routine is used with each Dll
	// The different version of this file are handled using
	// Precompiler directives.  The STSERIES_50_DLL flag is
	// passed as a Compiler Define/Preprocessor symbol from the
	// compiler.

	#region STSERIES_50_DLL
	#if STSERIES_50_DLL

	[ClassInterface(ClassInterfaceType.None)]
	[Guid("FF0DF225-63C4-4F46-ADC4-69D724204EF0")]
	[ComVisible(true)]
	public class STSeriesDeviceDisplay : ISTSeriesDeviceDisplay
	{

		#region Variable Declarations
		int brightness= 0;														// Holds Brightness
		int contrast = 0;														// Holds Contrast
		STSeriesDevice currentDevice = null;									// Holds the current device
		string displayName = "Current Display";									// Holds the name of this Display
		ArrayList displayRegions = new ArrayList();								// Holds all the regions in this Display
		int saturationB = 0;													// Holds the Blue state
		int saturationG = 0;													// Holds the Green state
		int saturationR = 0;													// Holds the Red state
		#endregion

		#region Constructors
		public STSeriesDeviceDisplay()
		{
			BrightnessIsSupported = false;
			ContrastIsSupported = false;
			RGBSaturationIsSupported = false;
		}
		#endregion

		#region Properties

		bool brightnessIsSupported;

		/// <summary>
		/// Device property - True if device supports Brightness
		/// </summary>
		public bool BrightnessIsSupported
		{
			get
			{
				return brightnessIsSupported;
			}
			set
			{
				brightnessIsSupported = value;
			}
		}

		bool contrastIsSupported;

		/// <summary>
		/// Device property - True if device supports Contrast
		/// </summary>
		public bool ContrastIsSupported
		{
			get
			{
				return contrastIsSupported;
			}
			set
			{
				contrastIsSupported = value;
			}
		}

		bool rgbSaturationIsSupported;

		/// <summary>
		/// Device property - True if the device supports saturation
		/// </summary>
		public bool RGBSaturationIsSupported
		{
			get
			{
				return rgbSaturationIsSupported;
			}
			set
			{
				rgbSaturationIsSupported = value;
			}
		}

		/// <summary>
        /// Specifies the amount of brilliance or vividness of brightness in the Display, always in integer values ranging from 0 to 100.  (Not all devices support this feature.)
		/// </summary>
		public int Brightness
		{
			get
			{
				if(!BrightnessIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Brightness is not supported");

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;

					Sthid.Instance.GetFeatureReport(ref report, CurrentDevice.DeviceWriteHandle);

					brightness = report[1];
				}

				return brightness; 
			}
			set
			{
				if(!BrightnessIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Brightness is not supported");

				if((value < 0) | (value > 100))
					throw new STValueOutOfRangeException("Attempt to set Brightness out of range 0 - 100: " + value);

				brightness = value;

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;
					report[1] = (byte)brightness;
					report[2] = (byte)contrast;
					report[3] = (byte)saturationR;
					report[4] = (byte)saturationG;
					report[5] = (byte)saturationB;
					report[6] = 0x00;

					Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
				}
			}
		}

		/// <summary>
        /// Specifies the amount of differentiation between objects in this Display, always in integer values ranging from 0 to 100.  (Not all devices support this feature.)
		/// </summary>
		public int Contrast
		{
			get
			{
				if(!ContrastIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Contrast is not supported");

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;

					Sthid.Instance.GetFeatureReport(ref report, CurrentDevice.DeviceWriteHandle);

					contrast = report[2];
				}
			
				return contrast; 
			}
			set
			{
				if(!ContrastIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Contrast is not supported");

				if((value < 0) | (value > 100))
					throw new STValueOutOfRangeException("Attempt to set Contrast out of range 0 - 100: " + value);
				
				contrast = value;

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;
					report[1] = (byte)brightness;
					report[2] = (byte)contrast;
					report[3] = (byte)saturationR;
					report[4] = (byte)saturationG;
					report[5] = (byte)saturationB;
					report[6] = 0x00;

					Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
				}
			}
		}

        /// <summary>
        /// The connection between this Display and the Device where it is being displayed, null if not attached to a device.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public STSeriesDevice CurrentDevice
		{
			get {return currentDevice;}
			
			internal set
			{
				currentDevice = value;
			}
		}	
		
        /// <summary>
        /// The name of this display, also called the name of the Display Profile.  The name may be used to select a particular display profile for use.  Must have at minimum a blank space as it's value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string DeviceDisplayName
		{
			get {return displayName;}
			
			set
			{
				displayName = value;
			}
		}

        /// <summary>
        /// All the regions along with their properties in this Display.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public STSeriesRegion[] Regions
		{
			get
			{
				STSeriesRegion[] returnValue = new STSeriesRegion[DisplayRegions.Count];

				for(int i=0; i<DisplayRegions.Count; i++)
				{
					if(DisplayRegions[i] != null)
					{
						if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Container)
							returnValue[i] = (STSeriesContainerRegion)DisplayRegions[i];
						else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Button)
							returnValue[i] = (STSeriesButtonRegion)DisplayRegions[i];
						else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Line)
							returnValue[i] = (STSeriesLineRegion)DisplayRegions[i];
						else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.None)
							returnValue[i] = (STSeriesRegion)DisplayRegions[i];
						else
							returnValue[i] = ((STSeriesRegion)DisplayRegions[i]);
					}
					else
						returnValue[i] = null;
				}

				return returnValue;
			}

			internal set
			{
				DisplayRegions = new ArrayList();

				for(int i=0; i<value.Length; i++)
				{
					DisplayRegions.Add(value[i]);
				}
			}
		}
		
        /// <summary>
        /// The amount of blue to be present in all regions of this Display, always in integer values ranging from 0 to 100.  (Not all devices support this feature.)
        /// </summary>
		public int SaturationB
		{
			get
			{
				if(!RGBSaturationIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Saturation is not supported");

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;

					Sthid.Instance.GetFeatureReport(ref report, CurrentDevice.DeviceWriteHandle);

					saturationB = report[5];
				}

				return saturationB; 
			}
			set
			{
				if(!RGBSaturationIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Saturation is not supported");

				if((value < 0) | (value > 100))
					throw new STValueOutOfRangeException("Attempt to set SaturationB out of range 0 - 100: " + value);
				
				saturationB = value;

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;
					report[1] = (byte)brightness;
					report[2] = (byte)contrast;
					report[3] = (byte)saturationR;
					report[4] = (byte)saturationG;
					report[5] = (byte)saturationB;
					report[6] = 0x00;

					Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
				}
			}
		}

		/// <summary>
        /// The amount of green to be present in all regions of this Display, always in integer values ranging from 0 to 100.  (Not all devices support this feature.)
		/// </summary>
		public int SaturationG
		{
			get
			{
				if(!RGBSaturationIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Saturation is not supported");

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;

					Sthid.Instance.GetFeatureReport(ref report, CurrentDevice.DeviceWriteHandle);

					saturationG = report[4];
				}

				return saturationG; 
			}
			set
			{
				if(!RGBSaturationIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Saturation is not supported");

				if((value < 0) | (value > 100))
					throw new STValueOutOfRangeException("Attempt to set SaturationG out of range 0 - 100: " + value);

				saturationG = value;
						
				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;
					report[1] = (byte)brightness;
					report[2] = (byte)contrast;
					report[3] = (byte)saturationR;
					report[4] = (byte)value;
					report[5] = (byte)saturationB;
					report[6] = 0x00;

					Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
				}
			}
		}

        /// <summary>
        /// The amount of red to be present in all regions of this Display, always in integer values ranging from 0 to 100.  (Not all devices support this feature.)
        /// </summary>
		public int SaturationR
		{
			get
			{
				if(!RGBSaturationIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Saturation is not supported");

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;

					Sthid.Instance.GetFeatureReport(ref report, CurrentDevice.DeviceWriteHandle);

					saturationR = report[3];
				}

				return saturationR; 
			}
			set
			{
				if(!RGBSaturationIsSupported)
					throw new STPropertyNotSupportedByDeviceException("Saturation is not supported");

				if((value < 0) | (value > 100))
					throw new STValueOutOfRangeException("Attempt to set SaturationR out of range 0 - 100: " + value);

				saturationR = value;

				if((CurrentDevice != null) && (CurrentDevice.IsOpened))
				{
					byte[] report = new byte[7];

					report[0] = 0x66;
					report[1] = (byte)brightness;
					report[2] = (byte)contrast;
					report[3] = (byte)value;
					report[4] = (byte)saturationG;
					report[5] = (byte)saturationB;
					report[6] = 0x00;

					Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
				}
			}
		}

		private ArrayList DisplayRegions
		{
			get {return displayRegions;}
			
			set
			{
				displayRegions = value;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
        /// USE WITH CAUTION!  Adds a region to this Display at regionNumber, regionNumber zero is reserved for future use, valid range 1 - 255, containers 1 to 4.  The added region will replace a region already at that location. 
		/// </summary>
		/// <param name="regionToAdd"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddRegion(STSeriesRegion regionToAdd)
		{
			bool didRegion = false;

			if((regionToAdd.RegionNumber > 0) && (regionToAdd.RegionNumber <= DisplayRegions.Count))
			{
				if(DisplayRegions[regionToAdd.RegionNumber-1] != null)
				{
					if(((STSeriesRegion)DisplayRegions[regionToAdd.RegionNumber-1]).RegionType == RegionType.Container)
					{
						// remove any associated buttons or lines with container
						for(int i=0; i<DisplayRegions.Count; i++)
						{
							if(DisplayRegions[i] != null)
							{
								if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Button)
								{
									if(((STSeriesButtonRegion)DisplayRegions[i]).ContainerNumber == ((STSeriesRegion)DisplayRegions[regionToAdd.RegionNumber-1]).RegionNumber)
										DeleteRegion(((STSeriesButtonRegion)DisplayRegions[i]).ContainerNumber);
								}
								else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Line)
								{
									if(((STSeriesLineRegion)DisplayRegions[i]).ContainerNumber == ((STSeriesRegion)DisplayRegions[regionToAdd.RegionNumber-1]).RegionNumber)
										DeleteRegion(((STSeriesLineRegion)DisplayRegions[i]).ContainerNumber);
								}
							}
						}

						DisplayRegions[regionToAdd.RegionNumber-1] = regionToAdd;
					}
					else
						DisplayRegions[regionToAdd.RegionNumber-1] = regionToAdd;
				}
				else
					DisplayRegions[regionToAdd.RegionNumber-1] = regionToAdd;

				didRegion = true;
			}
			else
			{
				if(regionToAdd.RegionNumber < 1)
				{
					for(int i=0; i<DisplayRegions.Count; i++)
					{
						if((DisplayRegions[i] == null) || (((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.None))
						{
							regionToAdd.RegionNumber = i + 1;
							DisplayRegions[i] = regionToAdd;
							didRegion = true;
							break;
						}
					}
				}
				else
				{
					regionToAdd.RegionNumber = DisplayRegions.Count + 1;

					DisplayRegions.Add(regionToAdd);
					didRegion = true;
				}
			}

			if(!didRegion)
				throw new STValueOutOfRangeException("Invalid region in AddRegion: " + regionToAdd.RegionNumber);		
		}

		/// <summary>
        /// Clears the display
		/// </summary>
		public void ClearDisplay()
		{
			UpdateAllRegions();
		}
		
		/// <summary>
        /// Delete a region from this Display at regionNumber, regionNumber zero is reserved for future use, valid range 1 - 255, containers 1 to 4.
		/// </summary>
		/// <param name="regionNumber"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DeleteRegion(int regionNumber)
		{
			if((regionNumber > 0) && (regionNumber < Regions.Length +1))
			{
				if((DisplayRegions[regionNumber-1] != null) && (((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Container))
				{
					DisplayRegions[regionNumber-1] = new STSeriesContainerRegion(currentDevice);

					for(int i=0; i<DisplayRegions.Count; i++)
					{
						if(DisplayRegions[i] == null)
							continue;

						if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Button)
						{
							if(((STSeriesButtonRegion)DisplayRegions[i]).ContainerNumber == regionNumber)
							{
								DisplayRegions[i] = null;
							}
						}
						else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Line)
						{
							if(((STSeriesLineRegion)DisplayRegions[i]).ContainerNumber == regionNumber)
							{
								DisplayRegions[i] = null;
							}
						}
					}
				}
				else
					DisplayRegions[regionNumber-1] = null;
			}
			else
				throw new STValueOutOfRangeException("Invalid region in DeleteRegion: " + regionNumber);		
		}

		/// <summary>
        /// Reads a Display Profile file and loads the regions contained in that file to this Display object.
		/// </summary>
		/// <param name="filePathName"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void LoadDisplayFromFile(string filePathName)
		{
			FileInfo fInfo = new FileInfo(filePathName);

			StreamReader sReader;
			string recordString = string.Empty;
			string[] stringSplitter = new string[0];
			STSeriesContainerRegion containerRegion;
			STSeriesButtonRegion buttonRegion;
			STSeriesLineRegion lineRegion;

			using(sReader = fInfo.OpenText())
			{
				displayRegions.Clear();

				stringSplitter = sReader.ReadLine().Split(new char[]{':'});

				DeviceDisplayName = stringSplitter[1];

				while((recordString = sReader.ReadLine()) != null)
				{
					if(recordString == RegionType.Container.ToString())
					{
						containerRegion = new STSeriesContainerRegion(currentDevice);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.RegionNumber = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.Visible = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.IsDecode = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.AcceptTouch = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.Left = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.Right = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.Top = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.Bottom = Int32.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.ForegroundAlpha = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.ForegroundRed = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.ForegroundGreen = Byte.Parse(stringSplitter[1]);
							
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.ForegroundBlue = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.BackgroundAlpha = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.BackgroundRed = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.BackgroundGreen = Byte.Parse(stringSplitter[1]);
							
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.BackgroundBlue = Byte.Parse(stringSplitter[1]);
							
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						containerRegion.InkEnabled = Boolean.Parse(stringSplitter[1]);
						
						displayRegions.Add(containerRegion);
					}
					else if(recordString == RegionType.Button.ToString())
					{
						buttonRegion = new STSeriesButtonRegion(currentDevice);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.RegionNumber = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.Visible = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.IsDecode = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.AcceptTouch = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.Left = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.Right = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.Top = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.Bottom = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.ForegroundAlpha = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.ForegroundRed = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.ForegroundGreen = Byte.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.ForegroundBlue = Byte.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.BackgroundAlpha = Byte.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.BackgroundRed = Byte.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.BackgroundGreen = Byte.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.BackgroundBlue = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.HighlightOnSelect = Boolean.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.ClearContainerOnSelect = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.Enabled = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						buttonRegion.ContainerNumber = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'}, 2);
						buttonRegion.Caption = stringSplitter[1];

						displayRegions.Add(buttonRegion);
					}
					else if(recordString == RegionType.Line.ToString())
					{
						lineRegion = new STSeriesLineRegion(currentDevice);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.RegionNumber = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.Visible = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.IsDecode = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.AcceptTouch = Boolean.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.Left = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.Right = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.Top = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.Bottom = Int32.Parse(stringSplitter[1]);						

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.ForegroundAlpha = Byte.Parse(stringSplitter[1]);
						
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.ForegroundRed = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.ForegroundGreen = Byte.Parse(stringSplitter[1]);
							
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.ForegroundBlue = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.BackgroundAlpha = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.BackgroundRed = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.BackgroundGreen = Byte.Parse(stringSplitter[1]);
							
						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.BackgroundBlue = Byte.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.ContainerNumber = Int32.Parse(stringSplitter[1]);

						stringSplitter = sReader.ReadLine().Split(new char[]{':'});
						lineRegion.LineWidth = Int32.Parse(stringSplitter[1]);
  
						displayRegions.Add(lineRegion);
					}
					else if(recordString == RegionType.None.ToString())
					{
						displayRegions.Add(null);
					}
				}
			}

			if((CurrentDevice != null) && (CurrentDevice.IsOpened))
			{
				if(DisplayRegions.Count < CurrentDevice.NumberOfRegions)
					for(int i=DisplayRegions.Count; i<CurrentDevice.NumberOfRegions; i++)
						displayRegions.Add(null);
			}
		}

		/// <summary>
		/// Restores the device's default display settings and reads them back.
		/// </summary>
		public void ResetDisplaySettingsDefaults()
		{
			if((CurrentDevice == null) || (!CurrentDevice.IsOpened))
				throw new STDeviceNotOpenedException("Device not opened while ResetDisplaySettingsDefaults");

			byte[] report = new byte[7];

			report[0] = 0x66;
			report[1] = (byte)brightness;
			report[2] = (byte)contrast;
			report[3] = (byte)saturationR;
			report[4] = (byte)saturationG;
			report[5] = (byte)saturationB;
			report[6] = 0x80;

			Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
	
			Sthid.Instance.GetFeatureReport(ref report, CurrentDevice.DeviceWriteHandle);

			brightness = report[1];
			contrast = report[2];
			saturationR = report[3];
			saturationG = report[4];
			saturationB = report[5];
		}

		/// <summary>
		/// Writes the information for the current display object to a file
		/// </summary>
		/// <param name="filePathName">The full path for the profile to be saved</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SaveDisplayToFile(string filePathName)
		{
			StreamWriter sWriter = File.CreateText(filePathName);

			try
			{
				
				sWriter.WriteLine("DeviceDisplayName:" + DeviceDisplayName);

				for(int i=0; i<DisplayRegions.Count; i++)
				{
					if(DisplayRegions[i] == null)
						sWriter.WriteLine("None");
					else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Container)
					{
						STSeriesContainerRegion containerRegion = (STSeriesContainerRegion)DisplayRegions[i];

						sWriter.WriteLine("Container");
						sWriter.WriteLine("RegionNumber:" + containerRegion.RegionNumber.ToString());
						sWriter.WriteLine("Visible:" + containerRegion.Visible.ToString());
						sWriter.WriteLine("IsDecode:" + containerRegion.IsDecode.ToString());
						sWriter.WriteLine("AcceptTouch:" + containerRegion.AcceptTouch.ToString());
						sWriter.WriteLine("Left:" + containerRegion.Left.ToString());
						sWriter.WriteLine("Right:" + containerRegion.Right.ToString());
						sWriter.WriteLine("Top:" + containerRegion.Top.ToString());
						sWriter.WriteLine("Bottom:" + containerRegion.Bottom.ToString());
						sWriter.WriteLine("ForegroundAlpha:" + containerRegion.ForegroundAlpha.ToString());
						sWriter.WriteLine("ForegroundRed:" + containerRegion.ForegroundRed.ToString());
						sWriter.WriteLine("ForegroundGreen:" + containerRegion.ForegroundGreen.ToString());
						sWriter.WriteLine("ForegroundBlue:" + containerRegion.ForegroundBlue.ToString());
						sWriter.WriteLine("BackgroundAlpha:" + containerRegion.BackgroundAlpha.ToString());
						sWriter.WriteLine("BackgroundRed:" + containerRegion.BackgroundRed.ToString());
						sWriter.WriteLine("BackgroundGreen:" + containerRegion.BackgroundGreen.ToString());
						sWriter.WriteLine("BackgroundBlue:" + containerRegion.BackgroundBlue.ToString());
						sWriter.WriteLine("IsInkEnabled:" + containerRegion.InkEnabled.ToString());
					}
					else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Button)
					{
						STSeriesButtonRegion buttonRegion = (STSeriesButtonRegion)DisplayRegions[i];

						sWriter.WriteLine("Button");
						sWriter.WriteLine("RegionNumber:" + buttonRegion.RegionNumber.ToString());
						sWriter.WriteLine("Visible:" + buttonRegion.Visible.ToString());
						sWriter.WriteLine("IsDecode:" + buttonRegion.IsDecode.ToString());
						sWriter.WriteLine("AcceptTouch:" + buttonRegion.AcceptTouch.ToString());
						sWriter.WriteLine("Left:" + buttonRegion.Left.ToString());
						sWriter.WriteLine("Right:" + buttonRegion.Right.ToString());
						sWriter.WriteLine("Top:" + buttonRegion.Top.ToString());
						sWriter.WriteLine("Bottom:" + buttonRegion.Bottom.ToString());
						sWriter.WriteLine("ForegroundAlpha:" + buttonRegion.ForegroundAlpha.ToString());
						sWriter.WriteLine("ForegroundRed:" + buttonRegion.ForegroundRed.ToString());
						sWriter.WriteLine("ForegroundGreen:" + buttonRegion.ForegroundGreen.ToString());
						sWriter.WriteLine("ForegroundBlue:" + buttonRegion.ForegroundBlue.ToString());
						sWriter.WriteLine("BackgroundAlpha:" + buttonRegion.BackgroundAlpha.ToString());
						sWriter.WriteLine("BackgroundRed:" + buttonRegion.BackgroundRed.ToString());
						sWriter.WriteLine("BackgroundGreen:" + buttonRegion.BackgroundGreen.ToString());
						sWriter.WriteLine("BackgroundBlue:" + buttonRegion.BackgroundBlue.ToString());
						sWriter.WriteLine("IsHighlightOnSelect:" + buttonRegion.HighlightOnSelect.ToString());
						sWriter.WriteLine("IsClearContainerOnSelect:" + buttonRegion.ClearContainerOnSelect.ToString());
						sWriter.WriteLine("IsEnabled:" + buttonRegion.Enabled.ToString());
						sWriter.WriteLine("ContainerNumber:" + buttonRegion.ContainerNumber.ToString());
						sWriter.WriteLine("Caption:" + buttonRegion.Caption);
					}
					else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.Line)
					{
						STSeriesLineRegion lineRegion = (STSeriesLineRegion)DisplayRegions[i];
						sWriter.WriteLine("Line");
						sWriter.WriteLine("RegionNumber:" + lineRegion.RegionNumber.ToString());
						sWriter.WriteLine("Visible:" + lineRegion.Visible.ToString());
						sWriter.WriteLine("IsDecode:" + lineRegion.IsDecode.ToString());
						sWriter.WriteLine("AcceptTouch:" + lineRegion.AcceptTouch.ToString());
						sWriter.WriteLine("Left:" + lineRegion.Left.ToString());
						sWriter.WriteLine("Right:" + lineRegion.Right.ToString());
						sWriter.WriteLine("Top:" + lineRegion.Top.ToString());
						sWriter.WriteLine("Bottom:" + lineRegion.Bottom.ToString());
						sWriter.WriteLine("ForegroundAlpha:" + lineRegion.ForegroundAlpha.ToString());
						sWriter.WriteLine("ForegroundRed:" + lineRegion.ForegroundRed.ToString());
						sWriter.WriteLine("ForegroundGreen:" + lineRegion.ForegroundGreen.ToString());
						sWriter.WriteLine("ForegroundBlue:" + lineRegion.ForegroundBlue.ToString());
						sWriter.WriteLine("BackgroundAlpha:" + lineRegion.BackgroundAlpha.ToString());
						sWriter.WriteLine("BackgroundRed:" + lineRegion.BackgroundRed.ToString());
						sWriter.WriteLine("BackgroundGreen:" + lineRegion.BackgroundGreen.ToString());
						sWriter.WriteLine("BackgroundBlue:" + lineRegion.BackgroundBlue.ToString());
						sWriter.WriteLine("ContainerNumber:" + lineRegion.ContainerNumber.ToString());
						sWriter.WriteLine("LineWidthInPixels:" + lineRegion.LineWidth.ToString());
					}
					else if(((STSeriesRegion)DisplayRegions[i]).RegionType == RegionType.None)
					{
						sWriter.WriteLine("None");
					}
					else
						Debug.Assert(false, "Unkown RegionType: " + ((STSeriesRegion)DisplayRegions[i]).RegionType);
				}
			}
			finally
			{
				if(sWriter != null)
					sWriter.Dispose();
			}
		}

        /// <summary>
        /// Write all regions to the device.
        /// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateAllRegions()
		{
			if((CurrentDevice == null) || (!CurrentDevice.IsOpened))
				throw new STDeviceNotOpenedException("Device not opened when in UploadRegion");

			int regionToUpdate = 0;

			try
			{
				for(regionToUpdate=0; regionToUpdate<CurrentDevice.NumberOfRegions; regionToUpdate++)
				{
					UpdateRegion(regionToUpdate+1);
				}
			}
			catch
			{
				Debug.Assert(false, "Invalid region (" + (regionToUpdate+1) + " in UpdateAllRegions");
				throw;
			}
		}

		/// <summary>
        /// Clear this Display & Set this Display to the specified default display of blank, logo, or stsdefault.
		/// </summary>
		/// <param name="contentType"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateDisplayContent(DisplayContent contentType)
		{
			UpdateDisplayContent((int)contentType);
		}
		
		/// <summary>
		/// Clear this Display & Set this Display to the specified default display of blank, logo, or stsdefault.
		/// </summary>
		/// <param name="container"></param>
		public void UpdateDisplayContent(int container)
		{
			if((CurrentDevice == null) || (!CurrentDevice.IsOpened))
				throw new STDeviceNotOpenedException("Device not opened in UpdateDisplayContent");

			byte[] report = new byte[2];

			report[0] = 0x65;
			report[1] = (byte)container;

			Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
		}

        /// <summary>
        /// Update this region on the device only.
		/// </summary>
		/// <param name="regionNumber"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateRegion(int regionNumber)
		{
			if((CurrentDevice == null) || (!CurrentDevice.IsOpened))
				throw new STDeviceNotOpenedException("Device not opened when in UpdateRegion");

			if((regionNumber > 0) && (regionNumber <= CurrentDevice.NumberOfRegions))
			{
				byte[] report = new byte[12];
				int regionFlags = 0;

				report[0] = 0x71;
				report[1] = (byte)regionNumber;

				// A slot that is empty, or beyond the regions held, goes as an empty region.
				bool isEmpty = (regionNumber > DisplayRegions.Count) || (DisplayRegions[regionNumber-1] == null);

				if(!isEmpty && ((STSeriesRegion)DisplayRegions[regionNumber-1]).Visible)
					regionFlags++;
				
				if(isEmpty)
				{
				}
				else if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Container)
				{
					STSeriesContainerRegion containerRegion = (STSeriesContainerRegion)DisplayRegions[regionNumber-1];

					report[4] = containerRegion.ForegroundBlue;
					report[5] = containerRegion.ForegroundGreen;
					report[6] = containerRegion.ForegroundRed;
					report[7] = containerRegion.ForegroundAlpha;

					regionFlags += 2;
				}
				else if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Button)
				{
					STSeriesButtonRegion buttonRegion = (STSeriesButtonRegion)DisplayRegions[regionNumber-1];

					if(buttonRegion.Enabled)
						regionFlags += 2;
					
					report[4] = buttonRegion.ForegroundBlue;
					report[5] = buttonRegion.ForegroundGreen;
					report[6] = buttonRegion.ForegroundRed;
					report[7] = buttonRegion.ForegroundAlpha;
				}
				else if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Line)
				{
					STSeriesLineRegion lineRegion = (STSeriesLineRegion)DisplayRegions[regionNumber-1];

					report[4] = lineRegion.ForegroundBlue;
					report[5] = lineRegion.ForegroundGreen;
					report[6] = lineRegion.ForegroundRed;
					report[7] = lineRegion.ForegroundAlpha;

					regionFlags += 2;
				}
				else if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.None)
				{
				}
				else
					Debug.Assert(false, "Unkown RegionType: " + ((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType);

				report[2] = (byte)regionFlags;
				report[3] = 0;

				report[8] = 0;	// 4 bytes not used at this time so done - could be adjustable in future
				report[9] = 0;
				report[10] = 0;
				report[11] = 0;
						
				Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
			}
			else
				throw new STValueOutOfRangeException("region out of range in UpdateRegion");
		}

		/// <summary>
		/// Write all regions to the device.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UploadAllRegions()
		{
			for(int i=0; i<CurrentDevice.NumberOfRegions; i++)
			{
				UploadRegion(i+1);
			}
		}

		/// <summary>
		/// Writes the current brightness, contrast & saturation values to the device within the specified Display.
		/// </summary>
		public void UploadDisplaySettings()
		{
			if((CurrentDevice == null) || (!CurrentDevice.IsOpened))
				throw new STDeviceNotOpenedException("Device not opened when in UploadRegion");

			byte[] report = new byte[7];
				
			report[0] = 0x66;
			report[1] = (byte)brightness;
			report[2] = (byte)contrast;
			report[3] = (byte)saturationR;
			report[4] = (byte)saturationG;
			report[5] = (byte)saturationB;
			report[6] = 0x01;

			Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
		}

		/// <summary>
        /// Write this region to the device.
        /// </summary>
		/// <param name="regionNumber"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UploadRegion(int regionNumber)
		{
			if((CurrentDevice == null) || (!CurrentDevice.IsOpened))
				throw new STDeviceNotOpenedException("Device not opened when in UploadRegion");
			
			if((regionNumber > 0) && (regionNumber <= CurrentDevice.NumberOfRegions))
			{
				if((regionNumber > DisplayRegions.Count) || (DisplayRegions[regionNumber-1] == null) || (((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.None))
				{
					byte[] report = new byte[STSeriesRegion.RegionReportLength];
					
					report[0] = 0x72;
					report[1] = (byte)regionNumber;
						
					Sthid.Instance.SetFeatureReport(report, CurrentDevice.DeviceWriteHandle);
				}
				else
				{
					STSeriesRegion newRegion;

					if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Container)
					{
						STSeriesContainerRegion containerRegion = new STSeriesContainerRegion(CurrentDevice);

						containerRegion.InkEnabled = true;
						containerRegion.IsDecode = true;

						newRegion = containerRegion;
					}
					else if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Button)
					{
						STSeriesButtonRegion currentRegion =(STSeriesButtonRegion)DisplayRegions[regionNumber-1];

						STSeriesButtonRegion buttonRegion = new STSeriesButtonRegion(CurrentDevice);

						buttonRegion.ContainerNumber = currentRegion.ContainerNumber;
						buttonRegion.Enabled = currentRegion.Enabled;
						buttonRegion.HighlightOnSelect = currentRegion.HighlightOnSelect;
						buttonRegion.ClearContainerOnSelect = currentRegion.ClearContainerOnSelect;
						buttonRegion.ConfirmOnSelect = false;
						buttonRegion.HasFrame = true;
						buttonRegion.IsDecode = true;
						buttonRegion.Caption = currentRegion.Caption;
						buttonRegion.Visible = currentRegion.Visible;

						newRegion = buttonRegion;
					}
					else if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType == RegionType.Line)
					{
						STSeriesLineRegion currentRegion =(STSeriesLineRegion)DisplayRegions[regionNumber-1];

						STSeriesLineRegion lineRegion = new STSeriesLineRegion(CurrentDevice);

						lineRegion.ContainerNumber = currentRegion.ContainerNumber;
						lineRegion.LineWidth = currentRegion.LineWidth;

						newRegion = lineRegion;
					}
					else
					{
						Debug.Assert(false, "Unkown RegionType: " + ((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType);
						return;
					}

					newRegion.RegionNumber = regionNumber;
					newRegion.Left = ((STSeriesRegion)DisplayRegions[regionNumber-1]).Left;
					newRegion.Right = ((STSeriesRegion)DisplayRegions[regionNumber-1]).Right;
					newRegion.Top = ((STSeriesRegion)DisplayRegions[regionNumber-1]).Top;
					newRegion.Bottom = ((STSeriesRegion)DisplayRegions[regionNumber-1]).Bottom;
					
					if(((STSeriesRegion)DisplayRegions[regionNumber-1]).RegionType != RegionType.Button)
						newRegion.Visible = true;

					newRegion.WriteRegion();
				}
			}
			else
				throw new STValueOutOfRangeException("region out of range in UploadRegion");
		}

		[ComVisible(false)]
		public enum DisplayContent
		{
			BlankDisplay,
			LogoDisplay,
			DefaultDisplay
		}

		[ComVisible(false)]
		public enum RegionType
		{
			None=-1,
			Container,
			Button,
			Line
		}
		
		#endregion

		#region Internal Methods
		internal void ConnectToDevice(STSeriesDevice device)
		{
			CurrentDevice = device;
		}

		internal void DisconnectFromDevice()
		{
			CurrentDevice = null;
		}
		#endregion
	}

	#endif // STSERIES_50_DLL
	#endregion
}
