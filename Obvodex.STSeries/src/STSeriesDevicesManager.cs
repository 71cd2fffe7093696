using System;
using System.Runtime.InteropServices;

namespace Obvodex.STSeries
{
    /// <summary>
    /// Class used to manage the STSeriesDevices that are attached to the computer.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B67ACC42-1F1E-4FBB-B2AA-4EFCAAF6DFEE")]
    public class STSeriesDevicesManager : ISTSeriesDevicesManager
    {
        /// <summary>
        /// Cache of the devices returned by the last AttachedDevices read; starts empty so the
        /// first read finds no matches.
        /// </summary>
        private STSeriesDevice[] attachedDevices;

        /// <summary>
        /// The devices attached to the computer
        /// </summary>
        public STSeriesDevice[] AttachedDevices
        {
            get
            {
                // Each read enumerates the hardware again. A device already held open from the
                // previous read is handed back as the same object, so callers keep its open state;
                // any other device is the freshly enumerated instance.
                STSeriesDevice[] tempDevices = Sthid.Instance.GetAttachedSTSeriesDevices();
                STSeriesDevice[] returnDevices = new STSeriesDevice[tempDevices.Length];
                bool found = false;

                for (int i = 0; i < tempDevices.Length; ++i)
                {
                    // A match needs vendor, product and instance to be equal and the cached device
                    // to be open; a closed cached device is replaced by the new instance.
                    for (int j = 0; j < this.attachedDevices.Length; ++j)
                    {
                        if ((tempDevices[i].VendorID == this.attachedDevices[j].VendorID) &&
                            (tempDevices[i].ProductID == this.attachedDevices[j].ProductID) &&
                            (tempDevices[i].DeviceInstance == this.attachedDevices[j].DeviceInstance) &&
                            (this.attachedDevices[j].IsOpened))
                        {
                            returnDevices[i] = this.attachedDevices[j];
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        returnDevices[i] = tempDevices[i];
                    }

                    // Reset for the next enumerated device, since found is shared across the outer
                    // loop.
                    found = false;
                }

                // The cache is replaced on every read, so devices that are no longer attached drop
                // out of it.
                this.attachedDevices = returnDevices;

                return returnDevices;
            }
        }

        /// <summary>
        /// Constructor for the STSeriesDevicesManager class
        /// </summary>
        public STSeriesDevicesManager()
        {
            this.attachedDevices = new STSeriesDevice[0];
        }

        /// <summary>
        /// Gets the amount of SeTSeries devices attached to the computer
        /// </summary>
        /// <returns>the number of attached devices</returns>
        public int GetNumberOfSTSeriesDevices()
        {
            // Each access to AttachedDevices enumerates the hardware again, so this count can
            // differ from a later read.
            return this.AttachedDevices.Length;
        }

        /// <summary>
        /// Gets a STSeriesDevice by index. This method is useful for enumering the STSeriesDevices attached to the computer
        /// </summary>
        /// <param name="deviceNumber">the index of the device</param>
        /// <returns>the STSeriesDevice at the specified index</returns>
        public ISTSeriesDevice GetSTSeriesDevice(int deviceNumber)
        {
            // The bounds check, the message and the returned element each read AttachedDevices
            // separately, so a device plugged in or removed between them can change the count.
            if (deviceNumber < 0 || deviceNumber >= this.AttachedDevices.Length)
            {
                // Valid indices are zero-based, from 0 to count minus 1.
                throw new STValueOutOfRangeException("There are " + this.AttachedDevices.Length + " devices attached. Device " + deviceNumber + " was requested.");
            }

            return this.AttachedDevices[deviceNumber];
        }

        /// <summary>
        /// Gets a STSeriesDeviceContainerDevice by index. This method returns the device that is wrapped inside a STSeriesDeviceContainer.
        /// </summary>
        /// <param name="deviceNumber">the index of the device</param>
        /// <returns>a STSeriesDeviceContainer that has the specified index as its attached device</returns>
        public STSeriesDeviceContainerDevice GetWrappedSTSeriesDevice(int deviceNumber)
        {
            if (deviceNumber < 0 || deviceNumber >= this.AttachedDevices.Length)
            {
                throw new STValueOutOfRangeException("There are " + this.AttachedDevices.Length + " devices attached. Device " + deviceNumber + " was requested.");
            }

            // The container is new on every call, while the device inside it may be the same open
            // instance returned by earlier calls.
            return new STSeriesDeviceContainerDevice(this.AttachedDevices[deviceNumber]);
        }
    }
}
