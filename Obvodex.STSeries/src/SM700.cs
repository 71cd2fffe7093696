/*
 * Describes the SM700 by name and vendor and product IDs, with neither backlight nor firmware
 * download, and forces its region count to zero when display information is fetched.
 */
namespace Obvodex.STSeries
{
    internal class SM700 : STSeriesDevice
    {
        public SM700()
            : base()
        {
            DeviceName = "SM700";
            VendorID = 0x18FB;
            ProductID = 0x182;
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
