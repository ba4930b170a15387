// Stand-in for the remote deposit SOAP web service (the real one can't be had here): the web
// methods the project's client calls, keeping batches and items in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;

namespace RemoteDepositStandIn
{
    [XmlRoot(Namespace = "http://tempuri.org/")]
    public class RemoteDepositSettings
    {
        public string SecurityToken { get; set; }

        public List<WSConfig> Configs { get; set; }

        public List<WSCustomer> Customers { get; set; }

        public static RemoteDepositSettings Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return (RemoteDepositSettings)new XmlSerializer(typeof(RemoteDepositSettings)).Deserialize(stream);
            }
        }
    }

    public class RemoteDepositService
    {
        private readonly RemoteDepositSettings _settings;
        private readonly Dictionary<long, WSBatch> _batches = new Dictionary<long, WSBatch>();
        private readonly List<ScanRecord> _items = new List<ScanRecord>();
        private long _lastItemId;

        public RemoteDepositService(RemoteDepositSettings settings)
        {
            _settings = settings;
        }

        public IException[] GetConfig(string securityToken, int entityId, out WSConfig config)
        {
            config = null;
            if (securityToken != _settings.SecurityToken)
            {
                return Refused("GetConfig");
            }

            config = _settings.Configs.FirstOrDefault(c => c.EntityId == entityId);
            return config == null ? Error("GetConfig", "Unknown entity " + entityId) : None;
        }

        public IException[] SendItem(string securityToken, int entityId, int locationId, int terminalId, long batchId, string batchNumber,
            TransOrigin paymentOrigin, int sequenceNumber, string micr, string frontImage, string backImage, bool getCustomers,
            out long itemId, out WSCustomer[] customers, out CheckDecision checkDecision, out ScanState scanState)
        {
            itemId = 0;
            customers = null;
            checkDecision = null;
            scanState = ScanState.SsError;
            if (securityToken != _settings.SecurityToken)
            {
                return Refused("SendItem");
            }

            WSBatch batch;
            if (!_batches.TryGetValue(batchId, out batch))
            {
                batch = new WSBatch
                {
                    BatchId = batchId, EntityId = entityId, LocationID = locationId, BatchNumber = batchNumber, TerminalId = terminalId,
                    BatchStatusId = RemoteDepositBatchStatus.Open, CreateDateTime = DateTime.Now, CurrentStatusDateTime = DateTime.Now
                };
                _batches.Add(batchId, batch);
            }

            var record = new ScanRecord
            {
                ItemId = ++_lastItemId, EntityId = entityId, BatchId = batchId, TerminalId = terminalId, PaymentOriginId = (int)paymentOrigin,
                SequenceNumber = sequenceNumber, ItemDateTime = DateTime.Now, itemStatus = ItemStatus.Scanned, bImageSent = true
            };
            _items.Add(record);
            itemId = record.ItemId;
            return Scan(record, micr, frontImage, backImage, getCustomers, out customers, out checkDecision, out scanState);
        }

        public IException[] RescanItem(string securityToken, int entityId, long batchId, long itemId, string micr, string frontImage, string backImage,
            string nameOnAccount, string description, string transactionNumber, string field1, string field2, string field3, bool getCustomers,
            out WSCustomer[] customers, out CheckDecision checkDecision, out ScanState scanState)
        {
            customers = null;
            checkDecision = null;
            scanState = ScanState.SsError;
            if (securityToken != _settings.SecurityToken)
            {
                return Refused("RescanItem");
            }

            var record = _items.FirstOrDefault(i => i.ItemId == itemId && i.EntityId == entityId && i.BatchId == batchId);
            if (record == null)
            {
                return Error("RescanItem", "Unknown item " + itemId);
            }

            record.NameOnAccount = nameOnAccount;
            record.Description = description;
            record.TransactionNumber = transactionNumber;
            record.Field1 = field1;
            record.Field2 = field2;
            record.Field3 = field3;
            record.bDataEntrySubmitted = true;
            record.RescanCount++;
            record.itemStatus = ItemStatus.Rescanned;
            return Scan(record, micr, frontImage, backImage, getCustomers, out customers, out checkDecision, out scanState);
        }

        public IException[] GetBatch(string securityToken, int entityId, long batchId, out WSBatch[] batches)
        {
            batches = null;
            if (securityToken != _settings.SecurityToken)
            {
                return Refused("GetBatch");
            }

            WSBatch batch;
            if (!_batches.TryGetValue(batchId, out batch) || batch.EntityId != entityId)
            {
                return Error("GetBatch", "Unknown batch " + batchId);
            }

            var items = ItemsIn(entityId, batchId).ToList();
            batch.ScannedCount = items.Count;
            batch.ScannedAmount = items.Sum(i => i.TotalAmount);
            batch.ItemCount = batch.ScannedCount;
            batch.ItemAmount = batch.ScannedAmount;
            batches = new[] { batch };
            return None;
        }

        public IException[] GetItemsInBatch(string securityToken, int entityId, long batchId, bool includeImages, out ScanRecord[] records)
        {
            records = null;
            if (securityToken != _settings.SecurityToken)
            {
                return Refused("GetItemsInBatch");
            }

            records = ItemsIn(entityId, batchId).Select(i => Copy(i, includeImages)).ToArray();
            return None;
        }

        public IException[] GetItemImage(string securityToken, int entityId, long itemId, out string[] images)
        {
            images = null;
            if (securityToken != _settings.SecurityToken)
            {
                return Refused("GetItemImage");
            }

            var record = _items.FirstOrDefault(i => i.ItemId == itemId && i.EntityId == entityId);
            if (record == null)
            {
                return Error("GetItemImage", "Unknown item " + itemId);
            }

            images = record.Images;
            return None;
        }

        private IEnumerable<ScanRecord> ItemsIn(int entityId, long batchId)
        {
            return _items.Where(i => i.EntityId == entityId && i.BatchId == batchId && !i.Deleted);
        }

        /// <summary>
        /// Stores the MICR line and images on the record and decides on the check from its MICR.
        /// </summary>
        private IException[] Scan(ScanRecord record, string micr, string frontImage, string backImage, bool getCustomers,
            out WSCustomer[] customers, out CheckDecision checkDecision, out ScanState scanState)
        {
            checkDecision = ParseMicr(micr);
            record.DecryptedMICR = micr;
            record.Images = new[] { frontImage, backImage };
            record.DecryptedRoutingNumber = checkDecision.RoutingNumber;
            record.CheckNumber = checkDecision.CheckSerialNumber;
            record.OnUsField = checkDecision.OnUsField;
            record.AuxOnUsField = checkDecision.AuxOnUsField;
            record.TotalAmount = checkDecision.Amount;
            record.AuthResponseCode = checkDecision.AuthResponseCode;
            record.PaymentType = checkDecision.PaymentType;
            record.SettlementType = checkDecision.SettlementType;
            record.ImageQualityPass = !string.IsNullOrEmpty(frontImage) && !string.IsNullOrEmpty(backImage);

            var decision = checkDecision;
            scanState = decision.AuthResponseCode == AuthResponseCode.Approved ? ScanState.SsGood : ScanState.SsMicrError;
            customers = getCustomers
                ? _settings.Customers.Where(c => c.EntityId == record.EntityId && c.RoutingNumber == decision.RoutingNumber &&
                                                 c.AccountNumber == decision.AccountNumber).ToArray()
                : null;
            return None;
        }

        /// <summary>
        /// Reads a MICR line in the symbol set "toa- ?" (t transit, o on-us, a amount, - dash):
        /// the routing number stands between the transit symbols, the on-us field after them holds
        /// the account before its on-us symbol and the check serial number after it, an on-us field
        /// before the routing number is the auxiliary one, and the amount field is in cents.
        /// </summary>
        public static CheckDecision ParseMicr(string micr)
        {
            var decision = new CheckDecision { Micr = micr, PaymentType = PaymentType.Check, SettlementType = SettlementType.Image };
            var line = Regex.Match(micr ?? string.Empty, @"^(?<aux>[^t]*)t(?<routing>[0-9-]+)t(?<onus>[^a]*)(a(?<amount>[0-9]+)a)?\s*$");
            if (!line.Success)
            {
                return decision;
            }

            decision.RoutingNumber = line.Groups["routing"].Value.Replace("-", string.Empty);
            decision.AuxOnUsField = line.Groups["aux"].Value.Replace("o", string.Empty).Trim();
            decision.OnUsField = line.Groups["onus"].Value.Trim();
            var onUs = decision.OnUsField.Split(new[] { 'o' }, 2);
            decision.AccountNumber = onUs[0].Replace(" ", string.Empty).Replace("-", string.Empty);
            decision.CheckSerialNumber = onUs.Length > 1 ? onUs[1].Trim() : string.Empty;
            if (decision.CheckSerialNumber.Length == 0)
            {
                decision.CheckSerialNumber = decision.AuxOnUsField;
            }
            if (line.Groups["amount"].Success)
            {
                decision.Amount = decimal.Parse(line.Groups["amount"].Value) / 100m;
            }

            var valid = decision.RoutingNumber.Length == 9 && decision.AccountNumber.Length > 0 && onUs.Length > 1 && !micr.Contains("?");
            decision.AuthResponseCode = valid ? AuthResponseCode.Approved : AuthResponseCode.Declined;
            return decision;
        }

        private static ScanRecord Copy(ScanRecord record, bool includeImages)
        {
            var serializer = new XmlSerializer(typeof(ScanRecord));
            var buffer = new MemoryStream();
            serializer.Serialize(buffer, record);
            buffer.Position = 0;
            var copy = (ScanRecord)serializer.Deserialize(buffer);
            if (!includeImages)
            {
                copy.Images = null;
            }
            return copy;
        }

        private static readonly IException[] None = new IException[0];

        private static IException[] Refused(string method)
        {
            return new[] { new IException { ExceptionType = ExceptionTypes.Security, ErrorCode = 401, Module = method, ShortMessage = "Invalid security token." } };
        }

        private static IException[] Error(string method, string message)
        {
            return new[] { new IException { ExceptionType = ExceptionTypes.Error, ErrorCode = 404, Module = method, ShortMessage = message } };
        }
    }
}
