/*
 * Holds one vendor and product pair from the firmware JSON's device list, kept as strings exactly
 * as they appear there. Nothing here parses or normalises them, so comparing them with the integer
 * device IDs needs a conversion first.
 */
using System;
using Newtonsoft.Json;

namespace Obvodex.STSeries
{
    /// <summary>
    /// A container to hold the device information for a device, defined in content.json.
    /// Each compatible device has one of these.
    /// </summary>
    internal class ScriptouchFirmwareDevice
    {
        /// <summary>
        /// The vendor id of the device.
        /// </summary>
        private String vendorId;

        /// <summary>
        /// The product id of the device.
        /// </summary>
        private String productId;

        /// <summary>
        /// Gets the vendor id of the device
        /// </summary>
        public string VendorId {
            get { return vendorId; }
            set { vendorId = value; }
        }

        /// <summary>
        /// Gets the product id of the device
        /// </summary>
        public string ProductId {
            get { return productId; }
            set { productId = value; }
        }
    }
}
