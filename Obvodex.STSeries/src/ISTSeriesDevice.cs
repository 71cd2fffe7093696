/*
 * Declares the dual COM contract for the series device. Compared with IST1500U, it drops the
 * run-mode property, the input and display sizes, DiscardRegionChanges and StopCalibration. It
 * adds a card reader, serial number access, firmware download from a byte array, listener add and
 * remove calls, region geometry and image rendering.
 */
namespace Obvodex.STSeries {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dual means clients may call through the vtable or late-bound through IDispatch, so both slot
    /// order and member names are part of the contract.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISTSeriesDevice {
        STSeriesDeviceDisplay CurrentDisplay { get; }
        STCardReader CardReader { get; }
        bool IsOpened { get; }
        string DeviceName { get; }
        int DeviceVersionNumber { get; }
        string KernelVersion { get; }
        string FirmwareVersion { get; }
        int ProductID { get; }
        int VendorID { get;}
        int IsRegisteredForButtonSelectedEvent { get; }
        int IsRegisteredForContainerSelectedEvent { get; }
        int IsRegisteredForDeviceUnpluggedEvent { get; }
        int IsRegisteredForContainerSelectedListener { get; }

        int GetOkButtonRegionNumber { get; }
        int GetCancelButtonRegionNumber { get; }

        void Open();
        void Close();
        void StartReading();
        void StartReading(STSeriesDevice.RunMode selectedRunMode);
        void StopReading();
        void DownloadFirmware(string filePathName);
        /// <summary>
        /// This second overload takes the firmware image in memory instead of a file path, and COM
        /// export gives it a suffixed name.
        /// </summary>
        void DownloadFirmware(byte[] _firmwareData);
        /// <summary>
        /// Both serial-number methods return raw bytes rather than a string, so callers decode the
        /// result themselves.
        /// </summary>
        byte[] SetDeviceSerialNumber(string serialNumber);
        byte[] GetDeviceSerialNumber();
        int GetCalibrationState();
        void GetCoordinatePacket(ref int regionNumber, ref ISTSignaturePoint sigPoint);
        /// <summary>
        /// These parameterless add and remove methods sit beside the Register and Unregister pairs,
        /// which take an explicit sender and delegate.
        /// </summary>
        void AddButtonSelectedEventListener();
        void AddContainerSelectedEventListener();
        void RemoveButtonSelectedEventListener();
        void RemoveContainerSelectedEventListener();
        void StartCalibration();

        void RegisterForButtonSelectedEvent(object sender, STNullDevice.ButtonSelectedEventHandler target);
        void UnregisterForButtonSelectedEvent(object sender, STNullDevice.ButtonSelectedEventHandler target);
        void RegisterForContainerSelectedEvent(object sender, STNullDevice.ContainerSelectedEventHandler target);
        /// <summary>
        /// Register and Unregister calls are interleaved here, unlike in IST1500U, and under vtable
        /// binding this order is fixed.
        /// </summary>
        void RegisterForFirmwareDownloadStatusEvent(object sender, STNullDevice.FirmwareDownloadStatusEventHandler target);
        void UnregisterForContainerSelectedEvent(object sender, STNullDevice.ContainerSelectedEventHandler target);
        void UnregisterForFirmwareDownloadStatusEvent(object sender, STNullDevice.FirmwareDownloadStatusEventHandler target);
        void RegisterForDeviceUnpluggedEvent(object sender, EventHandler target);
        void UnregisterForDeviceUnpluggedEvent(object sender, EventHandler target);
        void SetBoolButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty, bool state);
        void SetTextButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty, string text);
        /// <summary>
        /// Edges are passed as left, right, top, bottom rather than as a position plus size, so
        /// callers must keep this argument order.
        /// </summary>
        void SetRegionDimensions(int regionNumber, int left, int right, int top, int bottom);
        STSeriesRegionContainerRegion GetRegion(int regionNumber);
        bool GetBoolButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty);
        string GetTextButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty);
        /// <summary>
        /// Positions are ushort, which limits x and y to 0 through 65535 and rules out negative
        /// offsets.
        /// </summary>
        void RenderImageAsBW(string imageFileName, ushort xPosition, ushort yPosition);
        void RenderImageAsGray(string imageFileName, ushort xPosition, ushort yPosition);
    }
}
