/*
 * Identifies the SM6000 by name, vendor and product IDs, reports no backlight or firmware download
 * support, and zeroes its region count whenever display information is read.
 */
namespace Obvodex.STSeries
{
    internal class SM6000 : STSeriesDevice
    {
        public SM6000() : base()
        {
            DeviceName = "SM6000";
            VendorID = 0x18FB;
            ProductID = 0x183;
            BacklightSupport = false;
            FirmwareDownloadSupport = false;
        }

        public override STSeriesDeviceDisplay GetCurrentDisplayInformation()
        {
            STSeriesDeviceDisplay displayInformation = base.GetCurrentDisplayInformation();
            // Number of regions is not supported on this device
            NumberOfRegions = 0;
            return displayInformation;
        }
    }
}
