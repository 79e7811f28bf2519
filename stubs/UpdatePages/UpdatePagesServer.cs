// Stand-in for the loudspeaker's own update web pages (the Dante module's and the system's),
// which cannot be had here. It answers the pages that LA1Update uses, on loopback addresses
// that the test gives (port 80), keeps what was uploaded and checks the verify upload against
// it. Once an image is installed it writes the new versions into the DanteControlDll stand-in's
// configuration file, which that stand-in reads again at BrowseRediscover.
// A test image starts with its version as decimal digits and a newline ("310\n" is 3.10);
// the system version follows as 700 + host + dante + dsp, the sum that LA1PackageUpdater
// takes apart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace FenneFen.Tests
{
    public sealed class UpdatePagesServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string danteAddress;
        private readonly string configPath;
        private readonly string deviceName;
        private readonly object lockObject = new object();
        private int progressPolls = -1;
        private string hostResult = "-1";

        /// <summary>The images received by upload.cgi (Dante) and user_upload.cgi (system).</summary>
        public byte[] DanteImage { get; private set; }
        public byte[] HostImage { get; private set; }
        public int Uploads { get; private set; }

        public UpdatePagesServer(string danteAddress, string hostAddress, string configPath, string deviceName)
        {
            this.danteAddress = danteAddress;
            this.configPath = configPath;
            this.deviceName = deviceName;
            listener.Prefixes.Add("http://" + danteAddress + ":80/");
            listener.Prefixes.Add("http://" + hostAddress + ":80/");
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                string body;
                lock (lockObject)
                {
                    body = Answer(context.Request);
                }
                byte[] bytes = Encoding.ASCII.GetBytes(body ?? "");
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request)
        {
            bool dante = request.Url.Host == danteAddress;
            string page = request.Url.AbsolutePath.TrimStart('/');
            switch (dante ? "dante/" + page : "host/" + page)
            {
                case "dante/multiboot_info.cgi":
                    return "Multiboot Select: 1\r\nBoot from: 1\r\n";
                case "dante/upload.cgi":
                    DanteImage = ReadFile(request, "la1_firmware");
                    Uploads++;
                    return DanteImage == null ? "Upload NG" : "Upload OK";
                case "dante/reprogram.cgi":
                    if (DanteImage == null)
                        return "Update Start NG";
                    progressPolls = 0;
                    return "Update Start OK";
                case "dante/update_progress.cgi":
                    if (progressPolls < 0)
                        return "error: not started\r\n";
                    progressPolls++;
                    if (progressPolls == 1)
                        return "progress: 50%\r\nstage: write\r\n";
                    if (progressPolls == 2)
                        return "progress: 100%\r\nstage: compare\r\n";
                    if (progressPolls == 3)
                        Install("dante", DanteImage);
                    return "progress: 100%\r\nstage: complete\r\n";
                case "dante/update_result.cgi":
                    return progressPolls >= 3 ? "Update Completed. The device will reboot in 30 seconds." : "Update Failed";
                case "host/UpdateResult.html":
                    return "result=" + hostResult;
                case "host/user_erase.cgi":
                    HostImage = null;
                    hostResult = "-1";
                    return "FINISHED";
                case "host/user_upload.cgi":
                    HostImage = ReadFile(request, "user_upload_file");
                    Uploads++;
                    return HostImage == null ? "Failed" : "FINISHED";
                case "host/user_verify.cgi":
                    byte[] verify = ReadFile(request, "user_upload_file");
                    return HostImage != null && verify != null && verify.SequenceEqual(HostImage) ? "FINISHED" : "Failed";
                case "host/startreprogram.cgi":
                    if (HostImage == null)
                        return "Failed";
                    Install("host", HostImage);
                    hostResult = "0";
                    return "Reprogramming";
            }
            return null;
        }

        /// <summary>
        /// The file part named name of a multipart/form-data request.
        /// </summary>
        private static byte[] ReadFile(HttpListenerRequest request, string name)
        {
            string type = request.ContentType ?? "";
            int at = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (at < 0)
                return null;
            byte[] boundary = Encoding.ASCII.GetBytes("--" + type.Substring(at + 9).Trim('"'));
            var memory = new MemoryStream();
            request.InputStream.CopyTo(memory);
            byte[] body = memory.ToArray();

            int start = IndexOf(body, boundary, 0);
            while (start >= 0)
            {
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headerEnd < 0)
                    return null;
                string headers = Encoding.ASCII.GetString(body, start, headerEnd - start);
                int next = IndexOf(body, boundary, headerEnd);
                if (next < 0)
                    return null;
                if (headers.Contains("name=\"" + name + "\""))
                {
                    int dataStart = headerEnd + 4;
                    return body.Skip(dataStart).Take(next - 2 - dataStart).ToArray();
                }
                start = next;
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Installs an image: its version, and the system version that follows from it, are
        /// appended to the device's section of the configuration (later lines win).
        /// </summary>
        private void Install(string part, byte[] image)
        {
            int newline = Array.IndexOf(image, (byte)'\n');
            uint version = uint.Parse(Encoding.ASCII.GetString(image, 0, newline));
            var lines = File.ReadAllLines(configPath).ToList();
            int start = lines.IndexOf("device " + deviceName);
            int end = lines.FindIndex(start + 1, line => line.StartsWith("device "));
            if (end < 0)
                end = lines.Count;
            var section = lines.GetRange(start, end - start);
            uint system = Version(section, "system_version", 1000);
            uint host = Version(section, "host_version", 100);
            uint dante = Version(section, "dante_version", 100);
            uint dsp = system - 700 - host - dante;
            if (part == "host")
                host = version;
            else
                dante = version;
            lines.InsertRange(end, new[]
            {
                "system_version " + VersionText(700 + host + dante + dsp, 1000),
                "host_version " + VersionText(host, 100),
                "dante_version " + VersionText(dante, 100),
            });
            File.WriteAllLines(configPath, lines);
        }

        private static uint Version(List<string> section, string key, uint scale)
        {
            string[] parts = section.Last(line => line.StartsWith(key + " ")).Substring(key.Length + 1).Split('.');
            return uint.Parse(parts[0]) * scale + uint.Parse(parts[1]);
        }

        private static string VersionText(uint version, uint scale)
        {
            return (version / scale) + "." + (version % scale).ToString(scale == 1000 ? "D3" : "D2");
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
