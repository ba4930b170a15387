/*
 * Runs the built SignalR host under mono as its own process, queues its standard output lines and
 * waits for the line saying the server starts. It then connects a HubClient with retries, lists
 * devices, opens the middleware and the scanner simulator in single-feed mode, starts a scan and
 * waits for a singleCheckScanned message carrying a MICR. Last it asks the host to shut down,
 * kills the process if it has not ended, and looks for the termination line in the log.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    public class SignalRHostTests
    {
        /// <summary>
        /// The server opens right after the program logs that it starts it.
        /// </summary>
        private static HubClient Connect(string url)
        {
            // Up to 20 attempts 500 ms apart; on the 20th the filter is false, so that
            // AggregateException reaches the test.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return new HubClient(url);
                }
                catch (System.AggregateException) when (attempt < 20)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        [Fact]
        public void TheProgramServesTheHubUntilShutDown()
        {
            var exe = TestSupport.BuiltProgram("Devices.SignalRHost/bin/{0}/Devices.SignalRHost.app/Contents/MacOS/Devices.SignalRHost.exe");
            var start = new ProcessStartInfo("mono", "Devices.SignalRHost.exe")
            {
                WorkingDirectory = Path.GetDirectoryName(exe), UseShellExecute = false, RedirectStandardOutput = true
            };
            var log = new BlockingCollection<string>();
            using (var program = Process.Start(start))
            {
                // A null e.Data at end of output becomes an empty string, so the Contains calls on
                // queued lines cannot throw.
                program.OutputDataReceived += (sender, e) => log.Add(e.Data ?? string.Empty);
                program.BeginOutputReadLine();
                try
                {
                    string line;
                    do
                    {
                        // Each line may take up to 20 seconds; TryTake returns false on timeout
                        // and fails the test.
                        Assert.True(log.TryTake(out line, 20000), "The program did not start the server");
                    }
                    while (!line.Contains("Calling Start Server..."));

                    using (var client = Connect("http://localhost:37121/"))
                    {
                        Assert.Contains("ScannerSimulator", client.Call<List<string>>("GetDevices"));
                        Assert.True(client.Call<bool>("MiddlewareOpen", SessionType.SingleFeed, "ScannerSimulator"));
                        var device = client.Call<JObject>("DeviceOpen", SessionType.SingleFeed, "ScannerSimulator", true, false, false, "", ExitPocket.Internal);
                        // Make and TerminalNumber come from the JSON that DeviceOpen returned and
                        // address the opened device.
                        Assert.True(client.Call<bool>("DeviceStartScanning", (string)device["Make"], (string)device["TerminalNumber"]));
                        Assert.NotNull(client.WaitFor("singleCheckScanned")["micr"]);

                        // Its answer may or may not arrive before the program ends.
                        client.Proxy.Invoke("ShutdownApplication");
                        // WaitForExit returns false if the process is still running after 10
                        // seconds.
                        Assert.True(program.WaitForExit(10000), "ShutdownApplication did not end the program");
                    }
                }
                finally
                {
                    // Killing a host that is still running keeps a failed test from leaving it
                    // bound to port 37121.
                    if (!program.HasExited)
                    {
                        program.Kill();
                    }
                }
            }

            // The queue keeps every line read, so the log can be searched after the process is
            // disposed.
            Assert.Contains(log, line => line.Contains("Application Terminating."));
        }
    }
}
