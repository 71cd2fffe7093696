namespace Obvodex.STSeries
{
    /// <summary>
    /// This is a class that is used to group common devices 
    /// that do not support image rendering
    /// </summary>
    public class ST14XX : STSeriesDevice
    {
        /// <summary>
        /// Both input axes report the full 16-bit range, 0 to 65535, for every model in this group.
        /// </summary>
        public override int NativeInputWidth    // override base getter
        {
            get { return 65535; }
        }

        public override int NativeInputHeight    // override base getter
        {
            get { return 65535; }
        }
    }
}
