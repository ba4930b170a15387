using System;
using System.Collections.Generic;
using Bitmap = System.Drawing.Bitmap;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    /// <summary>
    /// The remote deposit jobs, over SignalR through the hub, against the web service's stand-in.
    /// </summary>
    public class RemoteDepositTests : IClassFixture<RemoteDepositServer>, IDisposable
    {
        private const string Token = "stand-in-token";
        private const int Entity = 42;
        /// <summary>
        /// Static so batch ids keep rising across the class's instances: the first batch is 101,
        /// the next 102.
        /// </summary>
        private static int _lastBatchId = 100;
        private readonly HubClient _client = new HubClient();
        private readonly string _url;

        public RemoteDepositTests(RemoteDepositServer server)
        {
            _url = server.Url;
            // Opened for every test; a test that needs another scanner disconnects it first.
            Assert.True(_client.Call<bool>("MiddlewareOpen", SessionType.Rdc, "ScannerSimulator"));
            _client.Call<JObject>("DeviceOpen", SessionType.Rdc, "ScannerSimulator", true, false, false, "", ExitPocket.Internal);
        }

        public void Dispose()
        {
            _client.Call<bool>("MiddlewareDisconnect");
            _client.Dispose();
        }

        private Rdws NewBatch(string token = Token)
        {
            var batchId = ++_lastBatchId;
            return new Rdws
            {
                SessionType = SessionType.Rdc, WebServiceUrl = _url, SecurityToken = token, EntityId = Entity, LocationId = 3,
                TerminalId = 4, BatchId = batchId, BatchNumber = "B" + batchId, PaymentOrigin = TransOrigin.Scanner
            };
        }

        /// <summary>
        /// One start call per check, and the loop waits for each push before starting the next, so
        /// the list keeps scan order.
        /// </summary>
        private List<JToken> Scan(Rdws rdws, int checks)
        {
            var items = new List<JToken>();
            for (int i = 0; i < checks; i++)
            {
                Assert.True(_client.Call<bool>("RdcDeviceStartScanning", rdws, "Scanner", "SIM-0042"));
                items.Add(_client.WaitFor("rdcSingleCheckScanned"));
            }
            return items;
        }

        private JToken Totals(Rdws rdws)
        {
            // Always queried with the accepted token, not the batch's, so a batch scanned under a
            // wrong token still shows what the server stored.
            return _client.Call<JToken>("RdcGetBatchTotals", Entity, rdws.BatchId, Token, _url);
        }

        /// <summary>
        /// Whether the six strips of two images show the same pixels; the images cut from the
        /// scanner's bytes and from the server's base64 are PNG-encoded differently.
        /// </summary>
        private static bool SamePicture(JToken expected, JToken actual)
        {
            // Strips 1 to 6 are compared in turn, and the first difference ends the comparison.
            for (int i = 1; i <= 6; i++)
            {
                using (var a = new Bitmap(new MemoryStream(Convert.FromBase64String((string)expected["pngByteArraySlice" + i]))))
                using (var b = new Bitmap(new MemoryStream(Convert.FromBase64String((string)actual["pngByteArraySlice" + i]))))
                {
                    // Sizes are compared first, so the pixel loop can read b at every coordinate
                    // of a.
                    if (a.Size != b.Size)
                    {
                        return false;
                    }
                    for (int x = 0; x < a.Width; x++)
                    {
                        for (int y = 0; y < a.Height; y++)
                        {
                            // Compared as ARGB integers, so the alpha channel counts too.
                            if (a.GetPixel(x, y).ToArgb() != b.GetPixel(x, y).ToArgb())
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        [Fact]
        public void SetDeviceConfigTakesTheServedConfiguration()
        {
            // Known values are set first, since ConfigurableFeatures is static and holds whatever
            // an earlier test left.
            ConfigurableFeatures.CheckEndorsement = "OLD {0}";
            ConfigurableFeatures.PiggyBackDetectionConfidence = 7;

            // A wrong token still returns true but leaves the settings as they were.
            Assert.True(_client.Call<bool>("RdcSetDeviceConfig", "wrong-token", Entity, _url));
            Assert.Equal("OLD {0}", ConfigurableFeatures.CheckEndorsement);
            Assert.Equal(7, ConfigurableFeatures.PiggyBackDetectionConfidence);

            // With the accepted token, the served settings replace all five.
            Assert.True(_client.Call<bool>("RdcSetDeviceConfig", Token, Entity, _url));
            Assert.Equal("FOR DEPOSIT ONLY {0}", ConfigurableFeatures.CheckEndorsement);
            Assert.Equal(9, ConfigurableFeatures.PiggyBackDetectionConfidence);
            Assert.Equal(6, ConfigurableFeatures.PiggyBackPhotoCellPower);
            Assert.Equal(60, ConfigurableFeatures.PiggyBackTestPosInMillimeters);
            Assert.True(ConfigurableFeatures.PiggyBackDetectionEnable);
        }

        [Fact]
        public void ScannedChecksAreUploadedIntoTheBatch()
        {
            var rdws = NewBatch();
            var pushed = Scan(rdws, 2);

            Assert.All(pushed, item =>
            {
                // Each stored check has a server id above zero and no exceptions, and its decision
                // repeats the scanned MICR.
                Assert.True((long)item["itemServerId"] > 0);
                Assert.Null(item["itemExceptions"].FirstOrDefault());
                Assert.Equal((string)item["micr"], (string)item["checkDecision"]["micr"]);
                // The routing number is the field between the first two t symbols: t111000025t123
                // splits into an empty first part, 111000025 and 123.
                Assert.Equal(((string)item["micr"]).Split('t')[1], (string)item["checkDecision"]["routingNumber"]);
            });
            // The server numbers the checks of a batch one after another.
            Assert.Equal((int)pushed[0]["sequenceNumber"] + 1, (int)pushed[1]["sequenceNumber"]);

            // GetItems given the batch id returns the uploaded items in scan order.
            var items = _client.Call<List<JObject>>("GetItems", SessionType.Rdc, rdws.BatchId);
            Assert.Equal(pushed.Select(i => (long)i["itemServerId"]), items.Select(i => (long)i["itemServerId"]));
        }

        [Fact]
        public void BatchTotalsCountAndSumTheBatch()
        {
            var rdws = NewBatch();
            var pushed = Scan(rdws, 3);

            var totals = Totals(rdws);
            Assert.Equal(3, (int)totals["scannedCount"]);
            Assert.Equal(pushed.Sum(i => (decimal)i["checkDecision"]["amount"]), (decimal)totals["scannedAmount"]);
        }

        [Fact]
        public void ItemsInBatchCacheTheirImagesAndRdcGetImageFetchesOthers()
        {
            var rdws = NewBatch();
            var pushed = Scan(rdws, 2);

            // The batch's records carry the server ids in scan order, and their GUIDs let
            // RdcGetImage find the images the hub cached.
            var data = _client.Call<JObject>("RdcGetItemsInBatch", Entity, rdws.BatchId, Token, _url, true);
            var records = data["scanRecords"].ToList();
            Assert.Equal(pushed.Select(i => (long)i["itemServerId"]), records.Select(r => (long)r["itemId"]));
            // A known GUID with item id 0 is served from the cache. It is compared by pixels
            // because the strips are encoded differently.
            var cached = _client.Call<JObject>("RdcGetImage", (string)records[0]["itemGuid"], 1, Token, Entity, _url, 0);
            Assert.True(SamePicture(pushed[0]["front"], cached));

            var unknownGuid = Guid.NewGuid().ToString();
            // An unknown GUID with a server item id makes the hub fetch the side from the service;
            // with id 0 there is nothing to fetch, and null comes back.
            var fetched = _client.Call<JObject>("RdcGetImage", unknownGuid, 2, Token, Entity, _url, (int)(long)pushed[1]["itemServerId"]);
            Assert.True(SamePicture(pushed[1]["back"], fetched));
            Assert.Null(_client.Call<JObject>("RdcGetImage", unknownGuid, 1, Token, Entity, _url, 0));
        }

        [Fact]
        public void RescanReplacesTheServersItem()
        {
            var rdws = NewBatch();
            var original = Scan(rdws, 1)[0];
            var itemId = (long)original["itemServerId"];

            // Prepares the rescan; RdcRescanItem then sends the replacement check with the payer
            // fields under the original item's id and GUID.
            Assert.True(_client.Call<bool>("RdcDeviceStartRescan", rdws, "Scanner", "SIM-0042"));
            var rescanned = _client.Call<JObject>("RdcRescanItem", rdws, false, itemId, "Jane Payer", "Rent", "TX-9", "f1", "f2", "f3",
                (string)original["itemGuid"]);
            // The server keeps the item id and replaces the item's contents.
            Assert.Equal(itemId, (long)rescanned["itemServerId"]);
            Assert.NotEqual((string)original["micr"], (string)rescanned["micr"]);

            // The batch still holds a single record, now with the new MICR and the six payer
            // fields.
            var record = _client.Call<JObject>("RdcGetItemsInBatch", Entity, rdws.BatchId, Token, _url, true)["scanRecords"].Single();
            Assert.Equal((string)rescanned["micr"], (string)record["decryptedMicr"]);
            Assert.Equal(new[] { "Jane Payer", "Rent", "TX-9", "f1", "f2", "f3" },
                new[] { "nameOnAccount", "description", "transactionNumber", "field1", "field2", "field3" }.Select(f => (string)record[f]));
            var front = _client.Call<JObject>("RdcGetImage", (string)record["itemGuid"], 1, Token, Entity, _url, 0);
            Assert.True(SamePicture(rescanned["front"], front));
            // The stored front is the rescanned one, not the original.
            Assert.False(SamePicture(original["front"], front));
        }

        [Fact]
        public void ACheckThatFailsOnItsWayLeavesTheNextOnesGoing()
        {
            // The constructor's simulator is disconnected first, so the middleware can open the
            // test scanner instead.
            _client.Call<bool>("MiddlewareDisconnect");
            var scanner = new ImagelessFirstScanner();
            DeviceFactory.SetCreateHook(name => name == "ImagelessFirstScanner" ? new Abstraction.Library.Device(scanner, scanner) : null);
            try
            {
                Assert.True(_client.Call<bool>("MiddlewareOpen", SessionType.Rdc, "ImagelessFirstScanner"));
                _client.Call<JObject>("DeviceOpen", SessionType.Rdc, "ImagelessFirstScanner", true, false, false, "", ExitPocket.Internal);
            }
            finally
            {
                DeviceFactory.SetCreateHook(null);
            }

            var rdws = NewBatch();
            // The make and terminal number are the ones ImagelessFirstScanner inherits from
            // EndorsingScanner.
            Assert.True(_client.Call<bool>("RdcDeviceStartScanning", rdws, "Endorsing", "END-1"));
            Assert.True(_client.Call<bool>("RdcDeviceStartScanning", rdws, "Endorsing", "END-1"));
            // WaitFor returns the first rdcSingleCheckScanned push. Document 2 coming first shows
            // that the imageless first check pushed none while the second still went through.
            Assert.Equal(2, (int)_client.WaitFor("rdcSingleCheckScanned")["documentId"]);
        }

        [Fact]
        public void WrongTokenComesBackAsExceptionsAndStoresNothing()
        {
            var rdws = NewBatch("wrong-token");
            var item = Scan(rdws, 1)[0];

            // Under a wrong token the item is still pushed, with server id 0 and the service's
            // refusal as its only exception.
            Assert.Equal(0, (long)item["itemServerId"]);
            Assert.Equal("Invalid security token.", (string)item["itemExceptions"].Single()["shortMessage"]);
            // Totals read with the accepted token find nothing stored in the batch.
            Assert.Equal(0, (int)Totals(rdws)["scannedCount"]);
        }
    }

    /// <summary>
    /// A scanner whose first check comes without its images, as when they could not be read, and
    /// whose later checks bring the images of the shipped file's first check.
    /// </summary>
    internal class ImagelessFirstScanner : EndorsingScanner, IScanner
    {
        /// <summary>
        /// Both sides of every later check use the front image bytes of the file's first check.
        /// </summary>
        private static readonly byte[] CheckImage = Convert.FromBase64String(
            XDocument.Load(TestSupport.ChecksFile).Root.Element("Check").Element("FrontImage").Value);
        /// <summary>
        /// Counts documents from 1, per instance.
        /// </summary>
        private int _documentId;

        /// <summary>
        /// Hides the base class's event, whose accessors drop every handler, so handlers added here
        /// are kept.
        /// </summary>
        public new event DeviceImageDelegate OnDeviceImageEvent;

        /// <summary>
        /// Each call handles one document: it announces the document, sends images only from the
        /// second document on, then marks the document completed.
        /// </summary>
        public new void StartScanning()
        {
            _documentId++;
            Raise(DeviceMessage.SORTER_NEW_DOCUMENT, _documentId);
            // The first document gets no image event, as when its images could not be read.
            if (_documentId > 1)
            {
                OnDeviceImageEvent(new DeviceImageEvent(_documentId, new Abstraction.Library.CheckScan { ImageFrontArray = CheckImage, ImageBackArray = CheckImage }));
            }
            Raise(DeviceMessage.DOC_COMPLETED, _documentId);
        }
    }
}
