using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;

namespace Obvodex.STSeries
{
    // The link to the pads: finds the attached pads and carries their reports.
    //
    // Report ids (first byte of each report):
    //   0x60 device information  (get) id, vendor id (2), product id (2), version number (2),
    //                             firmware major, minor, release
    //   0x61 display information (get) id, width (2), height (2), number of regions, flags
    //                             (bit 0 contrast, bit 1 RGB saturation), OK region, Cancel region
    //   0x62 region table        (get) id, count, then count blocks of 40 bytes, each a region's
    //                             bytes as in 0x72 from its index 1
    //   0x63 run mode            (set) id, run mode
    //   0x64 serial number       (get/set) id, 16 ASCII bytes padded with zeros
    //   0x65 display content     (set) id, content
    //   0x66 display settings    (get/set) id, brightness, contrast, R, G, B, flags
    //   0x67 image               (set) 10-byte header, 2039 bytes of pixels
    //   0x68 calibration         (set) id, 1 start or 0 stop
    //   0x69 calibration state   (get) id, calibration points still to touch
    //   0x6A firmware block      (set) id, block number (2), block length (2), block bytes
    //   0x6B error correction    (get/set) id, length (2), table bytes
    //   0x6E coordinate          (input) id, region, 1 down or 0 up, x (2), y (2)
    //   0x6F card swipe          (input) id, format, track 1-3 status, track 1-3 length, tracks
    //   0x71 region update       (set) 12 bytes
    //   0x72 region write        (set) 41 bytes
    // Numbers of two bytes are sent high byte first.
    //
    // A pad is reached at the address its entry in the device list names (host:port). The
    // control channel carries requests: 'S' (set feature) or 'G' (get feature), the report's
    // length (2 bytes) and the report; the reply is a length (2 bytes) and the bytes, empty for
    // 'S', the report for 'G'. The input channel is a second connection that starts with 'I';
    // the pad then sends its input reports, each a length (2 bytes) and the report.
    internal sealed class Sthid
    {
        internal const byte DeviceInformationReport = 0x60;
        internal const byte DisplayInformationReport = 0x61;
        internal const byte RegionTableReport = 0x62;
        internal const byte RunModeReport = 0x63;
        internal const byte SerialNumberReport = 0x64;
        internal const byte CalibrationReport = 0x68;
        internal const byte CalibrationStateReport = 0x69;
        internal const byte FirmwareBlockReport = 0x6A;
        internal const byte ErrorCorrectionReport = 0x6B;
        internal const byte CoordinateReport = 0x6E;
        internal const byte CardSwipeReport = 0x6F;

        /// <summary>
        /// Name of the environment variable that names the device list file.
        /// </summary>
        internal const string ObvodexDeviceList = "OBVODEX_DEVICE_LIST";

        /// <summary>
        /// Milliseconds a pad has to answer on the control channel.
        /// </summary>
        private const int ReplyTimeout = 5000;

        /// <summary>
        /// Every model; the one whose vendor and product id match an entry is created for it.
        /// </summary>
        private static readonly Type[] Models =
        {
            typeof(ST1400), typeof(ST1401), typeof(ST1475), typeof(ST1476), typeof(ST1500U),
            typeof(ST1501), typeof(ST1501BPYJ), typeof(ST1501ECA), typeof(ST1501PUN), typeof(ST1501PYJ),
            typeof(ST1525), typeof(ST1526), typeof(ST1526PYJ), typeof(ST1550), typeof(ST1551),
            typeof(ST1551PYJ), typeof(SM6000), typeof(SM700)
        };

        private static readonly Sthid instance = new Sthid();

        private Sthid()
        {
        }

        internal static Sthid Instance { get { return instance; } }

