namespace Obvodex.STSeries
{
    /// <summary>
    /// This class is a STSeries device with the specified defaults
    /// </summary>
    public class ST1400 : ST14XX, ISTSeriesDevice
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1400()
            : base()
        {
            // The vendor and product ids identify this model. Like the rest of its group, it has
            // no backlight and no firmware updates.
            DeviceName = "ST1400";
            VendorID = 0x18FB;
            ProductID = 0x204;
            BacklightSupport = false;
            FirmwareDownloadSupport = false;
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
