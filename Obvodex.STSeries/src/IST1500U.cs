/*
 * Declares the COM-visible contract for the IST1500U device. It covers identity and version
 * properties, open and close, reading and calibration control, coordinate polling, event
 * registration and per-region button properties. As an IUnknown-only interface, COM clients bind
 * to it early through the vtable, with no IDispatch late binding.
 */
namespace Obvodex.STSeries {
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Vtable slots follow declaration order, so adding, removing or reordering members breaks COM
    /// clients already compiled against it; new members belong at the end.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IST1500U {
        STSeriesDeviceDisplay CurrentDisplay { get; }
        bool IsOpened { get; }
        string DeviceName { get; }
        int DeviceVersionNumber { get; }
        string KernelVersion { get; }
        string FirmwareVersion { get; }
        int ProductID { get; }
        int VendorID { get; }
        /// <summary>
        /// Unlike ISTSeriesDevice, this contract exposes the run mode as a settable property as
        /// well as through the StartReading overload.
        /// </summary>
        STSeriesDevice.RunMode CurrentRunMode { get; set; }
        int IsRegisteredForButtonSelectedEvent { get; }
        int IsRegisteredForContainerSelectedEvent { get; }
        int IsRegisteredForDeviceUnpluggedEvent { get; }

        int NativeInputWidth { get; }
        int NativeInputHeight { get; }
        int DisplayWidthInPixels { get; }
        int DisplayHeightInPixels { get; }

        int GetOkButtonRegionNumber { get; }
        int GetCancelButtonRegionNumber { get; }

        void Open();
        void Close();
        void StartReading();
        /// <summary>
        /// COM has no overloading, so type library export gives this second StartReading a suffixed
        /// name for COM callers.
        /// </summary>
        void StartReading(STSeriesDevice.RunMode selectedRunMode);
        void StopReading();
        void DiscardRegionChanges();
        void DownloadFirmware(string filePathName);

        int GetCalibrationState();
        /// <summary>
        /// Both parameters are ref, so they marshal in both directions across COM, and callers must
        /// pass variables rather than values.
        /// </summary>
        void GetCoordinatePacket(ref int regionNumber, ref ISTSignaturePoint sigPoint);
        void StartCalibration();
        void StopCalibration();

        /// <summary>
        /// The handler delegate types are nested in STNullDevice, so this contract depends on that
        /// class.
        /// </summary>
        void RegisterForButtonSelectedEvent(object sender, STNullDevice.ButtonSelectedEventHandler target);
        void UnregisterForButtonSelectedEvent(object sender, STNullDevice.ButtonSelectedEventHandler target);
        void RegisterForContainerSelectedEvent(object sender, STNullDevice.ContainerSelectedEventHandler target);
        void UnregisterForContainerSelectedEvent(object sender, STNullDevice.ContainerSelectedEventHandler target);
        void RegisterForDeviceUnpluggedEvent(object sender, EventHandler target);
        void UnregisterForDeviceUnpluggedEvent(object sender, EventHandler target);
        void RegisterForFirmwareDownloadStatusEvent(object sender, STNullDevice.FirmwareDownloadStatusEventHandler target);
        void UnregisterForFirmwareDownloadStatusEvent(object sender, STNullDevice.FirmwareDownloadStatusEventHandler target);

        void SetBoolButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty, bool state);
        void SetTextButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty, string text);
        bool GetBoolButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty);
        string GetTextButtonProperty(int regionNumber, STSeriesDevice.ButtonProperty buttonProperty);
    }
}
