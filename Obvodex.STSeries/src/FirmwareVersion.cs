using System;
using Newtonsoft.Json;

namespace Obvodex.STSeries {
    /// <summary>
    /// Container for version information.
    /// </summary>
    internal class FirmwareVersion
    {
        /// <summary>
        /// The Major Version
        /// </summary>
        public int versionMajor;

        /// <summary>
        /// The Minor Version
        /// </summary>
        public int versionMinor;

        /// <summary>
        /// The Release Version
        /// </summary>
        public int versionRelease;
    }
}
