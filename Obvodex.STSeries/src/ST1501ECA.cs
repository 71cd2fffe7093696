namespace Obvodex.STSeries
{
    /// <summary>
    /// ST1501-ECA model. It has no backlight but takes firmware updates.
    /// </summary>
    public class ST1501ECA : ST15XX
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1501ECA()
            : base()
        {
            DeviceName = "ST1501-ECA";
            VendorID = 0x18FB;
            ProductID = 0x1C8;
            BacklightSupport = false;
            FirmwareDownloadSupport = true;
        }
    }
}
