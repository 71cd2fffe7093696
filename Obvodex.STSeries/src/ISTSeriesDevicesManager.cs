using System.Runtime.InteropServices;
using System.ComponentModel;
namespace Obvodex.STSeries
{
    /// <summary>
    /// Dual interface, so COM clients can bind through either the vtable or IDispatch. The fixed
    /// GUID is the COM identity that registered clients bind to, so changing it or reordering
    /// members breaks them.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("79EAABF3-5CDB-42FD-B4BC-ABAB16D7D118")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISTSeriesDevicesManager
    {
        /// <summary>
        /// Gets the number of STSeries devices.
        /// </summary>
        /// <returns></returns>
        int GetNumberOfSTSeriesDevices();

        /// <summary>
        /// Gets the STSeriesDevice.
        /// </summary>
        /// <param name="deviceNumber">The device number.</param>
        /// <returns></returns>
        ISTSeriesDevice GetSTSeriesDevice(int deviceNumber);

        /// <summary>
        /// Gets the ST series device containing the device's port.
        /// </summary>
        /// <param name="deviceNumber">The device number.</param>
        /// <returns></returns>
        STSeriesDeviceContainerDevice GetWrappedSTSeriesDevice(int deviceNumber);
    }
}
