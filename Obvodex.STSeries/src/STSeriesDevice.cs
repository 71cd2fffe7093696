/*
 * Drives one ST Series pad through two TcpClient channels obtained from Sthid. Open() creates the
 * control channel, which carries the feature reports for device and display information, the
 * region table, the serial number, calibration, error correction and firmware blocks.
 * StartReading() opens a separate input channel that a background thread drains, and that thread
 * routes each report to the button, container, card swipe or unplugged event. Routing looks up
 * region numbers in CurrentDisplay, which Open fills from the region table. Most operations call
 * CheckOpened, so Open must come before them. Close stops and joins the read thread before it
 * closes the control channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Obvodex.STSeries
{
    /// <summary>
    /// An ST Series device reached through Sthid: opens the pad, reads what it is and what it
    /// shows, and raises the pad's touches, card swipes and unplugging as events.
    /// </summary>
    [ComVisible(true),
    ClassInterfaceAttribute(ClassInterfaceType.None),
    ComSourceInterfaces(typeof(IUnmanagedEvents))]
    public class STSeriesDevice : STNullDevice, ISTSeriesDevice
    {
        /// <summary>
        /// How the device reports input.
        /// </summary>
        public enum RunMode
        {
            /// <summary>
            /// Pen input: coordinates and region numbers.
            /// </summary>
            Pen = 1
        }

        /// <summary>
        /// The settable properties of a button region.
        /// </summary>
        public enum ButtonProperty
        {
            /// <summary>
            /// Caption is the only text property, and SetTextButtonProperty and
            /// GetTextButtonProperty accept nothing else. The other five are the bool properties,
            /// and the bool methods throw STValueOutOfRangeException when given Caption.
            /// </summary>
            Caption,
            Enabled,
            Visible,
            HighlightOnSelect,
            ClearContainerOnSelect,
            ConfirmOnSelect
        }

        /// <summary>
        /// Delegate of the debug event.
        /// </summary>
        [ComVisible(false)]
        public delegate void DebugEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Length of a region's block in the region table.
        /// </summary>
        private const int RegionBlockLength = STSeriesRegion.RegionReportLength - 1;

        /// <summary>
        /// Length of the serial number in its report.
        /// </summary>
        private const int SerialNumberLength = 16;

        /// <summary>
        /// These events are private. Callers reach them only through the Register and Unregister
        /// methods, which keep the matching counters in step. The read thread raises the button,
        /// container and unplugged events, and SendFirmware raises the download status event on the
        /// caller's thread.
        /// </summary>
        private event ButtonSelectedEventHandler ButtonEvent;
        private event ContainerSelectedEventHandler ContainerEvent;
        private event FirmwareDownloadStatusEventHandler FirmwareDownloadStatusEvent;
        private event EventHandler DeviceUnpluggedEvent;

        private int vendorID;
        private int productID;
        private string firmwareVersion = "";
        private int deviceVersionNumber;
        private bool isOpened;
        private int displayWidthInPixels;
        private int displayHeightInPixels;
        private int numberOfRegions;
        /// <summary>
        /// -1 means the display information named no OK or Cancel button.
        /// GetCurrentDisplayInformation maps a 0 in the report to -1.
        /// </summary>
        private int okButtonRegionNumber = -1;
        private int cancelButtonRegionNumber = -1;
        private RunMode currentRunMode = RunMode.Pen;
        private STSeriesDeviceDisplay currentDisplay;
        private readonly STCardReader cardReader = new STCardReader();
        private TcpClient deviceWriteHandle;

        /// <summary>
        /// inputHandle and readThread belong to one StartReading/StopReading cycle. reading is
        /// volatile because the read thread polls it while StopReading, on another thread, clears
        /// it.
        /// </summary>
        private TcpClient inputHandle;
        private Thread readThread;
        private volatile bool reading;

        /// <summary>
        /// Each registration counter is the number of Register calls minus the Unregister calls
        /// that actually removed a handler.
        /// </summary>
        private int isRegisteredForButtonSelectedEvent;
        private int isRegisteredForContainerSelectedEvent;
        private int isRegisteredForDeviceUnpluggedEvent;
        private int isRegisteredForFirmwareDownloadStatusEvent;
        /// <summary>
        /// While either listener count is above zero, coordinates for that kind of region are
        /// queued for GetCoordinatePacket as well as raised as events.
        /// </summary>
        private int buttonSelectedListeners;
        private int containerSelectedListeners;
        /// <summary>
        /// The read thread enqueues and callers of GetCoordinatePacket dequeue, so every access
        /// locks the queue itself.
        /// </summary>
        private readonly Queue<KeyValuePair<int, STSignaturePoint>> coordinatePackets = new Queue<KeyValuePair<int, STSignaturePoint>>();

        public override int VendorID { get { return vendorID; } internal set { vendorID = value; } }
        public override int ProductID { get { return productID; } internal set { productID = value; } }
        public override string FirmwareVersion { get { return firmwareVersion; } internal set { firmwareVersion = value; } }
        public override int DeviceVersionNumber { get { return deviceVersionNumber; } internal set { deviceVersionNumber = value; } }
        public override bool IsOpened { get { return isOpened; } protected internal set { isOpened = value; } }

        /// <summary>
        /// The control channel to the pad, open while the device is.
        /// </summary>
        internal TcpClient DeviceWriteHandle { get { return deviceWriteHandle; } }

        /// <summary>
        /// Width of the display in pixels, read when the device is opened.
        /// </summary>
        public int DisplayWidthInPixels { get { return displayWidthInPixels; } }

        /// <summary>
        /// Height of the display in pixels, read when the device is opened.
        /// </summary>
        public int DisplayHeightInPixels { get { return displayHeightInPixels; } }

        /// <summary>
        /// Number of regions the display holds.
        /// </summary>
        public int NumberOfRegions { get { return numberOfRegions; } internal set { numberOfRegions = value; } }

        public override int GetOkButtonRegionNumber { get { return okButtonRegionNumber; } }
        public override int GetCancelButtonRegionNumber { get { return cancelButtonRegionNumber; } }

        /// <summary>
        /// The run mode used by StartReading().
        /// </summary>
        public RunMode CurrentRunMode { get { return currentRunMode; } set { currentRunMode = value; } }

        /// <summary>
        /// Open and DiscardRegionChanges set this, and the read thread reads it in FindRegion.
        /// Replacing it while reading changes how later reports are routed.
        /// </summary>
        public override STSeriesDeviceDisplay CurrentDisplay { get { return currentDisplay; } internal set { currentDisplay = value; } }

        /// <summary>
        /// The card reader of this device.
        /// </summary>
        public new STCardReader CardReader { get { return cardReader; } }

        /// <summary>
        /// Any negative value is stored as 0, so an extra decrement leaves a count at 0. For
        /// example, decrementing 0 sets -1, which is stored as 0.
        /// </summary>
        public override int IsRegisteredForButtonSelectedEvent { get { return isRegisteredForButtonSelectedEvent; } internal set { isRegisteredForButtonSelectedEvent = (value > -1) ? value : 0; } }
        public override int IsRegisteredForContainerSelectedEvent { get { return isRegisteredForContainerSelectedEvent; } internal set { isRegisteredForContainerSelectedEvent = (value > -1) ? value : 0; } }
        public override int IsRegisteredForDeviceUnpluggedEvent { get { return isRegisteredForDeviceUnpluggedEvent; } internal set { isRegisteredForDeviceUnpluggedEvent = (value > -1) ? value : 0; } }

        /// <summary>
        /// The number of registrations for the firmware download status event.
        /// </summary>
        public int IsRegisteredForFirmwareDownloadStatusEvent { get { return isRegisteredForFirmwareDownloadStatusEvent; } internal set { isRegisteredForFirmwareDownloadStatusEvent = (value > -1) ? value : 0; } }

        /// <summary>
        /// Backs containerSelectedListeners with the same clamp, so a Remove at 0 leaves 0.
        /// </summary>
        public override int IsRegisteredForContainerSelectedListener { get { return containerSelectedListeners; } internal set { containerSelectedListeners = (value > -1) ? value : 0; } }

        /// <summary>
        /// Opens the device: the control channel, then the device and display information.
        /// </summary>
        public override void Open()
        {
            // Open on an already opened device returns without reopening or rereading the display.
            if (IsOpened)
                return;

            try
            {
                deviceWriteHandle = Sthid.Instance.Open(DevicePathName);
                // IsOpened must be true before the display is read, because
                // GetCurrentDisplayInformation calls CheckOpened and would throw otherwise.
                IsOpened = true;

                // Byte 0 is the report id. Bytes 5–6 form a big-endian version, so 0x01, 0x02
                // gives 258. Bytes 7–9 become three decimal parts, so 1, 2, 0 gives "1.2.0".
                byte[] report = new byte[10];
                report[0] = Sthid.DeviceInformationReport;
                Sthid.Instance.GetFeatureReport(ref report, DeviceWriteHandle);
                DeviceVersionNumber = (report[5] << 8) | report[6];
                FirmwareVersion = report[7] + "." + report[8] + "." + report[9];

                CurrentDisplay = GetCurrentDisplayInformation();
            }
            catch (STCouldNotCommunicateException e)
            {
                // Only communication failures are caught. Close clears IsOpened so a half-opened
                // device does not look open, and the failure is rethrown as
                // STDeviceNotOpenedException with the original message.
                Close();
                throw new STDeviceNotOpenedException("Could not open " + DeviceName + ": " + e.Message);
            }
        }

        /// <summary>
        /// Stops reading and closes the device.
        /// </summary>
        public override void Close()
        {
            // Reading stops first, so the read thread is joined before the control channel closes.
            // When Close runs from Open's failure path, reading is false and StopReading returns
            // at once.
            StopReading();
            IsOpened = false;
            Sthid.Instance.Close(deviceWriteHandle);
            deviceWriteHandle = null;
        }

        /// <summary>
        /// Reads the display's size, its number of regions and its region table from the device.
        /// </summary>
        public virtual STSeriesDeviceDisplay GetCurrentDisplayInformation()
        {
            CheckOpened("GetCurrentDisplayInformation");

            // Bytes 1–2 and 3–4 are the big-endian width and height, so 0x00, 0xF0 gives 240. Byte
            // 5 is the region count, and bit 0 and bit 1 of byte 6 flag contrast and RGB
            // saturation. Bytes 7–8 are the OK and Cancel region numbers.
            byte[] report = new byte[9];
            report[0] = Sthid.DisplayInformationReport;
            Sthid.Instance.GetFeatureReport(ref report, DeviceWriteHandle);
            displayWidthInPixels = (report[1] << 8) | report[2];
            displayHeightInPixels = (report[3] << 8) | report[4];
            // NumberOfRegions must be set before ReadRegionTable runs, because that method sizes
            // its request from it.
            NumberOfRegions = report[5];
            okButtonRegionNumber = report[7] > 0 ? report[7] : -1;
            cancelButtonRegionNumber = report[8] > 0 ? report[8] : -1;

            STSeriesDeviceDisplay display = new STSeriesDeviceDisplay();
            // Brightness support comes from BacklightSupport, not from this report.
            display.BrightnessIsSupported = BacklightSupport;
            display.ContrastIsSupported = (report[6] & 0x01) != 0;
            display.RGBSaturationIsSupported = (report[6] & 0x02) != 0;
            display.Regions = ReadRegionTable();
            display.ConnectToDevice(this);
            return display;
        }

        /// <summary>
        /// Reads the region table of the device, each region set to this device.
        /// </summary>
        private STSeriesRegion[] ReadRegionTable()
        {
            // The request length is two header bytes (id and count) plus one RegionBlockLength
            // block per region, sized from the NumberOfRegions last read.
            byte[] report = new byte[2 + NumberOfRegions * RegionBlockLength];
            report[0] = Sthid.RegionTableReport;
            Sthid.Instance.GetFeatureReport(ref report, DeviceWriteHandle);

            // count is the smallest of three values: the device's count in byte 1,
            // NumberOfRegions, and the number of whole blocks in the returned report. A short or
            // over-claiming reply therefore never indexes past the array. For example, byte 1 = 7
            // with NumberOfRegions 5 gives 5, and a reply one byte long or shorter gives 0.
            int count = report.Length > 1 ? Math.Min(Math.Min(report[1], NumberOfRegions), (report.Length - 2) / RegionBlockLength) : 0;
            STSeriesRegion[] regions = new STSeriesRegion[count];
            for (int i = 0; i < count; i++)
            {
                int index = 2 + i * RegionBlockLength;
                // The type byte is cast through sbyte, so values above 127 become negative. A
                // value that matches no listed RegionType builds a plain STSeriesRegion.
                switch ((STSeriesDeviceDisplay.RegionType)(sbyte)report[index + 1])
                {
                    case STSeriesDeviceDisplay.RegionType.Container:
                        regions[i] = new STSeriesContainerRegion(report, index);
                        break;
                    case STSeriesDeviceDisplay.RegionType.Button:
                        regions[i] = new STSeriesButtonRegion(report, index);
                        break;
                    case STSeriesDeviceDisplay.RegionType.Line:
                        regions[i] = new STSeriesLineRegion(report, index);
                        break;
                    default:
                        regions[i] = new STSeriesRegion(report, index);
                        break;
                }
                regions[i].SetDevice(this);
            }
            return regions;
        }

        /// <summary>
        /// Drops pending region edits: the display is read again from the device.
        /// </summary>
        public void DiscardRegionChanges()
        {
            // A fresh read replaces CurrentDisplay and all its region objects, so edits held only
            // on the old objects are lost. It throws when the device is not opened.
            CurrentDisplay = GetCurrentDisplayInformation();
        }

        /// <summary>
        /// The device's own regions, from its region table.
        /// </summary>
        public STSeriesRegion[] GetDefaultRegions()
        {
            CheckOpened("GetDefaultRegions");
            // Returns a new set of region objects straight from the device and leaves
            // CurrentDisplay untouched. An empty table counts as an error here.
            STSeriesRegion[] regions = ReadRegionTable();
            if (regions.Length == 0)
                throw new STException(DeviceName + " has no default regions");
            return regions;
        }

        /// <summary>
        /// Starts reading in the previous configuration.
        /// </summary>
        public override void StartReading()
        {
            StartReading(CurrentRunMode);
        }

        /// <summary>
        /// Sends the run mode, opens the input channel and starts the read thread.
        /// </summary>
        public override void StartReading(RunMode selectedRunMode)
        {
            CheckOpened("StartReading");
            // Any earlier read thread is stopped and joined first, so only one thread reads input
            // at a time.
            StopReading();

            CurrentRunMode = selectedRunMode;
            // The run mode goes out on the control channel before the input channel opens, as a
            // two-byte report of id and mode value (Pen = 1).
            Sthid.Instance.SetFeatureReport(new byte[] { Sthid.RunModeReport, (byte)selectedRunMode }, DeviceWriteHandle);
            try
            {
                inputHandle = Sthid.Instance.OpenInput(DevicePathName);
            }
            catch (STCouldNotCommunicateException e)
            {
                // When the input channel fails to open, the device stays opened and reading stays
                // false, so a later StopReading does nothing.
                throw new STDeviceNotOpenedException("Could not read " + DeviceName + ": " + e.Message);
            }
            // reading is set before the thread starts, so the first check in ReadInput sees true.
            // The thread is given the handle itself because a later StartReading replaces the
            // field. As a background thread, it does not keep the process alive.
            reading = true;
            readThread = new Thread(ReadInput);
            readThread.IsBackground = true;
            readThread.Start(inputHandle);
        }

        /// <summary>
        /// Closes the input channel; no events are raised after it returns.
        /// </summary>
        public override void StopReading()
        {
            // Repeated calls, and calls made before StartReading, return here.
            if (!reading)
                return;
            // The flag is cleared before the channel closes. When the blocked read then ends, the
            // thread sees false and does not treat the end as an unplug.
            reading = false;
            Sthid.Instance.Close(inputHandle);
            // A handler on the read thread that calls Close or StartReading reaches this point on
            // that same thread. Joining it there would never return, so the join is skipped.
            if (Thread.CurrentThread != readThread)
                readThread.Join();
        }

        /// <summary>
        /// Read thread: decodes the input reports until the channel closes. A channel that closes
        /// while reading means the device was unplugged.
        /// </summary>
        private void ReadInput(object handle)
        {
            TcpClient input = (TcpClient)handle;
            byte[] report;

            // A null report ends the loop. Reports are dispatched on this thread, so event
            // handlers run here, and a slow handler delays the reports after it.
            while ((report = Sthid.Instance.ReadInputReport(input)) != null)
            {
                // A report that arrives after StopReading is dropped, and the thread ends without
                // raising unplugged.
                if (!reading)
                    return;
                // The length checks cover the fixed headers. A coordinate report needs 7 bytes:
                // id, region, switch and two 16-bit coordinates. A card swipe report needs 8
                // bytes: id, format, three statuses and three lengths. Shorter or unknown reports
                // are ignored.
                if (report.Length >= 7 && report[0] == Sthid.CoordinateReport)
                    OnCoordinate(report);
                else if (report.Length >= 8 && report[0] == Sthid.CardSwipeReport)
                    OnCardSwipe(report);
            }

            // If the channel ended while still reading, the end is taken as an unplug. The flag is
            // cleared, the input is closed, and the unplugged event is raised once, from this
            // thread.
            if (reading)
            {
                reading = false;
                Sthid.Instance.Close(input);
                EventHandler handler = DeviceUnpluggedEvent;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        private void OnCoordinate(byte[] report)
        {
            RegionSelectedEventArgs e = new RegionSelectedEventArgs();
            // Byte 2 equal to 1 means down, and any other value means up. Bytes 3–4 and 5–6 are
            // big-endian X and Y, so 0x00, 0xB4 gives X = 180.
            e.RegionNumber = report[1];
            e.SigPoint = new STSignaturePoint();
            e.SigPoint.SwitchStatus = report[2] == 1 ? STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerDown : STSignaturePoint.InputDeviceStatus.PenTipSwitchFingerUp;
            e.SigPoint.X = (report[3] << 8) | report[4];
            e.SigPoint.Y = (report[5] << 8) | report[6];

            // Only a number that FindRegion resolves to an STSeriesButtonRegion raises the button
            // event. Every other number, including one not on the display or any number when there
            // is no display, goes to the container event.
            if (FindRegion(e.RegionNumber) is STSeriesButtonRegion)
            {
                if (buttonSelectedListeners > 0)
                    EnqueuePacket(e);
                ButtonSelectedEventHandler handler = ButtonEvent;
                if (handler != null)
                    handler(this, e);
            }
            else
            {
                if (containerSelectedListeners > 0)
                    EnqueuePacket(e);
                ContainerSelectedEventHandler handler = ContainerEvent;
                if (handler != null)
                    handler(this, e);
            }
        }

        private void OnCardSwipe(byte[] report)
        {
            STCardReader.CardSwipedEventArgs e = new STCardReader.CardSwipedEventArgs();
            e.CurrentCardFormat = (STCardReader.CardFormat)report[1];
            e.TrackOneStatus = (STCardReader.TrackReadStatus)report[2];
            e.TrackTwoStatus = (STCardReader.TrackReadStatus)report[3];
            e.TrackThreeStatus = (STCardReader.TrackReadStatus)report[4];
            // The track texts follow one another from byte 8, and the index advances by each
            // length in bytes 5–7. For example, lengths 3, 2, 0 read track one from bytes 8–10,
            // track two from 11–12, and leave track three empty.
            int index = 8;
            e.TrackOneContent = Encoding.ASCII.GetString(report, index, report[5]);
            index += report[5];
            e.TrackTwoContent = Encoding.ASCII.GetString(report, index, report[6]);
            index += report[6];
            e.TrackThreeContent = Encoding.ASCII.GetString(report, index, report[7]);
            // Swipes are raised through the card reader's event, not through this device's events.
            CardReader.ThrowCardSwipedEvent(e);
        }

        private void EnqueuePacket(RegionSelectedEventArgs e)
        {
            lock (coordinatePackets)
            {
                coordinatePackets.Enqueue(new KeyValuePair<int, STSignaturePoint>(e.RegionNumber, e.SigPoint));
            }
        }

        /// <summary>
        /// Hands back the oldest coordinate packet that arrived while a listener was added; the
        /// arguments are left as they are when there is none.
        /// </summary>
        public override void GetCoordinatePacket(ref int regionNumber, ref ISTSignaturePoint sigPoint)
        {
            lock (coordinatePackets)
            {
                // One packet is returned per call. When the queue is empty, both arguments keep
                // their values, so a caller that presets them can tell that nothing was returned.
                if (coordinatePackets.Count == 0)
                    return;
                KeyValuePair<int, STSignaturePoint> packet = coordinatePackets.Dequeue();
                regionNumber = packet.Key;
                sigPoint = packet.Value;
            }
        }

        /// <summary>
        /// Both listener counts stop at 0, button by Math.Max and container by the property's
        /// clamp. A Remove at 0 leaves 0, and the next Add gives 1.
        /// </summary>
        public override void AddButtonSelectedEventListener() { buttonSelectedListeners++; }
        public override void RemoveButtonSelectedEventListener() { buttonSelectedListeners = Math.Max(0, buttonSelectedListeners - 1); }
        public override void AddContainerSelectedEventListener() { IsRegisteredForContainerSelectedListener += 1; }
        public override void RemoveContainerSelectedEventListener() { IsRegisteredForContainerSelectedListener -= 1; }

        public override void RegisterForButtonSelectedEvent(object sender, ButtonSelectedEventHandler target)
        {
            ButtonEvent += target;
            IsRegisteredForButtonSelectedEvent += 1;
        }

        public override void UnregisterForButtonSelectedEvent(object sender, ButtonSelectedEventHandler target)
        {
            // Removing a handler that was never added leaves the delegate equal to the saved one,
            // so the counter drops only when a handler was really removed. Each Unregister below
            // follows the same pattern.
            ButtonSelectedEventHandler registered = ButtonEvent;
            ButtonEvent -= target;
            if (ButtonEvent != registered)
                IsRegisteredForButtonSelectedEvent -= 1;
        }

        public override void RegisterForContainerSelectedEvent(object sender, ContainerSelectedEventHandler target)
        {
            ContainerEvent += target;
            IsRegisteredForContainerSelectedEvent += 1;
        }

        public override void UnregisterForContainerSelectedEvent(object sender, ContainerSelectedEventHandler target)
        {
            ContainerSelectedEventHandler registered = ContainerEvent;
            ContainerEvent -= target;
            if (ContainerEvent != registered)
                IsRegisteredForContainerSelectedEvent -= 1;
        }

        public override void RegisterForDeviceUnpluggedEvent(object sender, EventHandler target)
        {
            DeviceUnpluggedEvent += target;
            IsRegisteredForDeviceUnpluggedEvent += 1;
        }

        public override void UnregisterForDeviceUnpluggedEvent(object sender, EventHandler target)
        {
            EventHandler registered = DeviceUnpluggedEvent;
            DeviceUnpluggedEvent -= target;
            if (DeviceUnpluggedEvent != registered)
                IsRegisteredForDeviceUnpluggedEvent -= 1;
        }

        public override void RegisterForFirmwareDownloadStatusEvent(object sender, FirmwareDownloadStatusEventHandler target)
        {
            FirmwareDownloadStatusEvent += target;
            IsRegisteredForFirmwareDownloadStatusEvent += 1;
        }

        public override void UnregisterForFirmwareDownloadStatusEvent(object sender, FirmwareDownloadStatusEventHandler target)
        {
            FirmwareDownloadStatusEventHandler registered = FirmwareDownloadStatusEvent;
            FirmwareDownloadStatusEvent -= target;
            if (FirmwareDownloadStatusEvent != registered)
                IsRegisteredForFirmwareDownloadStatusEvent -= 1;
        }

        /// <summary>
        /// The region of the current display with that number, or null.
        /// </summary>
        private STSeriesRegion FindRegion(int regionNumber)
        {
            // Returns null when there is no display. Null entries are skipped, and if two regions
            // share a number, the first in table order is returned.
            if (CurrentDisplay == null)
                return null;
            foreach (STSeriesRegion region in CurrentDisplay.Regions)
            {
                if (region != null && region.RegionNumber == regionNumber)
                    return region;
            }
            return null;
        }

        private STSeriesRegion GetExistingRegion(int regionNumber)
        {
            STSeriesRegion region = FindRegion(regionNumber);
            if (region == null)
                throw new STValueOutOfRangeException("Region " + regionNumber + " is not on the display");
            return region;
        }

        private STSeriesButtonRegion GetButton(int regionNumber)
        {
            // A region that exists but is not a button throws NotAButtonException. A missing
            // number throws STValueOutOfRangeException from GetExistingRegion instead.
            STSeriesButtonRegion button = GetExistingRegion(regionNumber) as STSeriesButtonRegion;
            if (button == null)
                throw new NotAButtonException(regionNumber);
            return button;
        }

        /// <summary>
        /// A region of the current display, in a container.
        /// </summary>
        public new STSeriesRegionContainerRegion GetRegion(int regionNumber)
        {
            return new STSeriesRegionContainerRegion(GetExistingRegion(regionNumber));
        }

        /// <summary>
        /// Moves a region and writes it to the device.
        /// </summary>
        public override void SetRegionDimensions(int regionNumber, int left, int right, int top, int bottom)
        {
            // The four bounds are set on the region held in CurrentDisplay and then written once,
            // so CurrentDisplay shows the change without a reread.
            STSeriesRegion region = GetExistingRegion(regionNumber);
            region.Left = left;
            region.Right = right;
            region.Top = top;
            region.Bottom = bottom;
            region.WriteRegion();
        }

        public override void SetBoolButtonProperty(int regionNumber, ButtonProperty buttonProperty, bool state)
        {
            STSeriesButtonRegion button = GetButton(regionNumber);
            // The switch runs before WriteRegion, so Caption or an undefined value throws before
            // anything is written.
            switch (buttonProperty)
            {
                case ButtonProperty.Enabled: button.Enabled = state; break;
                case ButtonProperty.Visible: button.Visible = state; break;
                case ButtonProperty.HighlightOnSelect: button.HighlightOnSelect = state; break;
                case ButtonProperty.ClearContainerOnSelect: button.ClearContainerOnSelect = state; break;
                case ButtonProperty.ConfirmOnSelect: button.ConfirmOnSelect = state; break;
                default: throw new STValueOutOfRangeException(buttonProperty + " is not a bool property");
            }
            button.WriteRegion();
        }

        public override void SetTextButtonProperty(int regionNumber, ButtonProperty buttonProperty, string text)
        {
            // GetButton runs first, so a bad region number is reported ahead of a wrong property.
            STSeriesButtonRegion button = GetButton(regionNumber);
            if (buttonProperty != ButtonProperty.Caption)
                throw new STValueOutOfRangeException(buttonProperty + " is not a text property");
            button.Caption = text;
            button.WriteRegion();
        }

        public override bool GetBoolButtonProperty(int regionNumber, ButtonProperty buttonProperty)
        {
            // Values come from the region objects in CurrentDisplay, not from the device: the last
            // display read plus any setters called since.
            STSeriesButtonRegion button = GetButton(regionNumber);
            switch (buttonProperty)
            {
                case ButtonProperty.Enabled: return button.Enabled;
                case ButtonProperty.Visible: return button.Visible;
                case ButtonProperty.HighlightOnSelect: return button.HighlightOnSelect;
                case ButtonProperty.ClearContainerOnSelect: return button.ClearContainerOnSelect;
                case ButtonProperty.ConfirmOnSelect: return button.ConfirmOnSelect;
                default: throw new STValueOutOfRangeException(buttonProperty + " is not a bool property");
            }
        }

        public override string GetTextButtonProperty(int regionNumber, ButtonProperty buttonProperty)
        {
            STSeriesButtonRegion button = GetButton(regionNumber);
            if (buttonProperty != ButtonProperty.Caption)
                throw new STValueOutOfRangeException(buttonProperty + " is not a text property");
            return button.Caption;
        }

        /// <summary>
        /// Reads the serial number from the device.
        /// </summary>
        public override byte[] GetDeviceSerialNumber()
        {
            CheckOpened("GetDeviceSerialNumber");
            byte[] report = new byte[1 + SerialNumberLength];
            report[0] = Sthid.SerialNumberReport;
            Sthid.Instance.GetFeatureReport(ref report, DeviceWriteHandle);

            // The serial number ends at the first zero byte or at the end of its 16 bytes. Two
            // non-zero bytes followed by a zero give a 2-byte result, and 16 non-zero bytes give
            // all 16.
            int length = 0;
            while (1 + length < report.Length && report[1 + length] != 0)
                length++;
            byte[] serialNumber = new byte[length];
            Array.Copy(report, 1, serialNumber, 0, length);
            return serialNumber;
        }

        /// <summary>
        /// Writes the serial number to the device, where the device allows it.
        /// </summary>
        public override byte[] SetDeviceSerialNumber(string serialNumber)
        {
            // The support check comes before CheckOpened, so an unsupported device throws
            // STPropertyNotSupportedByDeviceException even when it is closed.
            if (!SerialNumberWriteEnabled)
                throw new STPropertyNotSupportedByDeviceException("Serial number write is not supported by " + DeviceName);
            CheckOpened("SetDeviceSerialNumber");

            // Encoding.ASCII turns characters outside ASCII into '?', and a null string throws.
            // The bytes are zero-padded to 16 after the id. A 16-character number fills the field
            // with no zero after it, and 17 or more characters throw before anything is sent.
            byte[] serialBytes = Encoding.ASCII.GetBytes(serialNumber);
            if (serialBytes.Length > SerialNumberLength)
                throw new STValueOutOfRangeException("Serial number is longer than " + SerialNumberLength + " characters: " + serialNumber);
            byte[] report = new byte[1 + SerialNumberLength];
            report[0] = Sthid.SerialNumberReport;
            Array.Copy(serialBytes, 0, report, 1, serialBytes.Length);
            Sthid.Instance.SetFeatureReport(report, DeviceWriteHandle);
            return serialBytes;
        }

        /// <summary>
        /// Starts calibration on the device.
        /// </summary>
        public override void StartCalibration()
        {
            CheckOpened("StartCalibration");
            // Start and stop send the same report id, with value 1 or 0.
            Sthid.Instance.SetFeatureReport(new byte[] { Sthid.CalibrationReport, 0x01 }, DeviceWriteHandle);
        }

        /// <summary>
        /// Stops calibration on the device.
        /// </summary>
        public override void StopCalibration()
        {
            CheckOpened("StopCalibration");
            Sthid.Instance.SetFeatureReport(new byte[] { Sthid.CalibrationReport, 0x00 }, DeviceWriteHandle);
        }

        /// <summary>
        /// The number of calibration points still to touch, read from the device.
        /// </summary>
        public override int GetCalibrationState()
        {
            CheckOpened("GetCalibrationState");
            byte[] report = new byte[2];
            report[0] = Sthid.CalibrationStateReport;
            Sthid.Instance.GetFeatureReport(ref report, DeviceWriteHandle);
            // Returns byte 1 as it is, from 0 to 255.
            return report[1];
        }

        /// <summary>
        /// Sends the error correction table in the file to the device.
        /// </summary>
        /// <returns>the bytes of the table sent</returns>
        public override byte[] DownloadErrorCorrectionTable(string filePathName)
        {
            CheckOpened("DownloadErrorCorrectionTable");
            byte[] table = File.ReadAllBytes(filePathName);
            // The length goes big-endian in bytes 1–2, and the whole report must stay within
            // ushort range. With 3 header bytes, that allows at most 65532 table bytes. A 300-byte
            // table gives length bytes 0x01, 0x2C.
            if (table.Length > ushort.MaxValue - 3)
                throw new STValueOutOfRangeException("Error correction table is too long: " + table.Length);
            byte[] report = new byte[3 + table.Length];
            report[0] = Sthid.ErrorCorrectionReport;
            report[1] = (byte)(table.Length >> 8);
            report[2] = (byte)table.Length;
            Array.Copy(table, 0, report, 3, table.Length);
            Sthid.Instance.SetFeatureReport(report, DeviceWriteHandle);
            return table;
        }

        /// <summary>
        /// Reads the error correction table from the device.
        /// </summary>
        public override byte[] GetErrorCorrectionTable()
        {
            CheckOpened("GetErrorCorrectionTable");
            byte[] report = new byte[3];
            report[0] = Sthid.ErrorCorrectionReport;
            Sthid.Instance.GetFeatureReport(ref report, DeviceWriteHandle);
            // The length from bytes 1–2 is capped by what the returned report holds after its 3
            // header bytes, so a reply shorter than the length it announces yields only the bytes
            // it contains.
            int length = Math.Min((report[1] << 8) | report[2], report.Length - 3);
            byte[] table = new byte[length];
            Array.Copy(report, 3, table, 0, length);
            return table;
        }

        /// <summary>
        /// Downloads a signed firmware file to the device.
        /// </summary>
        public override void DownloadFirmware(string filePathName)
        {
            CheckFirmwareDownload();
            FirmwareFileParser parser = new FirmwareFileParser();
            // FirmwareFileParser validates the firmware before any block is sent, and SendFirmware
            // then checks its result.
            parser.ValidateFile(filePathName);
            SendFirmware(parser.GetValidatedFirmware());
        }

        /// <summary>
        /// Downloads signed firmware bytes to the device.
        /// </summary>
        public override void DownloadFirmware(byte[] _firmwareData)
        {
            CheckFirmwareDownload();
            FirmwareFileParser parser = new FirmwareFileParser();
            parser.ValidateBytes(_firmwareData);
            SendFirmware(parser.GetValidatedFirmware());
        }

        private void CheckFirmwareDownload()
        {
            // As with serial number writes, support is checked before the device is checked as
            // opened.
            if (!FirmwareDownloadSupport)
                throw new STPropertyNotSupportedByDeviceException("Firmware download is not supported by " + DeviceName);
            CheckOpened("DownloadFirmware");
        }

        /// <summary>
        /// Sends a validated firmware's blocks to the device, if it is meant for this device.
        /// </summary>
        private void SendFirmware(ScriptouchFirmware firmware)
        {
            // A null result or a null block list is treated as failed validation.
            if (firmware == null || firmware.Firmware == null)
                throw new STException("Firmware could not be validated");

            bool meantForThisDevice = false;
            // A null Devices list is treated as empty, and so as not meant for this device. Every
            // entry is parsed even after a match, with ids read as hex ("1A" gives 26), so a
            // malformed id in any entry throws FormatException.
            foreach (ScriptouchFirmwareDevice device in firmware.Devices ?? new ScriptouchFirmwareDevice[0])
            {
                if (Convert.ToInt32(device.VendorId, 16) == VendorID && Convert.ToInt32(device.ProductId, 16) == ProductID)
                    meantForThisDevice = true;
            }
            if (!meantForThisDevice)
                throw new STException("Firmware is not meant for " + DeviceName);

            // Each block is sent as one report: id, 16-bit block number, 16-bit data length, then
            // the data, all big-endian. Only the low 16 bits of a number or length above 65535 are
            // kept.
            for (int block = 0; block < firmware.Firmware.Length; block++)
            {
                byte[] data = firmware.Firmware[block];
                byte[] report = new byte[5 + data.Length];
                report[0] = Sthid.FirmwareBlockReport;
                report[1] = (byte)(block >> 8);
                report[2] = (byte)block;
                report[3] = (byte)(data.Length >> 8);
                report[4] = (byte)data.Length;
                Array.Copy(data, 0, report, 5, data.Length);
                Sthid.Instance.SetFeatureReport(report, DeviceWriteHandle);

                FirmwareDownloadStatusEventHandler handler = FirmwareDownloadStatusEvent;
                if (handler != null)
                {
                    FirmwareDownloadStatusEventArgs e = new FirmwareDownloadStatusEventArgs();
                    // Progress is computed after each block with integer division. For 3 blocks it
                    // gives 33, 66, 100, so the last block always reports 100. It is skipped when
                    // no handler is registered.
                    e.PercentComplete = (block + 1) * 100 / firmware.Firmware.Length;
                    handler(this, e);
                }
            }
        }

        private void CheckOpened(string operation)
        {
            // The operation name goes into the message, so the caller can see which call needed an
            // opened device.
            if (!IsOpened)
                throw new STDeviceNotOpenedException("Device not opened in " + operation);
        }
    }
}
