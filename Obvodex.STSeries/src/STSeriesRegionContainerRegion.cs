using System.Runtime.InteropServices;

namespace Obvodex.STSeries
{
    /// <summary>
    /// A container for one region of a device's display, handed out by GetRegion.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class STSeriesRegionContainerRegion
    {
        private STSeriesRegion region;

        /// <summary>
        /// Wraps the given region.
        /// </summary>
        /// <param name="region">The region to wrap.</param>
        public STSeriesRegionContainerRegion(STSeriesRegion region)
        {
            this.region = region;
        }

        /// <summary>
        /// The wrapped region with its data.
        /// </summary>
        public STSeriesRegion Region { get { return region; } }
    }
}
