namespace Obvodex.STSeries
{
    /// <summary>
    /// This class is a STSeries device with the specified defaults
    /// </summary>
    public class ST1500U : ST15XX, ISTSeriesDevice, IST1500U
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1500U()
            : base()
        {
            // Subclasses call this constructor first and then overwrite every one of these values.
            DeviceName = "ST1500U";
            VendorID = 0x18FB;
            ProductID = 0x200;
            BacklightSupport = false;
            FirmwareDownloadSupport = true;
        }

        /// <summary>
        /// Start reading a device in previous configuration.
        /// </summary>
        public override void StartReading()
        {
            base.StartReading(RunMode.Pen);
        }
    }
}
