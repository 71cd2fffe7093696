namespace Obvodex.STSeries
{
    /// <summary>
    /// ST1401-STN model. It renders images but has neither a backlight nor firmware updates.
    /// </summary>
    public class ST1401 : ST15XX
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1401()
            : base()
        {
            DeviceName = "ST1401-STN";
            VendorID = 0x18FB;
            ProductID = 0x1C5;
            BacklightSupport = false;
            FirmwareDownloadSupport = false;
        }
    }
}
