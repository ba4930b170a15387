/*
 * Drives the service's device hub end to end through a SignalR client: each test calls hub methods
 * by name, then checks the returned values and the pushes the client records, waiting for pushes
 * by name and value. The hub host is opened once and shared by every test. Each test therefore
 * starts from the disconnected middleware that the previous test's Dispose left. Tests that stop
 * the host, swap the device factory's create hook or subscribe to the hub's static event put them
 * back in finally blocks. Two local scanner classes stand in for drivers where a test must see
 * what the hub sends into the device or how it disposes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.Events;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    /// <summary>
    /// The local scanning jobs, over SignalR through the hub, with the simulator and the shipped
    /// checks file. Each test leaves the middleware disconnected.
    /// </summary>
    public class DeviceHubTests : IDisposable
    {
        /// <summary>
        /// A new connection per test, since xUnit builds a new instance of the class for each test,
        /// so its recorded pushes start empty.
        /// </summary>
        private readonly HubClient _client = new HubClient();

        public void Dispose()
        {
            // Disconnects even when the test never opened the middleware, so the next test's
            // MiddlewareOpen starts from a closed state; the result is ignored for that reason.
            _client.Call<bool>("MiddlewareDisconnect");
            _client.Dispose();
        }

        /// <summary>
        /// Opens the middleware first and then the simulator device for the session, since
        /// DeviceOpen without the middleware gives null, as StopCloseAndDisconnectReportTheirStatus
        /// shows. Returns the device description the hub sends back.
        /// </summary>
        private JObject OpenSimulator(SessionType sessionType, bool singleFeed)
        {
            Assert.True(_client.Call<bool>("MiddlewareOpen", sessionType, "ScannerSimulator"));
            return _client.Call<JObject>("DeviceOpen", sessionType, "ScannerSimulator", singleFeed, false, false, "", ExitPocket.Internal);
        }

        /// <summary>
        /// Reads the six strips pngByteArraySlice1 to pngByteArraySlice6 of one image side in
        /// order, giving null for any strip the side lacks.
        /// </summary>
        private static string[] ImageStrips(JToken image)
        {
            return Enumerable.Range(1, 6).Select(i => (string)image["pngByteArraySlice" + i]).ToArray();
        }

        [Fact]
        public void GetDevicesReturnsTheCatalogAndSignalsConfiguredDevices()
        {
            // The catalog comes back in this fixed order; the configured devices arrive separately
            // as a serviceEvent push.
            Assert.Equal(new[] { "VisionApi", "DigitalCheck", "ScannerSimulator" }, _client.Call<List<string>>("GetDevices"));
            _client.WaitFor("serviceEvent", "ConfiguredDevices");
        }

        [Fact]
        public void OnlyPagesOfTheAllowedOriginsReadTheHubsAnswers()
        {
            // The negotiate request of the SignalR 1.5 client protocol, naming the hub in
            // connectionData, sent without a connection so the response headers can be read.
            var negotiate = HubServer.Url + "signalr/negotiate?clientProtocol=1.5&connectionData=%5B%7B%22name%22%3A%22devicehub%22%7D%5D";
            // Both origins get a JSON body, but only the allowed one gets its origin echoed in
            // Access-Control-Allow-Origin, so a browser page from the other origin cannot read the
            // answer.
            foreach (var origin in new[] { "http://deposit.test", "http://foreign.test" })
            {
                using (var web = new WebClient())
                {
                    web.Headers["Origin"] = origin;
                    Assert.StartsWith("{", web.DownloadString(negotiate));
                    Assert.Equal(origin == "http://deposit.test" ? origin : null, web.ResponseHeaders["Access-Control-Allow-Origin"]);
                }
            }

            // The same request with a callback parameter is refused with 403 instead of being
            // answered; WebClient raises that as a WebException carrying the response.
            var jsonp = Assert.Throws<WebException>(() => new WebClient().DownloadString(negotiate + "&callback=page"));
            Assert.Equal(HttpStatusCode.Forbidden, ((HttpWebResponse)jsonp.Response).StatusCode);
        }

        [Fact]
        public void MiddlewareOpenCreatesTheSelectedDevice()
        {
            // An unknown device name returns false rather than throwing.
            Assert.False(_client.Call<bool>("MiddlewareOpen", SessionType.SingleFeed, "NoSuchScanner"));
            Assert.True(_client.Call<bool>("MiddlewareOpen", SessionType.SingleFeed, "ScannerSimulator"));
            _client.WaitFor("serviceEvent", "MiddlewareConnected");
            Assert.True(_client.Call<bool>("IsMiddlewareOpen"));
            // The selected device reports its make once the middleware is open, before any
            // DeviceOpen.
            Assert.Equal("Scanner", (string)_client.Call<JObject>("GetSelectedDevice")["Make"]);
        }

        [Fact]
        public void DeviceOpenConnectsTheSimulator()
        {
            var device = OpenSimulator(SessionType.SingleFeed, true);

            Assert.Equal("Scanner", (string)device["Make"]);
            Assert.Equal("Simulator", (string)device["Model"]);
            Assert.Equal("SIM-0042", (string)device["TerminalNumber"]);
            Assert.True((bool)device["IsOpen"]);
            // The connection is also announced as a status push, after the call returned.
            _client.WaitFor("deviceStatusChanged", "Device Connected");
            Assert.True(_client.Call<bool>("IsDeviceOpen"));
        }

        [Fact]
        public void SingleFeedScanPushesTheCheckWithItsImageStrips()
        {
            OpenSimulator(SessionType.SingleFeed, true);

            // A terminal number other than the open device's fails on the hub side; Task.Result
            // wraps the HubException in an AggregateException, and its ErrorData carries the hub's
            // message. No scan push may follow.
            var error = Assert.Throws<AggregateException>(() => _client.Call<bool>("DeviceStartScanning", "Scanner", "OTHER-TERMINAL"));
            var fault = (JObject)Assert.IsType<HubException>(error.InnerException).ErrorData;
            Assert.Equal("Device not initialized.", (string)fault["Message"]);
            // PushedNames first waits half a second so that a late push would still be seen here.
            Assert.DoesNotContain("singleCheckScanned", _client.PushedNames());

            // With the device's own terminal number the simulator scans one check and pushes it.
            Assert.True(_client.Call<bool>("DeviceStartScanning", "Scanner", "SIM-0042"));
            var item = _client.WaitFor("singleCheckScanned");

            // The pushed MICR must be one of those in the shipped checks file.
            Assert.Contains((string)item["micr"], TestSupport.FileMicrs());
            foreach (var side in new[] { item["front"], item["back"] })
            {
                var strips = ImageStrips(side);
                // Every strip of both sides starts with the same fixed 11-character prefix.
                Assert.All(strips, strip => Assert.Equal("iVBORw0KGgo", strip.Substring(0, 11)));
            }
        }

        [Fact]
        public void BatchScanKeepsEveryCheckForGetItems()
        {
            OpenSimulator(SessionType.Cashletting, false);

            // Waits out the simulator's rescan window after any earlier single scan, then plays
            // the file to its end so that the next batch starts at its first check.
            Thread.Sleep(5100);
            Assert.True(_client.Call<bool>("DeviceStartScanning", "Scanner", "SIM-0042"));
            Assert.True(_client.Call<bool>("DeviceStopScanning", "Scanner", "SIM-0042"));
            // Drains whatever the first pass left queued, so the next GetItems sees only the
            // second pass.
            _client.Call<List<JObject>>("GetItems", SessionType.Cashletting, -1);

            Assert.True(_client.Call<bool>("DeviceStartScanning", "Scanner", "SIM-0042"));
            var items = _client.Call<List<JObject>>("GetItems", SessionType.Cashletting, -1);
            // The whole file comes back in file order, and GetItems removes what it returns, so
            // the next call is empty.
            Assert.Equal(TestSupport.FileMicrs(), items.Select(i => (string)i["micr"]));
            Assert.Empty(_client.Call<List<JObject>>("GetItems", SessionType.Cashletting, -1));

            Assert.True(_client.Call<bool>("DeviceStopScanning", "Scanner", "SIM-0042"));
            // After a stop, the next start replays the file from its first check.
            Assert.True(_client.Call<bool>("DeviceStartScanning", "Scanner", "SIM-0042"));
            // GetScannedItem gives the oldest queued check, and the test expects nothing to be
            // left for GetItems after it.
            var oldest = _client.Call<JObject>("GetScannedItem", SessionType.Cashletting);
            Assert.Equal(TestSupport.FileMicrs()[0], (string)oldest["micr"]);
            Assert.Empty(_client.Call<List<JObject>>("GetItems", SessionType.Cashletting, -1));
        }

        [Fact]
        public void GetImageServesTheCachedSides()
        {
            OpenSimulator(SessionType.SingleFeed, true);
            _client.Call<bool>("DeviceStartScanning", "Scanner", "SIM-0042");
            var item = _client.WaitFor("singleCheckScanned");
            var guid = (string)item["itemGuid"];

            // Side 1 serves the front strips and side 2 the back, the same as pushed with the
            // scan; any other side number or an unknown item GUID gives null.
            Assert.Equal(ImageStrips(item["front"]), ImageStrips(_client.Call<JObject>("GetImage", guid, 1)));
            Assert.Equal(ImageStrips(item["back"]), ImageStrips(_client.Call<JObject>("GetImage", guid, 2)));
            Assert.Null(_client.Call<JObject>("GetImage", guid, 3));
            Assert.Null(_client.Call<JObject>("GetImage", Guid.NewGuid().ToString(), 1));

            var check = XDocument.Load(TestSupport.ChecksFile).Root.Element("Check");
            // Builds an ItemImage straight from the file's first check to show that each side's
            // TiffEncoded gives back exactly the base64 it was built from.
            var sides = new ItemImage(Convert.FromBase64String(check.Element("FrontImage").Value),
                Convert.FromBase64String(check.Element("BackImage").Value), guid, true);
            Assert.Equal(check.Element("FrontImage").Value, sides.Front.TiffEncoded);
            Assert.Equal(check.Element("BackImage").Value, sides.Back.TiffEncoded);
        }

        [Theory]
        [InlineData(SessionType.Cashletting, "{0}")]
        [InlineData(SessionType.RemoteDeposit, "{0}|{1}|{2}|{3}|{4}|{5}")]
        [InlineData(SessionType.SingleFeed, "{0} as is")]
        public void EndorsementTextIsFormattedForTheSession(SessionType sessionType, string endorseText)
        {
            // Taken before any work, as the lower bound for the printed time stamp.
            var before = DateTime.Now;
            var scanner = new EndorsingScanner();
            // The hook hands out this one scanner, as both parts of the device, only for the name
            // EndorsingScanner, and returns null for any other name.
            DeviceFactory.SetCreateHook(name => name == "EndorsingScanner" ? new Abstraction.Library.Device(scanner, scanner) : null);
            try
            {
                Assert.True(_client.Call<bool>("MiddlewareOpen", sessionType, "EndorsingScanner"));
                // DeviceOpen hands the endorsement template to the device; the scanner's
                // StartScanning then asks the hub to format it.
                _client.Call<JObject>("DeviceOpen", sessionType, "EndorsingScanner", true, false, true, endorseText, ExitPocket.Internal);
                if (sessionType == SessionType.RemoteDeposit)
                {
                    // Remote deposit fills its template from these batch fields, which the
                    // expected string below repeats.
                    var rdws = new Rdws { BatchNumber = "B-17", BatchId = 17, TerminalId = 4, SecurityToken = "token", WebServiceUrl = "http://127.0.0.1:9/" };
                    Assert.True(_client.Call<bool>("RdcDeviceStartScanning", rdws, "Endorsing", "END-1"));
                }
                else
                {
                    Assert.True(_client.Call<bool>("DeviceStartScanning", "Endorsing", "END-1"));
                }
            }
            finally
            {
                // Removed in finally so that a failed call still leaves later tests with the
                // normal factory.
                DeviceFactory.SetCreateHook(null);
            }

            // Set at the end of the scanner's StartScanning, so it holds the text the hub
            // formatted for this scan.
            var printed = EndorsingScanner.Formatted;
            var now = DateTime.Now;
            switch (sessionType)
            {
                case SessionType.Cashletting:
                    // Cashletting prints ten digits, four zeros and two digits: the yyMMddHHmmss
                    // stamp with four zeros between the minutes and the seconds.
                    Assert.Matches("^[0-9]{10}0000[0-9]{2}$", printed);
                    // Remove(10, 4) drops characters 10 to 13, the zeros, so a 16-character result
                    // keeps its first ten and last two digits, twelve in all, parsed in the
                    // invariant culture.
                    var stamp = DateTime.ParseExact(printed.Remove(10, 4), "yyMMddHHmmss", CultureInfo.InvariantCulture);
                    // The stamp has whole seconds, so it can fall up to a second before the moment
                    // kept in before; the lower bound allows for that.
                    Assert.InRange(stamp, before.AddSeconds(-1), now);
                    break;
                case SessionType.RemoteDeposit:
                    // The sequence number is whatever comes before the first bar; it is taken from
                    // the output and only checked to be positive.
                    var sequence = printed.Substring(0, printed.IndexOf('|'));
                    Assert.True(int.Parse(sequence) > 0);
                    // The time and date appear as the current culture's short time and as
                    // MM/dd/yy. Both the start and the end moments are tried in case the minute
                    // changed during the call.
                    Assert.Contains(printed, new[] { before, now }.Select(t =>
                        string.Format("{0}|B-17|17|4|{1}|{2}", sequence, t.ToShortTimeString(), t.ToString("MM/dd/yy"))));
                    break;
                default:
                    // A session with no formatting of its own gets its template back unchanged,
                    // placeholder included.
                    Assert.Equal(endorseText, printed);
                    break;
            }
        }

        [Fact]
        public void StopCloseAndDisconnectReportTheirStatus()
        {
            // Without MiddlewareOpen, DeviceOpen gives null and pushes the reason as a status.
            Assert.Null(_client.Call<JObject>("DeviceOpen", SessionType.SingleFeed, "ScannerSimulator", true, false, false, "", ExitPocket.Internal));
            _client.WaitFor("deviceStatusChanged", "Device middleware not initialized.");

            OpenSimulator(SessionType.SingleFeed, true);
            // Stopping when no scan runs still returns true and reports a completed scan.
            Assert.True(_client.Call<bool>("DeviceStopScanning", "Scanner", "SIM-0042"));
            _client.WaitFor("deviceStatusChanged", "Scan operation successfully completed");
            Assert.True(_client.Call<bool>("DeviceClose", "Scanner", "SIM-0042"));
            _client.WaitFor("deviceStatusChanged", "Device closed, ready to reconnect.");
            Assert.True(_client.Call<bool>("IsDeviceClosed"));

            // Disconnects here, and not only in Dispose, so the disconnected push and state can be
            // checked.
            _client.Call<bool>("MiddlewareDisconnect");
            _client.WaitFor("serviceEvent", "MiddlewareDisconnected");
            Assert.False(_client.Call<bool>("IsMiddlewareOpen"));
        }

        [Fact]
        public void MiddlewareDisconnectDisposesEachPartOnce()
        {
            // Each counts its own disposals. The first device holds one only as its second part;
            // the second device holds the same object as both parts.
            var separate = new DisposableScanner();
            var shared = new DisposableScanner();
            foreach (var device in new[] { new Abstraction.Library.Device(new EndorsingScanner(), separate), new Abstraction.Library.Device(shared, shared) })
            {
                // Returns the iteration's device for any name, so the middleware opens whichever
                // device the loop holds.
                DeviceFactory.SetCreateHook(name => device);
                try
                {
                    Assert.True(_client.Call<bool>("MiddlewareOpen", SessionType.SingleFeed, "DisposableScanner"));
                }
                finally
                {
                    DeviceFactory.SetCreateHook(null);
                }
                // Each device is disconnected within its own iteration. The counts below then
                // require one disposal per object, also when both parts are one object.
                Assert.True(_client.Call<bool>("MiddlewareDisconnect"));
            }

            Assert.Equal(1, separate.Disposals);
            Assert.Equal(1, shared.Disposals);
        }

        [Fact]
        public void ShutdownApplicationReachesTheHostProgram()
        {
            var seen = new List<ServiceMessage>();
            // Collects what the hub raises on its static OnServiceEvent, the event the host
            // program listens to.
            ServiceControllerEventDelegate handler = e => seen.Add(e.Event);
            DeviceHub.OnServiceEvent += handler;
            try
            {
                _client.Call<object>("ShutdownApplication");
                _client.WaitFor("serviceEvent", "ShutdownApplication");
            }
            finally
            {
                // Unsubscribed in finally, since the event is static and the handler would
                // otherwise keep collecting in later tests.
                DeviceHub.OnServiceEvent -= handler;
            }

            // Exactly one event reaches the subscriber for the one call.
            Assert.Equal(ServiceMessage.ShutdownApplication, Assert.Single(seen));
        }

        [Fact]
        public void StoppedServiceRefusesCalls()
        {
            HubHost.Instance.Stop();
            try
            {
                // A stopped service answers calls with null and pushes nothing.
                Assert.Null(_client.Call<List<string>>("GetDevices"));
                Assert.DoesNotContain("serviceEvent", _client.PushedNames());
            }
            finally
            {
                // Restarted in finally, because every later test uses the same host.
                HubHost.Instance.Start();
            }

            Assert.NotNull(_client.Call<List<string>>("GetDevices"));
        }
    }

    /// <summary>
    /// A scanner that asks its host to format the endorsement text of each new document, as the
    /// Digital Check driver does.
    /// </summary>
    internal class EndorsingScanner : IDevice, IScanner
    {
        /// <summary>
        /// Static so a test can read the text after the hub's call returned, without holding the
        /// instance.
        /// </summary>
        public static string Formatted { get; private set; }

        /// <summary>
        /// Starts closed; Connect and Close flip it and announce the change.
        /// </summary>
        public bool Closed { get; private set; } = true;
        public bool DeviceInitCloseScanner { get; set; }
        public string TerminalNumber { get { return "END-1"; } }
        public string DeviceMake { get; set; } = "Endorsing";
        public string DeviceModel { get; set; } = "Test";
        public bool IsAPIInstalled { get { return true; } }
        public string SymbolSet { get { return "toa- ?"; } }
        public bool Frank { get; set; }
        public bool Endorse { get; set; }
        public string EndorseText { get; set; }
        public bool SingleFeedMode { get; set; }
        public bool ExitOutsidePocket { get; set; }
        public bool ExitInsidePocketError { get; set; }
        public bool DetectDoubleFeed { get; set; }
        public IManufacturerFeatures ManufacturerFeatures { get { return null; } }
        public EndorsementPosition EndorsementPosition { get; set; }

        public event DeviceEventDelegate OnDeviceEvent;
        /// <summary>
        /// Error, MICR and image subscriptions are dropped by empty accessors, so this scanner
        /// never raises those events.
        /// </summary>
        public event DeviceErrorDelegate OnDeviceErrorEvent { add { } remove { } }
        public event DeviceMicrDelegate OnDeviceMicrEvent { add { } remove { } }
        public event DeviceImageDelegate OnDeviceImageEvent { add { } remove { } }
        public event DeviceFormatEndorseTextDelegate OnDeviceFormatEndorseTextEvent;

        /// <summary>
        /// Raises the connected message for document 0 to the OnDeviceEvent subscriber.
        /// </summary>
        public void Connect()
        {
            Closed = false;
            OnDeviceEvent(new Abstraction.Library.Events.DeviceEvent(0, DeviceMessage.DEVICE_CONNECTED, 0, this));
        }

        /// <summary>
        /// Announces document 7 as new, then raises the format event for the same document with the
        /// template; the subscriber fills in FormattedEndorseText during the call, and the result
        /// is kept in Formatted.
        /// </summary>
        public void StartScanning()
        {
            OnDeviceEvent(new Abstraction.Library.Events.DeviceEvent(7, DeviceMessage.SORTER_NEW_DOCUMENT, 0, this));
            var format = new Abstraction.Library.Events.DeviceFormatEndorseTextEvent(7, EndorseText);
            OnDeviceFormatEndorseTextEvent(format);
            Formatted = format.FormattedEndorseText;
        }

        public void Close()
        {
            Closed = true;
            OnDeviceEvent(new Abstraction.Library.Events.DeviceEvent(0, DeviceMessage.DEVICE_DISCONNECTED, 0, this));
        }

        /// <summary>
        /// Lets subclasses raise any device message for a document they choose.
        /// </summary>
        protected void Raise(DeviceMessage message, int documentId)
        {
            OnDeviceEvent(new Abstraction.Library.Events.DeviceEvent(documentId, message, 0, this));
        }

        /// <summary>
        /// Claims support for every option.
        /// </summary>
        public bool DeviceSupports(string option) { return true; }
        public void Initialize() { }
        public void Reset() { }
        public void Eject() { }
        public void StopScanning() { }
    }

    internal class DisposableScanner : EndorsingScanner, IDisposable
    {
        /// <summary>
        /// How many times Dispose ran on this object.
        /// </summary>
        public int Disposals { get; private set; }

        public void Dispose()
        {
            Disposals++;
        }
    }
}
