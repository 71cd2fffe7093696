/*
 * Identifies the ST1501-BPYJ, an ST15XX device rendering images, with backlight and firmware
 * download both enabled.
 */
namespace Obvodex.STSeries
{
    public class ST1501BPYJ : ST15XX
    {
        public ST1501BPYJ()
            : base()
        {
            DeviceName = "ST1501-BPYJ";
            VendorID = 0x18FB;
            ProductID = 0x1C3;
            BacklightSupport = true;
            FirmwareDownloadSupport = true;
        }
    }
}
