/*
 * Tests firmware download, calibration and error-correction tables on a pad served by the test pad
 * list. A firmware file is JSON naming a version, the target vendor and product ids and base64
 * chunks. A signature block between BEGIN and END markers follows it. The tests check that a file
 * without markers or with a signature that does not verify is refused before any download report
 * reaches the pad or any status event is raised. They also check that a model without firmware
 * download needs the process-wide override to get as far as the signature check.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Obvodex.STSeries;
using Xunit;

namespace Obvodex.STSeries.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// A firmware file for the ST1550 with a made-up signature.
        /// </summary>
        private static byte[] Firmware(bool signed)
        {
            // The JSON targets vendor 18FB and product 0201, the ST1550 used by these tests.
            string content = "{\"Version\":{\"versionMajor\":2,\"versionMinor\":0,\"versionRelease\":1},"
                + "\"Devices\":[{\"VendorId\":\"18FB\",\"ProductId\":\"0201\"}],\"Firmware\":[\"AQIDBA==\",\"BQYHCA==\"]}\n";
            byte[] signature = new byte[512];
            // A fixed seed makes the same 512 signature bytes on every run, bytes that do not
            // verify against the content.
            new Random(7).NextBytes(signature);
            if (signed)
                content += "-----BEGIN SIGNATURE-----\n" + Convert.ToBase64String(signature, Base64FormattingOptions.InsertLineBreaks).Replace("\r", "") + "\n-----END SIGNATURE-----\n";
            return Encoding.UTF8.GetBytes(content);
        }

        [Fact]
        public void FirmwareWithABadSignatureIsRefusedAndNothingReachesThePad()
        {
            using (PadList list = new PadList())
            {
                STPad.Pad pad = list.Add("ST1550");
                ISTSeriesDevice device = list.Open();
                string file = Path.Combine(list.Folder, "firmware.sfu");
                File.WriteAllBytes(file, Firmware(true));
                int events = 0;
                device.RegisterForFirmwareDownloadStatusEvent(this, (s, e) => events++);

                // The path overload and the byte-array overload must both fail the same way with
                // the same message.
                Assert.Equal("Firmware signature is invalid", Assert.Throws<STException>(() => device.DownloadFirmware(file)).Message);
                Assert.Equal("Firmware signature is invalid", Assert.Throws<STException>(() => device.DownloadFirmware(Firmware(true))).Message);
                // No report starting with 0x6A may reach the pad, and no status event may be
                // raised.
                Assert.DoesNotContain(pad.Received, r => r[0] == 0x6A);
                Assert.Equal(0, events);
            }
        }

        [Fact]
        public void FirmwareWithoutSignatureMarkersIsRefused()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                ISTSeriesDevice device = list.Open();

                Assert.Equal("Firmware seems to be missing a signature", Assert.Throws<STException>(() => device.DownloadFirmware(Firmware(false))).Message);
            }
        }

        [Fact]
        public void AModelWithoutFirmwareDownloadIsRefusedUnlessOverridden()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1400");
                ISTSeriesDevice device = list.Open();

                Assert.Throws<STPropertyNotSupportedByDeviceException>(() => device.DownloadFirmware(Firmware(true)));
                Environment.SetEnvironmentVariable(STNullDevice.ObvodexFirmwareOverride, "true");
                // With the override set, the ST1400 gets past the model check and fails later, at
                // the signature check.
                Assert.Equal("Firmware signature is invalid", Assert.Throws<STException>(() => device.DownloadFirmware(Firmware(true))).Message);
            }
        }

        [Fact]
        public void CalibrationIsStartedReadFromThePadAndStopped()
        {
            using (PadList list = new PadList())
            {
                // The extra strings are a script for the pad, after which the test expects
                // calibration state 4 once the device is reading.
                STPad.Pad pad = list.Add("ST1550", "wait 300", "report 69 04");
                ST1550 device = (ST1550)list.Open();

                device.StartCalibration();
                // Starting calibration sends report 0x68 with 1 and stopping sends it with 0. The
                // state stays 0 until the pad's report has been read.
                Assert.Equal(new byte[] { 0x68, 1 }, pad.Stored(0x68));
                Assert.Equal(0, device.GetCalibrationState());
                device.StartReading();
                // The pad's report arrives only after reading has started, so the test polls
                // instead of asserting at once.
                PadList.WaitFor(() => device.GetCalibrationState() == 4);
                Assert.Equal(4, device.GetCalibrationState());
                device.StopCalibration();
                Assert.Equal(new byte[] { 0x68, 0 }, pad.Stored(0x68));
                device.Close();
            }
        }

        [Fact]
        public void AnErrorCorrectionTableIsDownloadedAndReadBack()
        {
            using (PadList list = new PadList())
            {
                list.Add("ST1550");
                ISTSeriesDevice device = list.Open();
                STSeriesDevice st = (STSeriesDevice)device;
                string file = Path.Combine(list.Folder, "table.bin");
                // The byte cast wraps i * 7 into 0 to 255, so for example i = 40 gives 280 and is
                // stored as 24.
                byte[] table = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(file, table);

                Assert.Empty(st.GetErrorCorrectionTable());
                // The download returns the table it sent, which must equal the file's bytes.
                Assert.Equal(table, st.DownloadErrorCorrectionTable(file));
                Assert.Equal(table, st.GetErrorCorrectionTable());
                device.Close();
                // After closing, reading the table is refused as not opened.
                Assert.Throws<STDeviceNotOpenedException>(() => st.GetErrorCorrectionTable());
            }
        }
    }
}
