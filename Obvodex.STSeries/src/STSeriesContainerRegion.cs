namespace Obvodex.STSeries
{
    /// <summary>
    /// A container region: an area of the display that takes touches and, when ink is enabled,
    /// shows the ink. Its child block is one byte of flags, bit 0 ink enabled.
    /// </summary>
    public class STSeriesContainerRegion : STSeriesRegion
    {
        private bool inkEnabled;

        /// <summary>
        /// Creates a blank container that must be filled through its properties.
        /// </summary>
        public STSeriesContainerRegion()
        {
            RegionType = STSeriesDeviceDisplay.RegionType.Container;
        }

        /// <summary>
        /// Creates a container for a device.
        /// </summary>
        public STSeriesContainerRegion(STSeriesDevice device)
            : base(device)
        {
            RegionType = STSeriesDeviceDisplay.RegionType.Container;
        }

        /// <summary>
        /// Creates a container from its bytes at index in a report the pad sent.
        /// </summary>
        public STSeriesContainerRegion(byte[] report, int index)
            : base(report, index)
        {
            InkEnabled = (report[index + BaseReportLength] & 0x01) != 0;
            RegionType = STSeriesDeviceDisplay.RegionType.Container;
        }

        /// <summary>
        /// True if the device shows ink where the container is touched.
        /// </summary>
        public bool InkEnabled { get { return inkEnabled; } set { inkEnabled = value; } }

        protected override int ChildReportLength { get { return 1; } }

        protected override void WriteChildRegion(byte[] report, int startAt)
        {
            report[startAt] = (byte)(inkEnabled ? 0x01 : 0x00);
        }
    }
}
