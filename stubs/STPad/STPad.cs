// STAND-IN for an ST-series signature pad, which cannot be had here. It is not the pad and keeps
// none of the SDK's logic: it listens on 127.0.0.1, puts its entry in the device list file, keeps
// the feature reports it is sent, answers gets with them or with its seeded values, prints one
// line per report it is sent, and plays a script of touches and swipes on the input channel.
//
// Usage: STPad LISTFILE MODEL [SCRIPT]   (MODEL: a model name such as ST1550, or a product id in hex)
// Script lines: touch REGION X Y down|up / swipe TRACK1|TRACK2|TRACK3 / wait MS / report HEX... / unplug
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace STPad
{
    /// <summary>
    /// One stand-in pad, listening until it is disposed or its script unplugs it.
    /// </summary>
    public class Pad : IDisposable
    {
        private static readonly Dictionary<string, int> Models = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "ST1400", 0x204 }, { "ST1401", 0x1C5 }, { "ST1475", 0x206 }, { "ST1476", 0x1C9 },
            { "ST1500U", 0x200 }, { "ST1501", 0x1C0 }, { "ST1501BPYJ", 0x1C3 }, { "ST1501ECA", 0x1C8 },
            { "ST1501PUN", 0x1C4 }, { "ST1501PYJ", 0x1C2 }, { "ST1525", 0x202 }, { "ST1526", 0x1C1 },
            { "ST1526PYJ", 0x1C7 }, { "ST1550", 0x201 }, { "ST1551", 0x1C6 }, { "ST1551PYJ", 0x1CA },
            { "SM6000", 0x183 }, { "SM700", 0x182 }
        };
        private const int VendorId = 0x18FB;

        private readonly string listFile;
        private readonly string scriptFile;
        private readonly TcpListener listener;
        private readonly List<TcpClient> links = new List<TcpClient>();
        private readonly Dictionary<byte, byte[]> reports = new Dictionary<byte, byte[]>();
        private readonly ManualResetEvent ended = new ManualResetEvent(false);

        /// <summary>
        /// Every feature report set on the pad, in the order they came.
        /// </summary>
        public readonly List<byte[]> Received = new List<byte[]>();

        public int Port { get; private set; }
        public string Address { get { return "127.0.0.1:" + Port; } }
        public WaitHandle Ended { get { return ended; } }

        public Pad(string listFile, string model, string scriptFile)
        {
            int productId;
            if (!Models.TryGetValue(model, out productId))
                productId = int.Parse(model, NumberStyles.HexNumber);
            this.listFile = listFile;
            this.scriptFile = scriptFile;

            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Seed(productId);
            EditList(entries =>
            {
                int instance = entries.Count(e => (string)e["productId"] == productId.ToString("X4"));
                entries.Add(new JObject(new JProperty("vendorId", VendorId.ToString("X4")),
                    new JProperty("productId", productId.ToString("X4")),
                    new JProperty("instance", instance), new JProperty("devicePathName", Address)));
            });
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The report last set under an id, or the seeded one; null if neither.
        /// </summary>
        public byte[] Stored(byte id)
        {
            lock (reports)
                return reports.ContainsKey(id) ? reports[id] : null;
        }

        private void Seed(int productId)
        {
            reports[0x60] = new byte[] { 0x60, VendorId >> 8, VendorId & 0xFF, (byte)(productId >> 8), (byte)productId, 0x01, 0x02, 1, 2, 0 };
            reports[0x61] = new byte[] { 0x61, 0, 240, 0, 64, 5, 0x03, 3, 4 };
            reports[0x64] = new byte[17];
            reports[0x64][0] = 0x64;
            Encoding.ASCII.GetBytes("STPAD" + Port).CopyTo(reports[0x64], 1);

            byte[] table = new byte[2 + 5 * 40];
            table[0] = 0x62;
            table[1] = 5;
            Region(table, 0, 1, 0, 0, 239, 0, 63, new byte[] { 0 });
            Region(table, 1, 2, 0, 10, 229, 2, 40, new byte[] { 1 });
            Region(table, 2, 3, 1, 180, 229, 46, 62, Button(1, "OK"));
            Region(table, 3, 4, 1, 10, 69, 46, 62, Button(1, "Cancel"));
            Region(table, 4, 5, 2, 10, 229, 41, 41, new byte[] { 2, 1 });
            reports[0x62] = table;
        }

        private static byte[] Button(byte container, string caption)
        {
            byte[] child = new byte[16];
            child[0] = container;
            child[1] = 0x01;
            Encoding.ASCII.GetBytes(caption).CopyTo(child, 2);
            return child;
        }

        private static void Region(byte[] table, int slot, int number, int type, int left, int right, int top, int bottom, byte[] child)
        {
            int i = 2 + slot * 40;
            table[i] = (byte)number;
            table[i + 1] = (byte)type;
            table[i + 2] = 0x0B; // visible, accepts touch, decoded
            int[] bounds = { left, right, top, bottom };
            for (int b = 0; b < 4; b++)
            {
                table[i + 4 + 2 * b] = (byte)(bounds[b] >> 8);
                table[i + 5 + 2 * b] = (byte)bounds[b];
            }
            table[i + 12] = 255;
            table[i + 16] = 255;
            table[i + 17] = 255;
            table[i + 18] = 255;
            table[i + 19] = 255;
            child.CopyTo(table, i + 24);
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient link = listener.AcceptTcpClient();
                    lock (links)
                        links.Add(link);
                    new Thread(() => Serve(link)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        private void Serve(TcpClient link)
        {
            try
            {
                NetworkStream stream = link.GetStream();
                int type;
                while ((type = stream.ReadByte()) >= 0)
                {
                    if (type == 'I')
                    {
                        Play(stream);
                        return;
                    }
                    byte[] report = ReadFrame(stream);
                    byte[] reply = new byte[0];
                    lock (reports)
                    {
                        if (type == 'S')
                        {
                            reports[report[0]] = report;
                            Received.Add(report);
                            Console.WriteLine("set {0:X2} {1} {2}", report[0], report.Length, BitConverter.ToString(report).Replace("-", ""));
                        }
                        else if (reports.ContainsKey(report[0]))
                            reply = reports[report[0]];
                        else
                            reply = report.Select((b, i) => i == 0 ? b : (byte)0).ToArray();
                    }
                    WriteFrame(stream, reply);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Plays the script on the input channel, then keeps it open until the host closes it.
        /// </summary>
        private void Play(NetworkStream input)
        {
            if (scriptFile != null)
            {
                foreach (string raw in File.ReadAllLines(scriptFile))
                {
                    string[] words = raw.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0 || words[0].StartsWith("#"))
                        continue;
                    switch (words[0])
                    {
                        case "touch":
                            int x = int.Parse(words[2]), y = int.Parse(words[3]);
                            WriteFrame(input, new byte[] { 0x6E, byte.Parse(words[1]), (byte)(words[4] == "down" ? 1 : 0),
                                (byte)(x >> 8), (byte)x, (byte)(y >> 8), (byte)y });
                            break;
                        case "swipe":
                            string[] tracks = raw.Trim().Substring(5).Trim().Split('|');
                            Array.Resize(ref tracks, 3);
                            tracks = tracks.Select(t => t ?? "").ToArray();
                            List<byte> swipe = new List<byte> { 0x6F, (byte)(tracks[0].StartsWith("%B") ? 1 : 255) };
                            swipe.AddRange(tracks.Select(t => (byte)(t.Length > 0 ? 0 : 16)));
                            swipe.AddRange(tracks.Select(t => (byte)t.Length));
                            foreach (string t in tracks)
                                swipe.AddRange(Encoding.ASCII.GetBytes(t));
                            WriteFrame(input, swipe.ToArray());
                            break;
                        case "wait":
                            Thread.Sleep(int.Parse(words[1]));
                            break;
                        case "report":
                            byte[] report = ParseHex(string.Concat(words.Skip(1)));
                            lock (reports)
                                reports[report[0]] = report;
                            break;
                        case "unplug":
                            Dispose();
                            return;
                    }
                }
            }
            while (input.ReadByte() >= 0)
            {
            }
        }

        private static byte[] ParseHex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
            return bytes;
        }

        private static byte[] ReadFrame(Stream stream)
        {
            int high = stream.ReadByte(), low = stream.ReadByte();
            if (low < 0)
                throw new IOException("link closed");
            byte[] frame = new byte[(high << 8) | low];
            for (int read = 0, n; read < frame.Length; read += n)
                if ((n = stream.Read(frame, read, frame.Length - read)) == 0)
                    throw new IOException("link closed");
            return frame;
        }

        private static void WriteFrame(Stream stream, byte[] frame)
        {
            byte[] data = new byte[2 + frame.Length];
            data[0] = (byte)(frame.Length >> 8);
            data[1] = (byte)frame.Length;
            frame.CopyTo(data, 2);
            stream.Write(data, 0, data.Length);
        }

        private void EditList(Action<JArray> edit)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (FileStream file = new FileStream(listFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        string text = new StreamReader(file).ReadToEnd();
                        JArray entries = text.Trim().Length == 0 ? new JArray() : JArray.Parse(text);
                        edit(entries);
                        file.SetLength(0);
                        byte[] bytes = Encoding.UTF8.GetBytes(entries.ToString());
                        file.Write(bytes, 0, bytes.Length);
                    }
                    return;
                }
                catch (IOException) when (attempt < 50)
                {
                    Thread.Sleep(20);
                }
            }
        }

        /// <summary>
        /// Closes the pad's links, removes its entry and ends it.
        /// </summary>
        public void Dispose()
        {
            lock (links)
            {
                if (ended.WaitOne(0))
                    return;
                listener.Stop();
                foreach (TcpClient link in links)
                    link.Close();
                EditList(entries =>
                {
                    foreach (JToken entry in entries.Where(e => (string)e["devicePathName"] == Address).ToList())
                        entry.Remove();
                });
                ended.Set();
            }
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: STPad LISTFILE MODEL [SCRIPT]");
                return 2;
            }
            Pad pad = new Pad(Path.GetFullPath(args[0]), args[1], args.Length > 2 ? args[2] : null);
            Console.CancelKeyPress += (s, e) => pad.Dispose();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => pad.Dispose();
            Console.WriteLine("ready " + pad.Port);
            pad.Ended.WaitOne();
            return 0;
        }
    }
}
