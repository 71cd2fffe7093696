using System;
using System.Linq;
using System.Windows.Forms;



namespace Obvodex.STSeries.Examples.Csharp
{
    public class STSeriesExample
    {
		/// <summary>
		/// Event Arguments passed to listeners in response to a CoordinateReceivedEvent from this class
		/// </summary>
		public class CoordinateReceivedEventArg : EventArgs
		{
			private STSignaturePoint sigPoint;
			private int regionNumber;
			public CoordinateReceivedEventArg(STSignaturePoint signaturePoint, int regionNumber)
			{
				this.SigPoint = signaturePoint;
				this.RegionNumber = regionNumber;
			}
			public STSignaturePoint SigPoint
			{
				get
				{
					return sigPoint;
				}
				set
				{
					sigPoint = value;
				}
			}
			public int RegionNumber
			{
				get
				{
					return regionNumber;
				}
				set
				{
					regionNumber = value;
				}
			}
		}

		/// <summary>
		/// Event Arguments passed to listeners in response to a SwipeReceivedEvent from this class
		/// </summary>
		public class SwipeReceivedEventArg : EventArgs
		{
			private STCardReader.CardSwipedEventArgs cardSwipe;
			public SwipeReceivedEventArg(STCardReader.CardSwipedEventArgs cardSwipe)
			{
				this.CardSwipe = cardSwipe;
			}
			public STCardReader.CardSwipedEventArgs CardSwipe
			{
				get
				{
					return cardSwipe;
				}
				set
				{
					cardSwipe = value;
				}
			}
		}

		//original API delegate doesn't contain a sender, added because that is standard in the dotNET world
		public delegate void CoordinateReceivedEventHandler(object sender, CoordinateReceivedEventArg e);
		private event CoordinateReceivedEventHandler CoordinateEvent;

		//original API delegate doesn't contain a sender, added because that is standard in the dotNET world
		public delegate void SwipeReceivedEventHandler(object sender, SwipeReceivedEventArg e);
		private event SwipeReceivedEventHandler SwipeEvent;

		//the manager for STSeriesDevice objects
		private ISTSeriesDevicesManager devManager;

		//device detection & event targets
		private STNullDevice.ButtonSelectedEventHandler buttonTarget;
		private STNullDevice.ContainerSelectedEventHandler containerTarget;
		private EventHandler unpluggedTarget;
		private STCardReader.CardSwipedEventHandler swipeTarget;

		private ISTSeriesDevice selectedDevice;

