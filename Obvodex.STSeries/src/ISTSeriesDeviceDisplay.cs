/*
 * Dual COM contract giving a display's region array and a clear call.
 */
namespace Obvodex.STSeries {
    using System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISTSeriesDeviceDisplay {
        void ClearDisplay();
        STSeriesRegion[] Regions { get; }
    }
}
