/*
 * Describes a display region that draws a line inside a numbered container, adding a container
 * number and a line width to the base region fields. Its constructors fill these from arguments,
 * from a byte report, or from another instance. A container number must be assigned before the
 * region counts as ready. When written out, it adds four bytes after the base region data and sets
 * byte 2 of the report to 0x02.
 */
using System.Linq;
using System.Text;

namespace Obvodex.STSeries
{
    public class STSeriesLineRegion : STSeriesRegion
    {
        private int containerNumber;
        private int lineWidth;

        /// <summary>
        /// ACCESSOR: LineWidth
        /// DESCRIPTION: Access to region's line width
        /// </summary> 
        public int LineWidth {
            get { return lineWidth; }
            set { lineWidth = value; }
        }

        /// <summary>
        /// Becomes true once the ContainerNumber setter has run. The no-arg and device-only
        /// constructors leave it false, so AllChildFieldsReady lists the container number as
        /// missing until it is assigned.
        /// </summary>
        private bool containerNumberSet = false;

        /// <summary>
        /// CONSTRUCTOR: No-Arg
        /// DESCRIPTION: Create a blank object that must be filled through direct
        /// parameter access.
        /// </summary>
        public STSeriesLineRegion() {
            Init();
            RegionType = STSeriesDeviceDisplay.RegionType.Line;
        }

        /// <summary>
        /// CONSTRUCTOR: Non-Device
        /// </summary>
        public STSeriesLineRegion(int regionNumber, int containerNumber,
            int left, int top, int right, int bottom,
            int foreground, int background, int regionFlags,
            int lineWidth)
            : base(regionNumber, left, top, right, bottom,
            foreground, background, regionFlags)
        {
            // Assigning through the property also sets containerNumberSet.
            ContainerNumber = containerNumber;
            LineWidth = lineWidth;
            RegionType = STSeriesDeviceDisplay.RegionType.Line;
        }

        /// <summary>
        /// CONSTRUCTOR: With Device
        /// </summary>
        public STSeriesLineRegion(STSeriesDevice device, int regionNumber,
            int containerNumber, int left, int top, int right, int bottom,
            int foreground, int background, int regionFlags,
            int lineWidth)
            : base(device, regionNumber, left, top, right, bottom,
            foreground, background, regionFlags)
        {
            ContainerNumber = containerNumber;
            LineWidth = lineWidth;
            RegionType = STSeriesDeviceDisplay.RegionType.Line;
        }

        /// <summary>
        /// CONSTRUCTOR: Using Region Create Response
        /// </summary>
        public STSeriesLineRegion(byte[] report, int index)
            : base(report, index)
        {
            // The child fields start right after the base region's bytes, at index plus
            // BaseReportLength. Each is read from a single byte, so both values fall between 0 and
            // 255.
            ContainerNumber = report[index + BaseReportLength];
            LineWidth = report[index + BaseReportLength + 1];
            RegionType = STSeriesDeviceDisplay.RegionType.Line;
        }

        /// <summary>
        /// CONSTRUCTOR: Using Device
        /// </summary>
        public STSeriesLineRegion(STSeriesDevice device)
            : base(device)
        {
            Init();
            RegionType = STSeriesDeviceDisplay.RegionType.Line;
        }

        /// <summary>
        /// Only the line width gets a default; the container number stays unset and must be
        /// supplied.
        /// </summary>
        private void Init()
        {
            LineWidth = 1; // default
        }

        public STSeriesLineRegion(STSeriesLineRegion original)
            : base(original)
        {
            // Copies the field and the flag directly rather than through the setter, so a
            // container number left unset in the original stays unset in the copy.
            containerNumber = original.containerNumber;
            containerNumberSet = original.containerNumberSet;
            LineWidth = original.LineWidth;
            RegionType = STSeriesDeviceDisplay.RegionType.Line;
        }

        /// <summary>
        /// ACCESSOR: ChildReportLength
        /// </summary>
        protected override int ChildReportLength { get { return 4; } }

        /// <summary>
        /// ACCESSOR: ContainerNumber
        /// </summary>
        public int ContainerNumber
        {
            get
            {
                return containerNumber;
            }
            set
            {
                containerNumber = value;
                containerNumberSet = true;
            }
        }

        /// <summary>
        /// DESCRIPTION: Returns error string with REQUIRED, NON-Default values that haven't
        /// been filled in yet
        /// </summary>
        protected override StringBuilder AllChildFieldsReady()
        {
            StringBuilder sb = new StringBuilder();
            // An empty builder means every required child field is filled; otherwise each missing
            // name is followed by " / ".
            if (!containerNumberSet)
            {
                sb.Append("container number / ");
            }
            return sb;
        }

        /// <summary>
        /// Writes four bytes starting at startAt, matching ChildReportLength: container number,
        /// line width, then two zero bytes. The byte casts keep only the low eight bits, so a width
        /// of 300 is written as 44.
        /// </summary>
        protected override void WriteChildRegion(byte[] report, int startAt)
        {
            // Written at a fixed offset, whatever startAt is.
            report[2] = 0x02;
            report[startAt] = (byte)containerNumber;
            report[startAt + 1] = (byte)LineWidth;
            report[startAt + 2] = 0x00;
            report[startAt + 3] = 0x00;
        }
    }
}
