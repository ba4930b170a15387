/*
 * Enumerations and the customer record that XmlSerializer reads and writes in the service's
 * tempuri namespace for the Webservice calls. Enum members travel by name, so renaming one changes
 * what is sent and what can be read back.
 */
namespace GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit {
    using System.Xml.Serialization;

    // The remote deposit web service's enumerations and customer record, which the data classes of
    // Webservice.cs use; the service's stand-in compiles this file with Webservice.cs.

    [XmlType(Namespace="http://tempuri.org/")]
    public enum ScanState {
        SsGood,
        SsMicrError,
        /// <summary>
        /// RdwsController presets scan states to this value, so it is what a caller sees when a
        /// call throws.
        /// </summary>
        SsError,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum TransOrigin {
        Unknown,
        Scanner,
        Web,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum AuthResponseCode {
        Unknown,
        Approved,
        Declined,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum PaymentType {
        Unknown,
        Check,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum SettlementType {
        Unknown,
        Image,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum ItemStatus {
        Scanned,
        Rescanned,
        Deleted,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum ExceptionTypes {
        Information,
        Warning,
        /// <summary>
        /// RdwsController.Call tags the exception it builds for a failed call with this type.
        /// </summary>
        Error,
        Security,
    }

    [XmlType(Namespace="http://tempuri.org/")]
    public enum RemoteDepositBatchStatus {
        Open,
        Closed,
    }

    /// <summary>
    /// The customer records that SendItem and RescanItem return when customers are requested.
    /// </summary>
    [XmlType(Namespace="http://tempuri.org/")]
    public class WSCustomer {
        public long CustomerId { get; set; }

        public int EntityId { get; set; }

        public string CustomerNumber { get; set; }

        public string Name { get; set; }

        public string RoutingNumber { get; set; }

        public string AccountNumber { get; set; }
    }
}
