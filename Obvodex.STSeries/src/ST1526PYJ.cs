namespace Obvodex.STSeries
{
    /// <summary>
    /// ST1526-PYJ model. It inherits pen-mode start from ST1500U and adds a backlight.
    /// </summary>
    public class ST1526PYJ : ST1500U
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1526PYJ()
            : base()
        {
            DeviceName = "ST1526-PYJ";
            VendorID = 0x18FB;
            ProductID = 0x1C7;
            BacklightSupport = true;
            FirmwareDownloadSupport = true;
        }
    }
}
