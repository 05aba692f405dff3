using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using StubService;
using Xunit;

namespace Tests
{
    public static class Stubs
    {
        /// <summary>
        /// Resolved from the test build's output folder, four levels up.
        /// </summary>
        public static readonly string Folder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));

        // stubs/ on PATH, so that "ipconfig" is the stand-in.
        static Stubs()
        {
            // The static constructor runs on first use of Stubs, so any test that reaches Folder
            // or StartService also gets the changed PATH.
            Environment.SetEnvironmentVariable("PATH", Folder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public static Service StartService() => new Service("127.0.0.1", FreePort());

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port; the probe stops at once so the Service
            // can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    public class YInfoTests
    {
        static void RunMain(params string[] args) =>
            typeof(YInfo.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });

        static string FirstPrintedMac()
        {
            var p = Process.Start(new ProcessStartInfo(Path.Combine(Stubs.Folder, "ipconfig"), "/all") { RedirectStandardOutput = true });
            // Takes the first "Physical Address" line, the text after its last colon, hyphens
            // removed: "00-1A-2B-3C-4D-5E" gives "001A2B3C4D5E".
            string line = p.StandardOutput.ReadToEnd().Split('\n').First(l => l.Contains("Physical Address"));
            p.WaitForExit();
            return line.Substring(line.LastIndexOf(':') + 1).Trim().Replace("-", "");
        }

        [Fact]
        public void MainReportsTheInstallToTheGivenAddress()
        {
            using var service = Stubs.StartService();
            RunMain(service.BaseUrl + "report/commonreport");

            // Reports is read right after Main returns, so the post has already been answered by
            // then.
            var report = Assert.Single(service.Reports);
            string mac = FirstPrintedMac();
            Assert.StartsWith("{\"uid\":0,\"event_type\":\"安装\",\"event_name\":\"安装成功\",\"event_result\":\"\",\"device_id1\":\"" + mac + "\",", report.Body);
            Assert.Contains("\"client_version\":\"pc_V3.1.2_lorrorix\"", report.Body);
            Assert.EndsWith("\"os_version\":\"" + Environment.OSVersion + "\"}", report.Body);
            Assert.Equal("pc_V3.1.2_lorrorix", report.Headers["X-Dalsara-AppVersion"]);
            Assert.Equal("", report.Headers["X-Dalsara-Authorization"]);
            long sent = long.Parse(report.Headers["X-Dalsara-Timestamp"]);
            // The timestamp header is in Unix seconds and must lie within the last minute.
            Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - sent, 0, 60);
        }

        [Fact]
        public void MainEndsQuietlyWhenTheAddressRefusesTheConnection()
        {
            // Nothing listens on a freshly found free port; the test passes as long as Main
            // returns without throwing.
            RunMain("http://127.0.0.1:" + Stubs.FreePort() + "/report/commonreport");
        }

        [Fact]
        public void GetJsonParamsUnquotesNumbersAndKeepsOrder()
        {
            var para = new Dictionary<string, string> { { "b", "12.5" }, { "a", "x1" }, { "c", "" } };
            // Numbers lose their quotes, "x1" and the empty string keep theirs, and the
            // dictionary's order is kept.
            Assert.Equal("{\"b\":12.5,\"a\":\"x1\",\"c\":\"\"}", YInfo.Program.GetJsonParams(para));
        }

        [Fact]
        public void GetMacByIPConfigTakesOnlyLinesWithFiveHyphens()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string fake = Path.Combine(dir, "ipconfig");
            // Only the two "Physical Address" lines count: the DNS line has one hyphen and the
            // tunnel line seven.
            File.WriteAllText(fake, "#!/bin/sh\necho 'Connection-specific DNS Suffix . :'\necho '   Physical Address. . . : 00-1A-2B-3C-4D-5E'\necho 'Tunnel 00-00-00-00-00-00-00-E0'\necho 'Physical Address. . . : AA-BB-CC-DD-EE-FF'\necho\n");
            // Without the execute bit the script could not be started by name.
            File.SetUnixFileMode(fake, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
                Assert.Equal(new List<string> { "001A2B3C4D5E", "AABBCCDDEEFF" }, YInfo.Program.GetMacByIPConfig());
            }
            finally
            {
                // Restored in finally so later tests find the stubs' ipconfig again.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
