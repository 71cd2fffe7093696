/*
 * Identifies the ST1501-PYJ by product ID 0x1C2; it renders through ST15XX, downloads firmware,
 * lacks backlight.
 */
namespace Obvodex.STSeries
{
    public class ST1501PYJ : ST15XX
    {
        public ST1501PYJ()
            : base()
        {
            DeviceName = "ST1501-PYJ";
            VendorID = 0x18FB;
            ProductID = 0x1C2;
            BacklightSupport = false;
            FirmwareDownloadSupport = true;
        }
    }
}