		public bool DeviceIsOpened
		{
			get
			{
				// False before Start, after Stop, and after an unplug closes the pad.
				if ((selectedDevice != null) && (selectedDevice.IsOpened == true))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		//our local signature structure
		private STSignature sig = new STSignature();
		/// <summary>
		/// Opens only the first attached pad; throws ConnectionException when none are found or
		/// Open fails, before any listener is registered.
		/// </summary>
		public void Start()
		{
			devManager = new STSeriesDevicesManager();
			if (devManager.GetNumberOfSTSeriesDevices() > 0)
			{
				selectedDevice = devManager.GetSTSeriesDevice(0);
				try
				{
					selectedDevice.Open();
				}
				catch(STDeviceNotOpenedException ex)
				{
					throw new ConnectionException(ex.Message);
				}
				buttonTarget = new STNullDevice.ButtonSelectedEventHandler(OnButtonSelected);
				selectedDevice.RegisterForButtonSelectedEvent(this, buttonTarget);

				containerTarget = new STNullDevice.ContainerSelectedEventHandler(OnContainerSelected);
				selectedDevice.RegisterForContainerSelectedEvent(this, containerTarget);

				unpluggedTarget = new EventHandler(OnDeviceUnplugged);
				selectedDevice.RegisterForDeviceUnpluggedEvent(this, unpluggedTarget);

				// Reading starts before the card reader listener is registered, so a swipe
				// arriving in between is not forwarded.
				selectedDevice.StartReading();

				swipeTarget = new STCardReader.CardSwipedEventHandler(OnCardSwipe);
				selectedDevice.CardReader.RegisterForCardSwipedEvent(this, swipeTarget);
				// finish device detection
			}
			else
			{
				throw new ConnectionException("No digitizers found");
			}
		}
		/// <summary>
		/// Does nothing unless a pad is open, so calling it twice or after an unplug is harmless.
		/// </summary>
		public void Stop()
		{
			if (DeviceIsOpened == true)
			{
				selectedDevice.UnregisterForButtonSelectedEvent(this, buttonTarget);
				selectedDevice.UnregisterForContainerSelectedEvent(this, containerTarget);
				selectedDevice.UnregisterForDeviceUnpluggedEvent(this, unpluggedTarget);
				selectedDevice.CardReader.UnregisterForCardSwipedEvent(this, swipeTarget);
				selectedDevice.StopReading();
				// clear our display surface
				selectedDevice.CurrentDisplay.ClearDisplay();
				selectedDevice.Close();
			}
		}

		/******************************/
		/* Event Registration Methods */
		/******************************/
		public void RegisterForCoordinateReceivedEvent(object sender, CoordinateReceivedEventHandler target)
		{
			this.CoordinateEvent += target;
		}
		public void UnregisterForCoordinateReceivedEvent(object sender, CoordinateReceivedEventHandler target)
		{
			this.CoordinateEvent -= target;
		}

		public void RegisterForSwipeReceivedEvent(object sender, SwipeReceivedEventHandler target)
		{
			this.SwipeEvent += target;
		}
		public void UnregisterForSwipeReceivedEvent(object sender, SwipeReceivedEventHandler target)
		{
			this.SwipeEvent -= target;
		}

		//signature saving
		public void SaveSignatureToDesktop()
		{
			// Overwrites Signature.jpeg on the desktop each time, drawn at 240 by 64 pixels.
			sig.SaveAsImage(STSignature.ImageType.JPEG, 240, 64, Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Signature.jpeg");
		}

		/********************/
		/* Event Forwarders */
		/********************/
		private void OnCardSwipe(Object sender, STCardReader.CardSwipedEventArgs e)
		{
			SwipeReceivedEventArg args = new SwipeReceivedEventArg(e);
			// Copied to a local so a listener removed on another thread between the null check and
			// the call cannot leave a null delegate.
			SwipeReceivedEventHandler handler = this.SwipeEvent;
			if (handler != null)
			{
				handler(this, args);
			}
		}
		/// <summary>
		/// Button touches are also added to the signature, so taps outside the signing area become
		/// signature points too.
		/// </summary>
		private void OnButtonSelected(Object sender, STNullDevice.RegionSelectedEventArgs e)
		{
			CoordinateReceivedEventArg args = new CoordinateReceivedEventArg(e.SigPoint, e.RegionNumber);
			CoordinateReceivedEventHandler handler = this.CoordinateEvent;
			if (handler != null)
			{
				handler(this, args);
			}
			//add point to signature structure
			sig.AddPoint(e.SigPoint);
		}
		private void OnContainerSelected(Object sender, STNullDevice.RegionSelectedEventArgs e)
		{
			CoordinateReceivedEventArg args = new CoordinateReceivedEventArg(e.SigPoint, e.RegionNumber);
			CoordinateReceivedEventHandler handler = this.CoordinateEvent;
			if (handler != null)
			{
				handler(this, args);
			}
			//add point to signature structure
			sig.AddPoint(e.SigPoint);
		}
		/// <summary>
		/// Only closes the pad; listeners stay registered, and later Stop calls skip unregistering
		/// because the pad is no longer open.
		/// </summary>
		private void OnDeviceUnplugged(Object sender, EventArgs e)
		{
			if (DeviceIsOpened == true)
			{
				selectedDevice.Close();
			}
		}
    }
}
