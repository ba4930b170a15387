/*
 * Service-side copy of a remote deposit check decision: account and routing numbers, MICR fields,
 * amount, payment and settlement types, and the authorization response code.
 */
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class RdwsCheckDecision
    {
        /// <summary>
        /// Leaves every property at its default: null strings, a zero amount and the default enum
        /// values.
        /// </summary>
        public RdwsCheckDecision()
        {
        }

        /// <summary>
        /// Copies each of the eleven properties one for one from the given decision, which must not
        /// be null. Later changes to the source decision do not reach this copy.
        /// </summary>
        public RdwsCheckDecision(CheckDecision checkDecision)
            : this()
        {
            AccountNumber = checkDecision.AccountNumber;
            Amount = checkDecision.Amount;
            AuthResponseCode = checkDecision.AuthResponseCode;
            AuxOnUsField = checkDecision.AuxOnUsField;
            CheckSerialNumber = checkDecision.CheckSerialNumber;
            Micr = checkDecision.Micr;
            OnUsField = checkDecision.OnUsField;
            PaymentType = checkDecision.PaymentType;
            RoutingNumber = checkDecision.RoutingNumber;
            SettlementType = checkDecision.SettlementType;
            TransactionProcessingCode = checkDecision.TransactionProcessingCode;
        }

        public AuthResponseCode AuthResponseCode { get; set; }

        public string AccountNumber { get; set; }

        public decimal Amount { get; set; }

        public string AuxOnUsField { get; set; }

        public string CheckSerialNumber { get; set; }

        public string Micr { get; set; }

        public string OnUsField { get; set; }

        public PaymentType PaymentType { get; set; }

        public string RoutingNumber { get; set; }

        public SettlementType SettlementType { get; set; }

        public string TransactionProcessingCode { get; set; }
    }
}
