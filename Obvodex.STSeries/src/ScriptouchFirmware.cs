/*
 * Holds what FirmwareFileParser deserializes from the verified JSON body: a version, the devices
 * the image is meant for, and the firmware itself as an array of byte arrays. Newtonsoft.Json
 * fills it through the public setters, so any property missing from the JSON stays null, and each
 * byte array is read from a base-64 JSON string.
 */
using System;
using Newtonsoft.Json;

namespace Obvodex.STSeries
{
    /// <summary>
    /// The Scriptouch Firmware Container with the extracted information from a .sfu file.
    /// </summary>
    internal class ScriptouchFirmware
    {
        /// <summary>
        /// Firmware Version.
        /// </summary>
        private FirmwareVersion version = null;

        /// <summary>
        /// versions for which this firmware is intended.
        /// </summary>
        private ScriptouchFirmwareDevice[] devices;

        /// <summary>
        /// This is the firmware.
        /// </summary>
        private byte[][] firmware;

        /// <summary>
        /// returns the version
        /// </summary>
        public FirmwareVersion Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// returns the intended devices
        /// </summary>
        public ScriptouchFirmwareDevice[] Devices {
            get { return devices; }
            set { devices = value; }
        }

        /// <summary>
        /// returns the actual data.
        /// </summary>
        public byte[][] Firmware {
            get { return firmware; }
            set { firmware = value; }
        }
    }
}