        /// <summary>
        /// Reads the device list again and makes one device object per entry of a known model.
        /// </summary>
        internal STSeriesDevice[] GetAttachedSTSeriesDevices()
        {
            List<STSeriesDevice> devices = new List<STSeriesDevice>();
            string listFile = Environment.GetEnvironmentVariable(ObvodexDeviceList);

            if (string.IsNullOrEmpty(listFile) || !File.Exists(listFile))
                return devices.ToArray();

            foreach (JToken entry in JArray.Parse(File.ReadAllText(listFile)))
            {
                int vendorId = Convert.ToInt32((string)entry["vendorId"], 16);
                int productId = Convert.ToInt32((string)entry["productId"], 16);

                foreach (Type model in Models)
                {
                    STSeriesDevice device = (STSeriesDevice)Activator.CreateInstance(model);
                    if (device.VendorID == vendorId && device.ProductID == productId)
                    {
                        device.DevicePathName = (string)entry["devicePathName"];
                        device.DeviceInstance = (int?)entry["instance"] ?? 0;
                        devices.Add(device);
                        break;
                    }
                }
            }

            return devices.ToArray();
        }

        /// <summary>
        /// Opens the control channel to a pad.
        /// </summary>
        internal TcpClient Open(string devicePathName)
        {
            return Connect(devicePathName, null);
        }

        /// <summary>
        /// Opens the input channel to a pad.
        /// </summary>
        internal TcpClient OpenInput(string devicePathName)
        {
            return Connect(devicePathName, (byte)'I');
        }

        private TcpClient Connect(string devicePathName, byte? greeting)
        {
            int colon = devicePathName.LastIndexOf(':');
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(devicePathName.Substring(0, colon), int.Parse(devicePathName.Substring(colon + 1)));
                client.NoDelay = true;
                if (greeting.HasValue)
                    client.GetStream().WriteByte(greeting.Value);
                return client;
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is FormatException || e is ArgumentException)
            {
                client.Close();
                throw new STCouldNotCommunicateException("Could not communicate with device at " + devicePathName + ": " + e.Message);
            }
        }

        /// <summary>
        /// Closes a channel.
        /// </summary>
        internal void Close(TcpClient handle)
        {
            if (handle != null)
                handle.Close();
        }

        /// <summary>
        /// Sends a feature report; byte 0 is the report id.
        /// </summary>
        internal void SetFeatureReport(byte[] report, TcpClient handle)
        {
            Request((byte)'S', report, handle);
        }

        /// <summary>
        /// Reads a feature report: report holds the wanted length and the id in byte 0, and is
        /// replaced by the report the pad sends.
        /// </summary>
        internal void GetFeatureReport(ref byte[] report, TcpClient handle)
        {
            report = Request((byte)'G', report, handle);
        }

        private byte[] Request(byte type, byte[] report, TcpClient handle)
        {
            if (handle == null)
                throw new STCouldNotCommunicateException("Device is not open");

            lock (handle)
            {
                try
                {
                    NetworkStream stream = handle.GetStream();
                    stream.ReadTimeout = ReplyTimeout;
                    byte[] request = new byte[3 + report.Length];
                    request[0] = type;
                    request[1] = (byte)(report.Length >> 8);
                    request[2] = (byte)report.Length;
                    Array.Copy(report, 0, request, 3, report.Length);
                    stream.Write(request, 0, request.Length);

                    byte[] reply = ReadFrame(stream);
                    if (reply == null)
                        throw new STCouldNotCommunicateException("Device closed the connection");
                    return reply;
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    throw new STCouldNotCommunicateException("Could not communicate with device: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Waits for the next input report; null once the pad or the host closed the channel.
        /// </summary>
        internal byte[] ReadInputReport(TcpClient input)
        {
            try
            {
                return ReadFrame(input.GetStream());
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a length (2 bytes) and that many bytes; null at the end of the stream.
        /// </summary>
        private static byte[] ReadFrame(Stream stream)
        {
            byte[] length = ReadExactly(stream, 2);
            if (length == null)
                return null;
            byte[] frame = ReadExactly(stream, (length[0] << 8) | length[1]);
            if (frame == null)
                throw new IOException("Connection closed inside a report");
            return frame;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }
    }
}
