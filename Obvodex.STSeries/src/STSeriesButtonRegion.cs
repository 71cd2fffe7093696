using System;
using System.Text;

namespace Obvodex.STSeries
{
    /// <summary>
    /// A button region. Its child block is the container number, one byte of flags (bit 0
    /// enabled, bit 1 highlight on select, bit 2 clear container on select, bit 3 confirm on
    /// select) and the caption, 14 ASCII bytes padded with zeros.
    /// </summary>
    public class STSeriesButtonRegion : STSeriesRegion
    {
        private const int CaptionLength = 14;

        private int containerNumber;
        private bool containerNumberSet = false;
        private bool enabled;
        private bool highlightOnSelect;
        private bool clearContainerOnSelect;
        private bool confirmOnSelect;
        private string caption = string.Empty;

        /// <summary>
        /// Creates a blank button that must be filled through its properties.
        /// </summary>
        public STSeriesButtonRegion()
        {
            RegionType = STSeriesDeviceDisplay.RegionType.Button;
        }

        /// <summary>
        /// Creates a button for a device.
        /// </summary>
        public STSeriesButtonRegion(STSeriesDevice device)
            : base(device)
        {
            RegionType = STSeriesDeviceDisplay.RegionType.Button;
        }

        /// <summary>
        /// Creates a button from its bytes at index in a report the pad sent.
        /// </summary>
        public STSeriesButtonRegion(byte[] report, int index)
            : base(report, index)
        {
            int child = index + BaseReportLength;
            ContainerNumber = report[child];
            Enabled = (report[child + 1] & 0x01) != 0;
            HighlightOnSelect = (report[child + 1] & 0x02) != 0;
            ClearContainerOnSelect = (report[child + 1] & 0x04) != 0;
            ConfirmOnSelect = (report[child + 1] & 0x08) != 0;
            Caption = Encoding.ASCII.GetString(report, child + 2, CaptionLength).TrimEnd('\0');
            RegionType = STSeriesDeviceDisplay.RegionType.Button;
        }

        /// <summary>
        /// The container the button belongs to.
        /// </summary>
        public int ContainerNumber
        {
            get { return containerNumber; }
            set { containerNumber = value; containerNumberSet = true; }
        }

        public bool Enabled { get { return enabled; } set { enabled = value; } }
        public bool HighlightOnSelect { get { return highlightOnSelect; } set { highlightOnSelect = value; } }
        public bool ClearContainerOnSelect { get { return clearContainerOnSelect; } set { clearContainerOnSelect = value; } }
        public bool ConfirmOnSelect { get { return confirmOnSelect; } set { confirmOnSelect = value; } }

        /// <summary>
        /// The caption; only its first 14 characters reach the device.
        /// </summary>
        public string Caption { get { return caption; } set { caption = value ?? string.Empty; } }

        protected override int ChildReportLength { get { return 2 + CaptionLength; } }

        protected override StringBuilder AllChildFieldsReady()
        {
            StringBuilder sb = new StringBuilder();
            if (!containerNumberSet)
            {
                sb.Append("container number / ");
            }
            return sb;
        }

        protected override void WriteChildRegion(byte[] report, int startAt)
        {
            report[startAt] = (byte)containerNumber;
            report[startAt + 1] = (byte)((enabled ? 0x01 : 0) | (highlightOnSelect ? 0x02 : 0)
                | (clearContainerOnSelect ? 0x04 : 0) | (confirmOnSelect ? 0x08 : 0));
            byte[] text = Encoding.ASCII.GetBytes(caption);
            Array.Copy(text, 0, report, startAt + 2, Math.Min(text.Length, CaptionLength));
        }
    }
}
