namespace Obvodex.STSeries
{
    /// <summary>
    /// ST1551-STN model. It renders images and has a backlight and firmware updates.
    /// </summary>
    public class ST1551 : ST15XX
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1551()
            : base()
        {
            DeviceName = "ST1551-STN";
            VendorID = 0x18FB;
            ProductID = 0x1C6;
            BacklightSupport = true;
            FirmwareDownloadSupport = true;
        }
    }
}
