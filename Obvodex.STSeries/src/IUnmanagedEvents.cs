using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Obvodex.STSeries
{
    /// <summary>
    /// Defines events exposed to COM language such as Visual Basic. 
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(true)]
    public interface IUnmanagedEvents
    {
        /// <summary>
        /// Called when a <see cref="STSeriesDeviceDisplay"/> container is selected.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The <see cref="STNullDevice.RegionSelectedEventArgs"/> instance containing the event data.</param>
        [DispId(1)]
        void ContainerEvent(object sender, STNullDevice.RegionSelectedEventArgs e);

        /// <summary>
        /// Called when a <see cref="STSeriesRegion"/> with the the <c>PenSwitch</c> <see cref="STSeriesDeviceDisplay.RegionType"/> is selected.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The <see cref="STNullDevice.RegionSelectedEventArgs"/> instance containing the event data.</param>
        [DispId(2)]
        void ButtonEvent(object sender, STNullDevice.RegionSelectedEventArgs e);

        /// <summary>
        /// Called when the firmware on the actively opened device is being downloaded to the device.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The <see cref="STNullDevice.FirmwareDownloadStatusEventArgs"/> instance containing the event data.</param>
        [DispId(3)]
        void FirmwareDownloadStatusEvent(object sender, STNullDevice.FirmwareDownloadStatusEventArgs e);

        /// <summary>
        /// Called when the actively opened device is unplugged from the computer.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        [DispId(4)]
        void DeviceUnpluggedEvent(object sender, EventArgs e);

        /// <summary>
        /// Called when a device such an SETC21 that support a card reader detects a swipe of a mag-stripe card.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The <see cref="STCardReader.CardSwipedEventArgs"/> instance containing the event data.</param>
        [DispId(5)]
        void CardSwipedEvent(object sender, STCardReader.CardSwipedEventArgs e);
    }
}
