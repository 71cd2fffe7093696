using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace Obvodex.STSeries
{
    /// <summary>
    /// A region of a device's display. A region's bytes, in the region write report (0x72) and in
    /// the region table the pad sends back, are 24 base bytes followed by the child's block:
    /// number, type, flags, 0, left, right, top, bottom (16 bits each, high byte first),
    /// foreground A R G B, background A R G B, 4 unused bytes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class STSeriesRegion : ISTSeriesRegion
    {
        /// <summary>
        /// Length of the base bytes of a region; the child's block starts after them.
        /// </summary>
        internal const int BaseReportLength = 24;

        /// <summary>
        /// Length of the region write report.
        /// </summary>
        internal const int RegionReportLength = 41;

        /// <summary>
        /// Bits of the flags byte, also the bits of the regionFlags constructor argument.
        /// </summary>
        private const int VisibleFlag = 0x01;
        private const int AcceptTouchFlag = 0x02;
        private const int HasFrameFlag = 0x04;
        private const int IsDecodeFlag = 0x08;

        private STSeriesDevice device;
        private int regionNumber;
        private STSeriesDeviceDisplay.RegionType regionType = STSeriesDeviceDisplay.RegionType.None;
        private int left;
        private int right;
        private int top;
        private int bottom;
        private bool acceptTouch;
        private bool visible;
        private bool hasFrame;
        private bool isDecode;
        private byte foregroundAlpha;
        private byte foregroundRed;
        private byte foregroundGreen;
        private byte foregroundBlue;
        private byte backgroundAlpha;
        private byte backgroundRed;
        private byte backgroundGreen;
        private byte backgroundBlue;

        /// <summary>
        /// Creates a blank region that must be filled through its properties.
        /// </summary>
        public STSeriesRegion()
        {
        }

        /// <summary>
        /// Creates a region for a device.
        /// </summary>
        public STSeriesRegion(STSeriesDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Creates a region from its values. Colours are ARGB values, flags the bits of the flags byte.
        /// </summary>
        public STSeriesRegion(int regionNumber, int left, int top, int right, int bottom,
            int foreground, int background, int regionFlags)
        {
            RegionNumber = regionNumber;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            SetColours(foreground, background);
            SetFlags(regionFlags);
        }

        /// <summary>
        /// Creates a region of a device from its values.
        /// </summary>
        public STSeriesRegion(STSeriesDevice device, int regionNumber, int left, int top, int right, int bottom,
            int foreground, int background, int regionFlags)
            : this(regionNumber, left, top, right, bottom, foreground, background, regionFlags)
        {
            this.device = device;
        }

        /// <summary>
        /// Creates a region from its bytes at index in a report the pad sent.
        /// </summary>
        public STSeriesRegion(byte[] report, int index)
        {
            RegionNumber = report[index];
            RegionType = (STSeriesDeviceDisplay.RegionType)(sbyte)report[index + 1];
            SetFlags(report[index + 2]);
            Left = (report[index + 4] << 8) | report[index + 5];
            Right = (report[index + 6] << 8) | report[index + 7];
            Top = (report[index + 8] << 8) | report[index + 9];
            Bottom = (report[index + 10] << 8) | report[index + 11];
            ForegroundAlpha = report[index + 12];
            ForegroundRed = report[index + 13];
            ForegroundGreen = report[index + 14];
            ForegroundBlue = report[index + 15];
            BackgroundAlpha = report[index + 16];
            BackgroundRed = report[index + 17];
            BackgroundGreen = report[index + 18];
            BackgroundBlue = report[index + 19];
        }

        /// <summary>
        /// Creates a copy of a region.
        /// </summary>
        public STSeriesRegion(STSeriesRegion original)
        {
            device = original.device;
            regionNumber = original.regionNumber;
            regionType = original.regionType;
            left = original.left;
            right = original.right;
            top = original.top;
            bottom = original.bottom;
            acceptTouch = original.acceptTouch;
            visible = original.visible;
            hasFrame = original.hasFrame;
            isDecode = original.isDecode;
            foregroundAlpha = original.foregroundAlpha;
            foregroundRed = original.foregroundRed;
            foregroundGreen = original.foregroundGreen;
            foregroundBlue = original.foregroundBlue;
            backgroundAlpha = original.backgroundAlpha;
            backgroundRed = original.backgroundRed;
            backgroundGreen = original.backgroundGreen;
            backgroundBlue = original.backgroundBlue;
        }

        private void SetColours(int foreground, int background)
        {
            ForegroundAlpha = (byte)(foreground >> 24);
            ForegroundRed = (byte)(foreground >> 16);
            ForegroundGreen = (byte)(foreground >> 8);
            ForegroundBlue = (byte)foreground;
            BackgroundAlpha = (byte)(background >> 24);
            BackgroundRed = (byte)(background >> 16);
            BackgroundGreen = (byte)(background >> 8);
            BackgroundBlue = (byte)background;
        }

        private void SetFlags(int regionFlags)
        {
            Visible = (regionFlags & VisibleFlag) != 0;
            AcceptTouch = (regionFlags & AcceptTouchFlag) != 0;
            HasFrame = (regionFlags & HasFrameFlag) != 0;
            IsDecode = (regionFlags & IsDecodeFlag) != 0;
        }

        /// <summary>
        /// Sets the device.
        /// </summary>
        public void SetDevice(STSeriesDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The region number, 1 to 255.
        /// </summary>
        public int RegionNumber { get { return regionNumber; } set { regionNumber = value; } }

        /// <summary>
        /// The type of region.
        /// </summary>
        public STSeriesDeviceDisplay.RegionType RegionType { get { return regionType; } protected set { regionType = value; } }

        public int Top { get { return top; } set { top = value; } }
        public int Bottom { get { return bottom; } set { bottom = value; } }
        public int Left { get { return left; } set { left = value; } }
        public int Right { get { return right; } set { right = value; } }
        public bool AcceptTouch { get { return acceptTouch; } set { acceptTouch = value; } }
        public bool Visible { get { return visible; } set { visible = value; } }
        public bool HasFrame { get { return hasFrame; } set { hasFrame = value; } }

        /// <summary>
        /// A region is in use once it has a type.
        /// </summary>
        public bool InUse { get { return regionType != STSeriesDeviceDisplay.RegionType.None; } }

        /// <summary>
        /// True if the device decodes touches in this region and reports them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsDecode { get { return isDecode; } set { isDecode = value; } }

        public byte ForegroundAlpha { get { return foregroundAlpha; } set { foregroundAlpha = value; } }
        public byte ForegroundRed { get { return foregroundRed; } set { foregroundRed = value; } }
        public byte ForegroundGreen { get { return foregroundGreen; } set { foregroundGreen = value; } }
        public byte ForegroundBlue { get { return foregroundBlue; } set { foregroundBlue = value; } }
        public byte BackgroundAlpha { get { return backgroundAlpha; } set { backgroundAlpha = value; } }
        public byte BackgroundRed { get { return backgroundRed; } set { backgroundRed = value; } }
        public byte BackgroundGreen { get { return backgroundGreen; } set { backgroundGreen = value; } }
        public byte BackgroundBlue { get { return backgroundBlue; } set { backgroundBlue = value; } }

        /// <summary>
        /// Length of the child's block after the base bytes.
        /// </summary>
        protected virtual int ChildReportLength { get { return 0; } }

        /// <summary>
        /// Returns the names of the child's required fields that are not set yet.
        /// </summary>
        protected virtual StringBuilder AllChildFieldsReady()
        {
            return new StringBuilder();
        }

        /// <summary>
        /// Writes the child's block at startAt.
        /// </summary>
        protected virtual void WriteChildRegion(byte[] report, int startAt)
        {
        }

        /// <summary>
        /// Writes the region to the device.
        /// </summary>
        public void WriteRegion()
        {
            if ((device == null) || (!device.IsOpened))
                throw new STDeviceNotOpenedException("Device not opened in WriteRegion");

            StringBuilder missing = new StringBuilder();
            if (regionNumber < 1 || regionNumber > 255)
                missing.Append("region number / ");
            missing.Append(AllChildFieldsReady());
            if (missing.Length > 0)
                throw new RegionNotSetException("Region " + regionNumber + " is missing: " + missing);

            byte[] report = new byte[RegionReportLength];
            report[0] = 0x72;
            int index = 1;
            report[index] = (byte)regionNumber;
            report[index + 1] = (byte)regionType;
            report[index + 2] = (byte)((visible ? VisibleFlag : 0) | (acceptTouch ? AcceptTouchFlag : 0)
                | (hasFrame ? HasFrameFlag : 0) | (isDecode ? IsDecodeFlag : 0));
            report[index + 4] = (byte)(left >> 8);
            report[index + 5] = (byte)left;
            report[index + 6] = (byte)(right >> 8);
            report[index + 7] = (byte)right;
            report[index + 8] = (byte)(top >> 8);
            report[index + 9] = (byte)top;
            report[index + 10] = (byte)(bottom >> 8);
            report[index + 11] = (byte)bottom;
            report[index + 12] = foregroundAlpha;
            report[index + 13] = foregroundRed;
            report[index + 14] = foregroundGreen;
            report[index + 15] = foregroundBlue;
            report[index + 16] = backgroundAlpha;
            report[index + 17] = backgroundRed;
            report[index + 18] = backgroundGreen;
            report[index + 19] = backgroundBlue;
            WriteChildRegion(report, index + BaseReportLength);

            Sthid.Instance.SetFeatureReport(report, device.DeviceWriteHandle);
        }
    }
}
