/*
 * Supplies the fallback behaviour every ST Series device starts from. Informational properties
 * return fixed defaults, such as zero IDs, -1 button regions, an empty firmware version and false
 * for IsOpened, and every operation throws NotImplementedException until a derived device
 * overrides it. It also carries the HID capability counts, usage values and device path that
 * enumeration fills in through internal setters. DeviceInstance clamps negatives to -1, and
 * DeviceNotificationHandle turns negative handles into IntPtr.Zero. The nested event-argument
 * classes and their dual interfaces are what COM clients see for firmware progress and region
 * selection.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Obvodex.STSeries
{
    /// <summary>
    /// Base Definition of an ST Series Device. This is really more of an interface.
    /// </summary>
    // This Null device is required because there are two ways to create an ST Series Device. A device may
    // be opened directly or the enumerateDevice call may be used to enumerate a list of devices. When the
    // device is enumerated, the ST Series device header is available but the virtual functions have not been
    // instantiated. Thus calling a pure virtual function like DeviceName, which is defined as an STNullDevice
    // will return "STNullDevice". However calling an enumerated device's StartReading method will result in
    // a call to the STDevice.StartReading not the STNullDevice.StartReading because the virtual functions had
    // been corrected in the two step open process.
    [ComVisible(true),
    Guid("A58F868F-A35C-426B-9D99-8141E3C63A91"),
    ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class STNullDevice : ISTSeriesDevice
    {
        /// <summary>
        /// The Firmware Download Status Event Arguments.
        /// </summary>
        [ComVisible(true),
        Guid("72AA8C20-B6D2-4EE7-AEFC-82CF9D1CDBB2"),
        ClassInterfaceAttribute(ClassInterfaceType.None)]
        public class FirmwareDownloadStatusEventArgs : EventArgs, IFirmwareDownloadStatusEventArgs
        {
            /// <summary>
            /// Percent Coplete
            /// </summary>
            private int percentComplete = 0;

            /// <summary>
            /// Percent Complete Getter.
            /// </summary>
            /// <returns>Percent Complete</returns>
            public int PercentComplete { get { return percentComplete; } set { percentComplete = value; } }

            /// <summary>
            /// Constructor
            /// </summary>
            public FirmwareDownloadStatusEventArgs() { }
        }

        /// <summary>
        /// ButtonSelectedEvent RegionSelected Event Args
        /// </summary>
        [ComVisible(true),
        Guid("A529C7CD-0CAA-43CA-BD1B-8A4B10A55FD3"),
        ClassInterfaceAttribute(ClassInterfaceType.None)]
        public class RegionSelectedEventArgs : EventArgs, IRegionSelectedEventArgs
        {



            /// <summary>
            /// Signature Point Associated with the RegionSelectedEventArgs Event.
            /// </summary>
            private STSignaturePoint sigPoint;

            /// <summary>
            /// Region Number that was selected.
            /// </summary>
            private int regionNumber = 0;

            /// <summary>
            /// SigPoint getter.  
            /// </summary>
            public STSignaturePoint SigPoint { get { return sigPoint; } set { sigPoint = value; } }

            /// <summary>
            /// regionNumber getter.
            /// </summary>
            public int RegionNumber { get { return regionNumber; } set { regionNumber = value; } }


            /// <summary>
            /// STSeriesDevice Button Selected Event Args constructor
            /// </summary>
            public RegionSelectedEventArgs() { }
        }

        /// <summary>
        /// COM interface of the firmware download status event arguments.
        /// </summary>
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IFirmwareDownloadStatusEventArgs
        {
            /// <summary>
            /// InterfaceIsDual exposes PercentComplete to COM through both IDispatch and the
            /// vtable; because the class uses ClassInterfaceType.None, this interface is its only
            /// COM view. Nothing in the class limits the value to 0 to 100.
            /// </summary>
            int PercentComplete { get; set; }
        }

        /// <summary>
        /// COM interface of the region selected event arguments.
        /// </summary>
        [InterfaceType(ComInterfaceType.InterfaceIsDual)]
        public interface IRegionSelectedEventArgs
        {
            /// <summary>
            /// No constructor assigns SigPoint, so it is null until whoever raises the event sets
            /// it.
            /// </summary>
            STSignaturePoint SigPoint { get; set; }
            /// <summary>
            /// Button and container selection deliver this same args type through different
            /// delegates, so RegionNumber is what tells the selected regions apart.
            /// </summary>
            int RegionNumber { get; set; }
        }

        /// <summary>
        /// Name of the environment variable that overrides firmware download and serial number write support
        /// </summary>
        public const String ObvodexFirmwareOverride = "OBVODEX_FIRMWARE_OVERRIDE";

        /// <summary>
        /// Hidden from COM like the two delegates below, so only .NET callers can build handlers of
        /// these types for the Register and Unregister methods.
        /// </summary>
        [ComVisible(false)]
        public delegate void FirmwareDownloadStatusEventHandler(object sender, STNullDevice.FirmwareDownloadStatusEventArgs e);

        /// <summary>
        /// Delegate
        /// </summary>
        [ComVisible(false)]
        public delegate void ButtonSelectedEventHandler(object sender, STNullDevice.RegionSelectedEventArgs e);

        /// <summary>
        /// Delegate
        /// </summary>
        [ComVisible(false)]
        public delegate void ContainerSelectedEventHandler(object sender, STNullDevice.RegionSelectedEventArgs e);


        /// <summary>
        /// Id of the usage provided by HID.
        /// </summary>
        private Int16 usage = 0;

        /// <summary>
        /// getter of Id
        /// </summary>
        /// <returns>usage id</returns>
        internal Int16 Usage { get { return usage; } set { usage = value; } }

        /// <summary>
        /// Id of the usage page provided by HID.
        /// </summary>
        private Int16 usagePage = 0;

        /// <summary>
        /// getter of Id
        /// </summary>
        /// <returns>UsagePage Id</returns>
        internal Int16 UsagePage { get { return usagePage; } set { usagePage = value; } }


        /// <summary>
        /// name of the device which is obtained from the ST JSON file created by ST SDK
        /// </summary>
        protected string devicePathName = string.Empty;

        /// <summary>
        /// getter of device name
        /// </summary>
        /// <returns>device name</returns>
        internal String DevicePathName { get { return devicePathName; } set { devicePathName = value; } }

        /// <summary>
        /// Name of the device
        /// </summary>
        private String deviceName = "STNullDevice";

        /// <summary>
        /// getter of device name
        /// </summary>
        /// <returns>device name</returns>
        public virtual string DeviceName { get { return deviceName; } internal set { deviceName = value; } }

        /// <summary>
        /// Version of the kernel mode driver.
        /// </summary>
        private String kernelVersion = "00.00.00";


        /// <summary>
        /// accessor for the kernel version
        /// </summary>
        public virtual String KernelVersion { get { return kernelVersion; } set { kernelVersion = value; } }

        /// <summary>
        /// Product identification (PID) given by vendor (for USB)
        /// </summary>
        /// <returns>integer value of Product Id</returns>
        public virtual int ProductID { get { return 0; } internal set { } }

        /// <summary>
        /// Vendor Identification, given by the vendor for USB.
        /// </summary>
        /// <returns>integer value of Vendor Id</returns>
        public virtual int VendorID { get { return 0; } internal set { } }

        /// <summary>
        /// Field saying if it supports firmware download
        /// </summary>
        private bool firmwareDownloadSupport = false;

        /// <summary>
        /// getter if firmware download is supported
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool FirmwareDownloadSupport
        {
            // The override is read on every get, so setting or clearing the variable in the
            // running process changes the answer at once.
            get
            {
                // The null check guards Equals when the variable is unset; the comparison is exact
                // and case-sensitive, so a value of true forces true, while True or 1 falls back
                // to the stored flag.
                if (System.Environment.GetEnvironmentVariable(ObvodexFirmwareOverride) != null &&
                                 System.Environment.GetEnvironmentVariable(ObvodexFirmwareOverride).Equals("true"))
                    return true;
                else
                    return firmwareDownloadSupport;
            }
            // Stores the flag only for the no-override case; it cannot turn support off while the
            // override is set to true.
            internal set { firmwareDownloadSupport = value; }
        }

        /// <summary>
        /// Returns whether or not this device supports serial number writing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool SerialNumberWriteEnabled
        {
            // Unlike FirmwareDownloadSupport there is no backing field, so without the override
            // this is always false.
            get {
                // Uses the same exact, case-sensitive "true" test as FirmwareDownloadSupport.
                if (System.Environment.GetEnvironmentVariable(ObvodexFirmwareOverride) != null &&
                                 System.Environment.GetEnvironmentVariable(ObvodexFirmwareOverride).Equals("true"))
                    return true;
                else
                    return false;
            }

            // Accepts and discards the value, so assigning true has no effect; a derived class
            // must override the property to report real support.
            internal set {
            }
        }

        /// <summary>
        /// The native display width of the device.
        /// </summary>
        public virtual int NativeInputWidth { get { return 0; } }

        /// <summary>
        /// The native display height of the device.
        /// </summary>
        public virtual int NativeInputHeight { get { return 0; } }

        /// <summary>
        /// Region number of the OK button, -1 if there is none.
        /// </summary>
        public virtual int GetOkButtonRegionNumber { get { return -1; } }

        /// <summary>
        /// Region number of the Cancel button, -1 if there is none.
        /// </summary>
        public virtual int GetCancelButtonRegionNumber { get { return -1; } }

        /// <summary>
        /// Device Instance
        /// </summary>
        private int deviceInstance = -1;

        /// <summary>
        /// Provides a gettr for the DeviceInstance
        /// </summary>
        public virtual int DeviceInstance { get { return deviceInstance; } internal set { if (value > -1) deviceInstance = value; else deviceInstance = -1; } }

        /// <summary>
        /// Backlight Support
        /// </summary>
        private bool backlightSupport = false;

        /// <summary>
        /// Backlight Support.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool BacklightSupport { get { return backlightSupport; } internal set { backlightSupport = value; } }

        /// <summary>
        /// Open the Device.
        /// </summary>
        public virtual void Open()
        {
            // Open and Close both throw until a derived device overrides them, and IsOpened in
            // this class reports false whatever is called.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Close the device.
        /// </summary>
        public virtual void Close()
        {
            // Cleanup code that calls Close on a device that never overrode it must expect
            // NotImplementedException.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Start Reading Signature Points from the device.
        /// </summary>
        public virtual void StartReading() { 
        	// The parameterless overload does not forward to the run-mode overload, so a derived
        	// device must override each form it supports.
        	throw new NotImplementedException();
        }
        
        /// <summary>
        /// Start Reading Signature Points from the device.
        /// </summary>
        /// <param name="selectedRunMode">Selected Run mode.</param>
        public virtual void StartReading(STSeriesDevice.RunMode selectedRunMode)
        {
            // StopReading further down is the matching call for both overloads, and it throws in
            // this class too.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Start calibration
        /// </summary>
        public virtual void StartCalibration()
        {
            // StartCalibration, GetCalibrationState and StopCalibration all throw here, so a
            // derived device has to override the whole set for calibration to work.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Remove the container selected event listener.
        /// </summary>
        public virtual void RemoveContainerSelectedEventListener()
        {
            // Removing a listener throws rather than doing nothing, so cleanup code cannot treat
            // the base class as a no-op.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Remove the button selected event listener.
        /// </summary>
        public virtual void RemoveButtonSelectedEventListener()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Register for unplugged event.
        /// </summary>
        public virtual void RegisterForDeviceUnpluggedEvent(object sender, EventHandler target)
        {
            // Every Register method throws before touching the handler, and the IsRegistered
            // properties always report 0, so this class never records a registration.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Register for container selected event
        /// </summary>
        public virtual void RegisterForContainerSelectedEvent(object sender, ContainerSelectedEventHandler target)
        {
            // Container and button selection share RegionSelectedEventArgs but have separate
            // delegate types, so each Register and Unregister pair is overridden on its own.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Register for button selected event
        /// </summary>
        public virtual void RegisterForButtonSelectedEvent(object sender, ButtonSelectedEventHandler target)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Register for firmware status events
        /// </summary>
        public virtual void RegisterForFirmwareDownloadStatusEvent(object sender, FirmwareDownloadStatusEventHandler target)
        {
            // Progress would arrive as FirmwareDownloadStatusEventArgs.PercentComplete; this class
            // never raises it, because DownloadFirmware throws as well.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stop Reading Signature Points from the device.
        /// </summary>
        public virtual void StopReading()
        {
            // Stops what either StartReading overload started; it throws here even when no reading
            // was ever started.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unregister for Unplugged event
        /// </summary>
        public virtual void UnregisterForDeviceUnpluggedEvent(object sender, EventHandler target)
        {
            // Each Unregister method mirrors a Register method with the same sender and handler
            // arguments, and here each one only throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unregister for container selected event
        /// </summary>
        public virtual void UnregisterForContainerSelectedEvent(object sender, ContainerSelectedEventHandler target)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unregister for button selected event
        /// </summary>
        public virtual void UnregisterForButtonSelectedEvent(object sender, ButtonSelectedEventHandler target)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unregister for firmware status events
        /// </summary>
        public virtual void UnregisterForFirmwareDownloadStatusEvent(object sender, FirmwareDownloadStatusEventHandler target)
        {
            // Throws even when no handler was ever registered for firmware status.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Device Notification Handle.
        /// </summary>
        private IntPtr notificationHandle = IntPtr.Zero;

        /// <summary>
        /// getter and setter of device notification handle
        /// </summary>
        /// <returns>device notification handle</returns>
        internal IntPtr DeviceNotificationHandle { get { return notificationHandle; } set { if (value.ToInt64() > -1) notificationHandle = value; else notificationHandle = IntPtr.Zero; } }

        /// <summary>
        /// length of the input report
        /// </summary>
        private Int16 inputReportbyteLength = 0;

        /// <summary>
        /// getter of length of input report array
        /// </summary>
        internal Int16 InputReportByteLength { get { return inputReportbyteLength; } set { inputReportbyteLength = value; } }

        /// <summary>
        /// number of collection nodes in link collection array
        /// </summary>
        private Int16 numberLinkCollectionNodes = 0;

        /// <summary>
        /// getter setter of number of collection nodes
        /// </summary>
        internal Int16 NumberLinkCollectionNodes { get { return numberLinkCollectionNodes; } set { numberLinkCollectionNodes = value; } }

        /// <summary>
        /// number of input button caps
        /// </summary>
        private Int16 numberInputButtonCaps = 0;

        /// <summary>
        /// getter setter of number of input button caps
        /// </summary>
        internal Int16 NumberInputButtonCaps { get { return numberInputButtonCaps; } set { numberInputButtonCaps = value; } }

        /// <summary>
        /// number of input data indices
        /// </summary>
        private Int16 numberInputDataIndices = 0;

        /// <summary>
        /// getter setter of number of input data indices
        /// </summary>
        internal Int16 NumberInputDataIndices { get { return numberInputDataIndices; } set { numberInputDataIndices = value; } }

        /// <summary>
        /// number of output button caps
        /// </summary>
        private Int16 numberOutputButtonCaps = 0;

        /// <summary>
        /// getter setter of number of output button caps
        /// </summary>
        internal Int16 NumberOutputButtonCaps { get { return numberOutputButtonCaps; } set { numberOutputButtonCaps = value; } }

        /// <summary>
        /// number of output data indices
        /// </summary>
        private Int16 numberOutputDataIndices = 0;

        /// <summary>
        /// getter setter of number of output data indices
        /// </summary>
        internal Int16 NumberOutputDataIndices { get { return numberOutputDataIndices; } set { numberOutputDataIndices = value; } }

        /// <summary>
        /// number of feature button caps
        /// </summary>
        private Int16 numberFeatureButtonCaps = 0;

        /// <summary>
        /// getter setter of number of feature button caps
        /// </summary>
        internal Int16 NumberFeatureButtonCaps { get { return numberFeatureButtonCaps; } set { numberFeatureButtonCaps = value; } }

        /// <summary>
        /// number of feature data indices
        /// </summary>
        private Int16 numberFeatureDataIndices = 0;

        /// <summary>
        /// getter setter of number of feature data indices
        /// </summary>
        internal Int16 NumberFeatureDataIndices { get { return numberFeatureDataIndices; } set { numberFeatureDataIndices = value; } }

        /// <summary>
        /// Check for button selected listener.
        /// </summary>
        public virtual int IsRegisteredForButtonSelectedEvent { get { return 0; } internal set { } }

        /// <summary>
        /// Check for continainer selected listener.
        /// </summary>
        public virtual int IsRegisteredForContainerSelectedEvent { get { return 0; } internal set { } }

        /// <summary>
        /// Check for device unplugged listener.
        /// </summary>
        public virtual int IsRegisteredForDeviceUnpluggedEvent { get { return 0; } internal set { } }

        /// <summary>
        /// Get the current display for this device.
        /// </summary>
        public virtual STSeriesDeviceDisplay CurrentDisplay { get { throw new NotImplementedException(); } internal set { } }

        /// <summary>
        /// Method to unregister for debug event
        /// </summary>
        public virtual void UnregisterForDebugEvent(object sender, STSeriesDevice.DebugEventHandler target)
        {
            // Takes STSeriesDevice.DebugEventHandler instead of one of the delegates declared in
            // this class.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets Button Properties on a Device Button
        /// </summary>
        /// <param name="regionNumber">Region Number of the Device Region</param>
        /// <param name="buttonProperty">Button Property to set</param>
        /// <param name="state">State setting (true or false)</param>
        public virtual void SetBoolButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty, bool state)
        {
            // Button properties have no storage in this class, so set and get calls for both bool
            // and text properties throw until a derived device provides them.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sets Text for a Device Button
        /// </summary>
        /// <param name="regionNumber">Region Number of the Device Region</param>
        /// <param name="buttonProperty">Button Property to set</param>
        /// <param name="text">Text to set on the button</param>	
        public virtual void SetTextButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty, String text)
        {
            // Uses the same region number and ButtonProperty addressing as the bool setter, with a
            // string value instead.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets text Button Properties
        /// </summary>
        /// <param name="regionNumber">Region Number of the Device Button</param>
        /// <param name="buttonProperty">Button Property</param>
        /// <returns>returns the state of the property</returns>
        public virtual bool GetBoolButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets text Button Properties
        /// </summary>
        /// <param name="regionNumber">Region Number of the Device Button</param>
        /// <param name="buttonProperty">Button Property</param>
        /// <returns>returns the text.</returns>
        public virtual String GetTextButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Add a Button Selected Event Listener.
        /// </summary>
        public virtual void AddButtonSelectedEventListener()
        {
            // Adding listeners throws here, matching the Remove methods above.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Add a Device Container Selected Event Listener.
        /// </summary>
        public virtual void AddContainerSelectedEventListener()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the Coordinate Point of an "Input Event" that has occurred. An input event 
        /// is caused from a screen touch.	
        /// </summary>
        /// <param name="regionNumber">The region number that was touched.</param>
        /// <param name="sigPoint">The signature point that was touched.</param>

        public virtual void GetCoordinatePacket(ref int regionNumber, ref ISTSignaturePoint sigPoint)
        {
            // The throw happens before either ref argument is written, so the caller's
            // regionNumber and sigPoint keep their values.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get the Number of calibration points remaining
        /// </summary>
        /// <returns>Number of points remaining to be calibrated</returns>
        public virtual int GetCalibrationState()
        {
            // This class keeps no calibration count to return.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Download firmware to the device from a file location
        /// </summary>
        /// <param name="filePathName">file path name of firmware file</param>
        public virtual void DownloadFirmware(String filePathName)
        {
            // Both DownloadFirmware overloads throw, even when FirmwareDownloadSupport reports
            // true through the override variable, so that flag alone does not mean a download can
            // run.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Download firmware to the device from byte array
        /// </summary>
        /// <param name="_firmwareData">firmware as a byte array</param>
        public virtual void DownloadFirmware(byte[] _firmwareData)
        {
            // The byte-array overload takes firmware that is already in memory instead of a path.
            throw new NotImplementedException();
        }

        /// <summary>
        /// getter and setter for firmware version
        /// </summary>
        public virtual string FirmwareVersion { get { return ""; } internal set { } }

        /// <summary>
        /// getter and setter for version number
        /// </summary>
        public virtual int DeviceVersionNumber { get { return 0; } internal set { } }

        /// <summary>
        /// Render an image to display as black/white
        /// </summary>
        /// <param name="imageFileName">image file name</param>
        /// <param name="xPosition">x position</param>
        /// <param name="yPosition">y position</param>
        public virtual void RenderImageAsBW(string imageFileName, ushort xPosition, ushort yPosition)
        {
            // Both render methods take the position as ushort, so negative coordinates cannot be
            // passed; here they throw before the image file is touched.
            throw new NotImplementedException();
        }

        /// <summary>
        /// render an iimage to display as gray scale
        /// </summary>
        /// <param name="imageFileName">image file name</param>
        /// <param name="xPosition">x position</param>
        /// <param name="yPosition">y position</param>
        public virtual void RenderImageAsGray(string imageFileName, ushort xPosition, ushort yPosition)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// get the current error correction table
        /// </summary>
        /// <returns>bytes array of error cor</returns>
        public virtual byte[] GetErrorCorrectionTable()
        {
            // Reading and downloading the error correction table both throw in this class.
            throw new NotImplementedException();
        }

        /// <summary>
        /// download the signature error correction table
        /// </summary>
        /// <param name="filePathName">path to the file</param>
        /// <returns>file length in bytes.</returns>
        public virtual byte[] DownloadErrorCorrectionTable(string filePathName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// get the serial number
        /// </summary>
        /// <returns>number in bytes</returns>
        public virtual byte[] GetDeviceSerialNumber()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Allows for setting the serial number from the host (must be supported, device specific).
        /// </summary>
        public virtual byte[] SetDeviceSerialNumber(string serialNumber)
        {
            // SerialNumberWriteEnabled can report true through the override while this still
            // throws, so writing a serial number needs a derived device.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Is device on?
        /// </summary>
        /// <returns>device state</returns>
        public virtual bool IsOpened { get { return false; } protected internal set { } }

        /// <summary>
        /// Stop the calibration operation.
        /// </summary>
        public virtual void StopCalibration()
        {
            // Throws even when no calibration was started.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Card Reader
        /// </summary>
        public STCardReader CardReader { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Check for registration of container selected listeners
        /// </summary>
        public virtual int IsRegisteredForContainerSelectedListener { get { return 0; } internal set { } }

        /// <summary>
        /// Change the dimensions of a container.
        /// </summary>
        public virtual void SetRegionDimensions(int regionNumber, int left, int right, int top, int bottom)
        {
            // Arguments come as left, right, top, bottom, in that order, not left, top, right,
            // bottom.
            throw new NotImplementedException();
        }
        /// <summary>
        /// Method to return a container for a specific region
        /// <param name="regionNumber">Region number</param>
        /// <returns>STSeriesRegionContainerRegion with the region data</returns>
        /// </summary>
        public STSeriesRegionContainerRegion GetRegion(int regionNumber)
        {
            // GetRegion is not virtual, like CardReader, so a derived class can only hide it with
            // new, and a call through an STNullDevice reference always reaches this throw.
            throw new NotImplementedException();
        }
    }
}
