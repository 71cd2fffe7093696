namespace Obvodex.STSeries
{
    /// <summary>
    /// ST1501-STN model. It renders images and takes firmware updates, but has no backlight.
    /// </summary>
    public class ST1501 : ST15XX
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1501()
            : base()
        {
            DeviceName = "ST1501-STN";
            VendorID = 0x18FB;
            ProductID = 0x1C0;
            BacklightSupport = false;
            FirmwareDownloadSupport = true;
        }
    }
}
