/*
 * Tests how the device manager finds pads and what it hands back. Each test fills a temporary pad
 * list, builds a fresh STSeriesDevicesManager, and checks the devices it returns. A manager made
 * after the list is written sees those entries, so every manager is constructed only once its pads
 * are listed. The tests cover the model chosen for each listed product id, the information an
 * opened pad reports, out-of-range indices, a pad that cannot be reached, object identity across
 * lookups, and the guard on writing a serial number.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Obvodex.STSeries;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void TwoListedPadsAreFoundAsTheirModelsAndOneOpensWithItsInformation()
        {
            // Disposing the list at the end of the using block is what removes the listed pads for
            // the next test.
            using (PadList list = new PadList())
            {
                STPad.Pad st1550 = list.Add("ST1550");
                list.Add("ST1400");
                STSeriesDevicesManager manager = new STSeriesDevicesManager();

                Assert.Equal(2, manager.GetNumberOfSTSeriesDevices());
                // Devices come back in the order they were added, so index 1 is the ST1400 and
                // index 0 the ST1550.
                Assert.IsType<ST1400>(manager.GetSTSeriesDevice(1));
                ISTSeriesDevice device = manager.GetSTSeriesDevice(0);
                Assert.IsType<ST1550>(device);
                device.Open();

                Assert.True(device.IsOpened);
                Assert.Equal("ST1550", device.DeviceName);
                // The product id 0x201 matches the "0201" written for an ST1550 entry, as in the
                // JSON of the other tests.
                Assert.Equal(0x201, device.ProductID);
                Assert.Equal(0x18FB, device.VendorID);
                Assert.Equal("1.2.0", device.FirmwareVersion);
                Assert.Equal(0x0102, device.DeviceVersionNumber);
                ST1550 st = (ST1550)device;
                Assert.Equal(240, st.DisplayWidthInPixels);
                Assert.Equal(64, st.DisplayHeightInPixels);
                Assert.Equal(5, st.NumberOfRegions);
                Assert.Equal(5, device.CurrentDisplay.Regions.Length);
                // The serial number is "STPAD" followed by the port the pad is served on, so it
                // differs for every pad the list adds.
                Assert.Equal("STPAD" + st1550.Port, Encoding.ASCII.GetString(device.GetDeviceSerialNumber()));
                Assert.Same(device.CardReader, device.CardReader);
                // The wrapped lookup for the same index must return the very device object already
                // handed out, not a new one.
                Assert.Same(device, manager.GetWrappedSTSeriesDevice(0).Device);

                device.Close();
                Assert.False(device.IsOpened);
            }
        }

        [Fact]
        public void NoSettingOrAnUnknownProductIdGivesNoPads()
        {
            // With the variable cleared, no list is read at all, and the count must be zero.
            Environment.SetEnvironmentVariable("OBVODEX_DEVICE_LIST", null);
            Assert.Equal(0, new STSeriesDevicesManager().GetNumberOfSTSeriesDevices());

            using (PadList list = new PadList())
            {
                // A vendor id that matches but the unknown product id 0999 is skipped rather than
                // mapped to a model, so the count is still zero.
                File.WriteAllText(list.FileName, "[{\"vendorId\":\"18FB\",\"productId\":\"0999\",\"instance\":0,\"devicePathName\":\"127.0.0.1:1\"}]");
                Assert.Equal(0, new STSeriesDevicesManager().GetNumberOfSTSeriesDevices());
            }
        }

        [Fact]
        public void AskingForADeviceOutOfRangeIsRefused()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                list.Add("ST1400");
                STSeriesDevicesManager manager = new STSeriesDevicesManager();

                Assert.Throws<STValueOutOfRangeException>(() => manager.GetSTSeriesDevice(2));
                Assert.Throws<STValueOutOfRangeException>(() => manager.GetWrappedSTSeriesDevice(-1));
            }
        }

        [Fact]
        public void APadThatDoesNotAnswerIsNotOpened()
        {
            using (PadList list = new PadList())
            {
                // Binding to port 0 takes a free loopback port, and stopping the listener right
                // away leaves that port with nobody listening, so opening a pad there fails.
                TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                int port = ((IPEndPoint)closed.LocalEndpoint).Port;
                closed.Stop();
                File.WriteAllText(list.FileName, "[{\"vendorId\":\"18FB\",\"productId\":\"0201\",\"instance\":0,\"devicePathName\":\"127.0.0.1:" + port + "\"}]");

                ISTSeriesDevice device = new STSeriesDevicesManager().GetSTSeriesDevice(0);
                Assert.Throws<STDeviceNotOpenedException>(() => device.Open());
                Assert.False(device.IsOpened);
            }
        }

        [Fact]
        public void AnOpenPadIsHandedBackAsTheSameObject()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                STSeriesDevicesManager manager = new STSeriesDevicesManager();
                STSeriesDevice first = manager.AttachedDevices[0];

                // While the pad is closed, each read of AttachedDevices builds a new device
                // object.
                Assert.NotSame(first, manager.AttachedDevices[0]);
                STSeriesDevice opened = manager.AttachedDevices[0];
                opened.Open();
                // Once a device is open, the same object is returned until it is closed again.
                Assert.Same(opened, manager.AttachedDevices[0]);
                opened.Close();
                Assert.NotSame(opened, manager.AttachedDevices[0]);
            }
        }

        [Fact]
        public void ASerialNumberIsWrittenOnlyWithTheOverride()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                STSeriesDevice device = list.Open();

                // Without the override the write is refused before any report starting with 0x64
                // is sent to the pad.
                Assert.Throws<STPropertyNotSupportedByDeviceException>(() => device.SetDeviceSerialNumber("NEW1"));
                Assert.Null(pad.Received.Find(r => r[0] == 0x64));

                // The override is set for the whole process and is not cleared at the end of this
                // test.
                Environment.SetEnvironmentVariable(STNullDevice.ObvodexFirmwareOverride, "true");
                device.SetDeviceSerialNumber("NEW1");
                Assert.Equal("NEW1", Encoding.ASCII.GetString(device.GetDeviceSerialNumber()));
            }
        }
    }
}
