namespace Obvodex.STSeries
{
    /// <summary>
    /// This class is a STSeries device with the specified defaults
    /// </summary>
    public class ST1550 : ST1500U
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1550()
            : base()
        {
            // These values overwrite the ST1500U defaults. Pen-mode start is inherited unchanged.
            DeviceName = "ST1550";
            VendorID = 0x18FB;
            ProductID = 0x201;
            BacklightSupport = true;
            FirmwareDownloadSupport = true;
        }
    }
}
