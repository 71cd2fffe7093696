/*
 * Identifies the ST1501-PUN, an ST15XX device with image rendering and firmware download but no
 * backlight.
 */
namespace Obvodex.STSeries
{
    public class ST1501PUN : ST15XX
    {
        public ST1501PUN()
            : base()
        {
            DeviceName = "ST1501-PUN";
            VendorID = 0x18FB;
            ProductID = 0x1C4;
            BacklightSupport = false;
            FirmwareDownloadSupport = true;
        }
    }
}
