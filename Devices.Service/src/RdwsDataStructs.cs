/*
 * Plain classes with public settable properties that copy data out of the Remote Deposit service
 * types (scan records, service exceptions, customers and batches) into flat objects. Each class
 * has a parameterless constructor and a converting constructor that chains to it and then copies
 * fields one by one from the service object. RdwsScanRecordData groups converted scan records with
 * the exceptions reported alongside them, wrapping each IException in an RdwsException.
 */
using System.Collections.Generic;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using ScanRecord = GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit.ScanRecord;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    /// <summary>
    /// This class matches the ScanRecord from the Remote Deposit service,
    /// but is flattened into a plain data class
    /// </summary>
    public class RdwsScanRecord
    {
        /// <summary>
        /// The timestamp is local time from DateTime.Now. Because the converting constructor chains
        /// here, DateReceived records when the copy was made and is never taken from the service
        /// record.
        /// </summary>
        public RdwsScanRecord()
        {
            DateReceived = System.DateTime.Now;
        }

        /// <summary>
        /// ItemGuid comes from the caller, not from sr. Every other property is copied field for
        /// field, with names normalised along the way: DecryptedMICR becomes DecryptedMicr,
        /// IQUStatus becomes IquStatus, bDataEntrySubmitted becomes DataEntrySubmitted and
        /// itemStatus becomes ItemStatus. A field added to ScanRecord must be mapped here by hand.
        /// A null sr throws NullReferenceException on the first read.
        /// </summary>
        public RdwsScanRecord(ScanRecord sr, string itemGuid) : this()
        {
            ItemGuid = itemGuid;
            AmountSource = sr.AmountSource;
            AuthResponseCode = sr.AuthResponseCode;
            AuxOnUsField = sr.AuxOnUsField;
            BatchId = sr.BatchId;
            CanSaveForReuse = sr.CanSaveForReuse;
            CheckNumber = sr.CheckNumber;
            CustomerId = sr.CustomerId;
            DecryptedMicr = sr.DecryptedMICR;
            DecryptedRoutingNumber = sr.DecryptedRoutingNumber;
            Deleted = sr.Deleted;
            Description = sr.Description;
            EntityId = sr.EntityId;
            Field1 = sr.Field1;
            Field2 = sr.Field2;
            Field3 = sr.Field3;
            IquStatus = sr.IQUStatus;
            ImageQualityPass = sr.ImageQualityPass;
            IsConsumer = sr.IsConsumer;
            IsDuplicate = sr.IsDuplicate;
            ItemDateTime = sr.ItemDateTime;
            ItemId = sr.ItemId;
            MicrSource = sr.MICRSource;
            NameOnAccount = sr.NameOnAccount;
            OnUsField = sr.OnUsField;
            OwnerAppReferenceId = sr.OwnerAppReferenceId;
            PaymentOriginId = sr.PaymentOriginId;
            PaymentType = sr.PaymentType;
            RecognitionStatus = sr.RecognitionStatus;
            RescanCount = sr.RescanCount;
            SequenceNumber = sr.SequenceNumber;
            SettlementType = sr.SettlementType;
            TerminalId = sr.TerminalId;
            TotalAmount = sr.TotalAmount;
            TransactionNumber = sr.TransactionNumber;
            TransactionProcessingCode = sr.TransactionProcessingCode;
            DataEntrySubmitted = sr.bDataEntrySubmitted;
            ImageSent = sr.bImageSent;
            ItemStatus = sr.itemStatus;
            CustomerNumber = sr.CustomerNumber;
        }

        public string ItemGuid { get; set; }
        /// <summary>
        /// This value is set at construction and is not part of the service record.
        /// </summary>
        public System.DateTime DateReceived { get; set; }
        public byte AmountSource { get; set; }
        public AuthResponseCode AuthResponseCode { get; set; }
        public string AuxOnUsField { get; set; }
        public long BatchId { get; set; }
        public bool CanSaveForReuse { get; set; }
        public string CheckNumber { get; set; }
        public long CustomerId { get; set; }
        public string DecryptedMicr { get; set; }
        public string DecryptedRoutingNumber { get; set; }
        public bool Deleted { get; set; }
        public string Description { get; set; }
        public int EntityId { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public byte IquStatus { get; set; }
        public bool ImageQualityPass { get; set; }
        public bool IsConsumer { get; set; }
        public bool IsDuplicate { get; set; }
        public System.DateTime ItemDateTime { get; set; }
        public long ItemId { get; set; }
        public byte MicrSource { get; set; }
        public string NameOnAccount { get; set; }
        public string OnUsField { get; set; }
        public long OwnerAppReferenceId { get; set; }
        public int PaymentOriginId { get; set; }
        public PaymentType PaymentType { get; set; }
        public byte RecognitionStatus { get; set; }
        public byte RescanCount { get; set; }
        public int SequenceNumber { get; set; }
        public SettlementType SettlementType { get; set; }
        public int TerminalId { get; set; }
        public decimal TotalAmount { get; set; }
        public string TransactionNumber { get; set; }
        public string TransactionProcessingCode { get; set; }
        public bool DataEntrySubmitted { get; set; }
        public bool ImageSent { get; set; }
        public ItemStatus ItemStatus { get; set; }
        public string CustomerNumber { get; set; }
    }

    public class RdwsScanRecordData
    {
        public RdwsScanRecordData()
        {
        }

        /// <summary>
        /// After this constructor both lists are non-null, even when an argument is null. For
        /// example, null records with two exceptions gives an empty ScanRecords list and an
        /// Exceptions list of two. The parameterless constructor leaves both lists null.
        /// </summary>
        public RdwsScanRecordData(IEnumerable<RdwsScanRecord> rdwsScanRecords, IEnumerable<IException> exceptions) : this()
        {
            Exceptions = new List<RdwsException>();
            if (exceptions != null)
            {
                // Each element is wrapped in its own RdwsException. A null element throws inside
                // the RdwsException constructor, when it reads ExceptionType.
                foreach (IException ex in exceptions)
                    Exceptions.Add(new RdwsException(ex));
            }
            // The list starts empty and is replaced by a copy when records are given. The records
            // are enumerated once, into a new list holding the same record references.
            ScanRecords = new List<RdwsScanRecord>();
            if (rdwsScanRecords != null)
                ScanRecords = new List<RdwsScanRecord>(rdwsScanRecords);
        }
        /// <summary>
        /// This is null when the object is built with the parameterless constructor.
        /// </summary>
        public List<RdwsException> Exceptions { get; set; }
        public List<RdwsScanRecord> ScanRecords { get; set; }
    }

    /// <summary>
    /// Client-facing copy of a web service exception.
    /// </summary>
    public class RdwsException
    {
        public RdwsException()
        {
        }

        /// <summary>
        /// All six exception fields are copied. A null exception throws NullReferenceException.
        /// </summary>
        public RdwsException(IException exception) : this()
        {
            ExceptionType = exception.ExceptionType;
            ErrorCode = exception.ErrorCode;
            Module = exception.Module;
            ShortMessage = exception.ShortMessage;
            LongMessage = exception.LongMessage;
            FrameworkMessage = exception.FrameworkMessage;
        }

        public ExceptionTypes ExceptionType { get; set; }
        public int ErrorCode { get; set; }
        public string Module { get; set; }
        public string ShortMessage { get; set; }
        public string LongMessage { get; set; }
        public string FrameworkMessage { get; set; }
    }

    /// <summary>
    /// Client-facing copy of a customer the web service knows for a check's account.
    /// </summary>
    public class RdwsCustomer
    {
        public RdwsCustomer()
        {
        }

        /// <summary>
        /// All six customer fields are copied as they are. A null customer throws
        /// NullReferenceException.
        /// </summary>
        public RdwsCustomer(WSCustomer customer) : this()
        {
            CustomerId = customer.CustomerId;
            EntityId = customer.EntityId;
            CustomerNumber = customer.CustomerNumber;
            Name = customer.Name;
            RoutingNumber = customer.RoutingNumber;
            AccountNumber = customer.AccountNumber;
        }

        public long CustomerId { get; set; }
        public int EntityId { get; set; }
        public string CustomerNumber { get; set; }
        public string Name { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
    }

    /// <summary>
    /// Client-facing totals of a remote deposit batch.
    /// </summary>
    public class RdwsRdcBatchTotals
    {
        public RdwsRdcBatchTotals()
        {
        }

        /// <summary>
        /// Only the scanned count and scanned amount are copied; nothing else from the batch is
        /// kept.
        /// </summary>
        public RdwsRdcBatchTotals(WSBatch batch) : this()
        {
            ScannedCount = batch.ScannedCount;
            ScannedAmount = batch.ScannedAmount;
        }

        public int ScannedCount { get; set; }
        public decimal ScannedAmount { get; set; }
    }
}
