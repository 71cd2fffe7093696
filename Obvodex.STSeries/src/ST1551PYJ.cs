namespace Obvodex.STSeries
{
    /// <summary>
    /// ST1551-PYJ model. It renders images and has a backlight and firmware updates.
    /// </summary>
    public class ST1551PYJ : ST15XX
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1551PYJ()
            : base()
        {
            DeviceName = "ST1551-PYJ";
            VendorID = 0x18FB;
            ProductID = 0x1CA;
            BacklightSupport = true;
            FirmwareDownloadSupport = true;
        }
    }
}
