using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using FenneFen.Model.DanteControl;

namespace FenneFen.Tests
{
    /// <summary>
    /// Starts the DanteControlDll stand-in (stubs/DanteControlDll) with a configuration that the
    /// test gives, and ends it on Dispose. The configuration format is described at the top of
    /// DanteControlDll.c. Use it in a test class of the xunit collection "Dante":
    /// <code>using var Stub = new DanteStub(DanteStub.Loudspeaker("SP-1", 1) + "device Mixer\n...");</code>
    /// </summary>
    public sealed class DanteStub : IDisposable
    {
        /// <summary>
        /// The manufacturer and model that DeviceManagement.UpdateDeviceList takes for one of the
        /// program's loudspeakers. They are read from that file, so that only the program names them.
        /// </summary>
        public static readonly string Manufacturer = Regex.Match(DeviceManagementSource(), "Manf\\.Equals\\(\"([^\"]*)\"\\)").Groups[1].Value;
        public static readonly string Model = Regex.Match(DeviceManagementSource(), "Model\\.Contains\\(\"([^\"]*)\"\\)").Groups[1].Value;

        /// <summary>
        /// The configuration file; the stand-in reads it again at BrowseRediscover.
        /// </summary>
        public string ConfigPath { get; }

        public DanteStub(string Configuration)
        {
            ConfigPath = Path.GetTempFileName();
            File.WriteAllText(ConfigPath, Configuration);
            // Environment.SetEnvironmentVariable does not reach the native environment on Linux.
            SetEnv("DANTE_STUB_CONFIG", ConfigPath, 1);
            DanteControlDllWrapper.StartDapi();
            DanteControlDllWrapper.StartBrowsing();
        }

        /// <summary>
        /// One loudspeaker: 1 tx and 8 rx channels, Dante address 127.0.1.Number, host address
        /// 127.0.2.Number (both automatic), host MAC 02-00-00-00-00-Number, 48 kHz, system version
        /// 1.200, Dante version 4.02, host version 1.00.
        /// </summary>
        public static string Loudspeaker(string Name, int Number)
        {
            return "device " + Name + "\n" +
                   "manufacturer " + Manufacturer + "\n" +
                   "model " + Model + "\n" +
                   "tx 1\n" +
                   "rx 8\n" +
                   "dante_ip 127.0.1." + Number + "\n" +
                   "dante_mac 02:00:00:00:01:" + Number.ToString("x2") + "\n" +
                   "dante_speed 1Gbps\n" +
                   "dante_mask 255.0.0.0\n" +
                   "dante_gateway 127.0.0.1\n" +
                   "dante_ip_mode 0\n" +
                   "sample_rate 48000\n" +
                   "sample_rates 44100 48000 88200 96000\n" +
                   "status 1\n" +
                   "preset_mode 8\n" +
                   "host_mac 02:00:00:00:00:" + Number.ToString("x2") + "\n" +
                   "host_ip_mode 0\n" +
                   "host_auto_ip 127.0.2." + Number + "\n" +
                   "host_mask 255.0.0.0\n" +
                   "host_gateway 127.0.0.1\n" +
                   "system_version 1.200\n" +
                   "dante_version 4.02\n" +
                   "host_version 1.00\n";
        }

        public void Dispose()
        {
            DanteControlDllWrapper.EndBrowsing();
            DanteControlDllWrapper.EndDapi();
            File.Delete(ConfigPath);
        }

        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string Name, string Value, int Overwrite);

        private static string DeviceManagementSource([CallerFilePath] string ThisFile = "")
        {
            return File.ReadAllText(Path.Combine(Path.GetDirectoryName(ThisFile), "..", "..", "src", "Model", "DanteControl", "DeviceManagement.cs"));
        }
    }
}
