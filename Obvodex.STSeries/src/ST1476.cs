namespace Obvodex.STSeries
{
    /// <summary>
    /// This class is a STSeries device with the specified defaults
    /// </summary>
    public class ST1476:ST14XX,ISTSeriesDevice
    {
        /// <summary>
        /// Create a device with the correct information required for identifying a STSeries device
        /// </summary>
        public ST1476():base() {
            // The vendor and product ids identify this model on the bus.
            DeviceName="ST1476-STN";
            VendorID=0x18FB;
            ProductID=0x1C9;
            BacklightSupport=false;
            FirmwareDownloadSupport=false;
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
