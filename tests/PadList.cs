using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Obvodex.STSeries;
using STPad;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obvodex.STSeries.Tests
{
    /// <summary>
    /// A device list of its own, named by OBVODEX_DEVICE_LIST while the test runs, with the
    /// stand-in pads the test starts on it.
    /// </summary>
    internal sealed class PadList : IDisposable
    {
        private readonly List<Pad> pads = new List<Pad>();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "stpad-" + Guid.NewGuid().ToString("N"));
        public string FileName { get { return Path.Combine(Folder, "pads.json"); } }

        public PadList()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("OBVODEX_DEVICE_LIST", FileName);
        }

        /// <summary>
        /// Starts a pad; its script, if any, is the given lines.
        /// </summary>
        public Pad Add(string model, params string[] script)
        {
            string scriptFile = null;
            if (script.Length > 0)
            {
                scriptFile = Path.Combine(Folder, "script" + pads.Count + ".txt");
                File.WriteAllLines(scriptFile, script);
            }
            Pad pad = new Pad(FileName, model, scriptFile);
            pads.Add(pad);
            return pad;
        }

        /// <summary>
        /// Opens the first listed pad the way a program does.
        /// </summary>
        public STSeriesDevice Open()
        {
            STSeriesDevice device = (STSeriesDevice)new STSeriesDevicesManager().GetSTSeriesDevice(0);
            device.Open();
            return device;
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            foreach (Pad pad in pads)
                pad.Dispose();
            Environment.SetEnvironmentVariable("OBVODEX_DEVICE_LIST", null);
            Environment.SetEnvironmentVariable(STNullDevice.ObvodexFirmwareOverride, null);
            Directory.Delete(Folder, true);
        }
    }
}
