using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
namespace Obvodex.STSeries
{
    /// <summary>
    /// Defines a ISTSeriesRegion exposed to COM language such as Visual Basic. 
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISTSeriesRegion
    {
        /// <summary>
        /// Sets the device.
        /// </summary>
        /// <param name="device">The device.</param>
        void SetDevice(STSeriesDevice device);

        #region RegionNumber and RegionType

        /// <summary>
        /// Gets or sets the region number for this STSeriesRegion.
        /// </summary>
        /// <value>The region number.</value>
        int RegionNumber { get; set; }

        /// <summary>
        /// Gets the type of region.
        /// </summary>
        /// <value>The type of the region.</value>
        STSeriesDeviceDisplay.RegionType RegionType { get;}

        #endregion
        #region Top, Bottom , Left, Right

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>The top.</value>
        int Top { get; set; }

        /// <summary>
        /// Gets or sets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        int Bottom { get; set; }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>The left.</value>
        int Left { get; set; }

        /// <summary>
        /// Gets or sets the right.
        /// </summary>
        /// <value>The right.</value>
        int Right { get; set; }
        #endregion

        #region AcceptTouch
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="STSeriesRegion"/> respond to active area touch events.
        /// </summary>
        /// <value>
        ///   <c>true</c> if you want get calls if the active area is touched; otherwise, <c>false</c>.
        /// </value>
        bool AcceptTouch { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="STSeriesRegion"/> sends events when device is touched or switch is pressed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is set; otherwise, <c>false</c>.
        /// </value>
        bool Visible { get; set; }

        /// <summary>
        /// Gets a value indicating whether this button is in use.
        /// </summary>
        /// <value><c>true</c> if in use; otherwise, <c>false</c>.</value>
        bool InUse { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this region has a frame around it.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this region has frame; otherwise, <c>false</c>.
        /// </value>
        bool HasFrame { get; set; }

        /// <summary>
        /// Writes the region to the device.
        /// </summary>
        void WriteRegion();
    }
}
