namespace Obvodex.STSeries
{
    /// <summary>
    /// This class is a STSeries device with the specified defaults
    /// </summary>
    public class ST1525 : ST1500U
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1525()
            : base()
        {
            // The reported name keeps the U suffix, unlike the class name. The ST1500U defaults
            // are overwritten.
            DeviceName = "ST1525U";
            VendorID = 0x18FB;
            ProductID = 0x202;
            BacklightSupport = true;
            FirmwareDownloadSupport = true;
        }
    }
}
