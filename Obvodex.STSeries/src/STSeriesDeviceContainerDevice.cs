using System.Runtime.InteropServices;

namespace Obvodex.STSeries
{
    /// <summary>
    /// A container for one attached device, handed out by STSeriesDevicesManager.GetWrappedSTSeriesDevice.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class STSeriesDeviceContainerDevice
    {
        private STSeriesDevice device;

        /// <summary>
        /// Wraps the given device.
        /// </summary>
        /// <param name="device">The device to wrap.</param>
        public STSeriesDeviceContainerDevice(STSeriesDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The wrapped device.
        /// </summary>
        public STSeriesDevice Device { get { return device; } }
    }
}
