/*
 * Sends scanned items and batch queries to the remote deposit web service, using the token,
 * entity, location, terminal and batch held in Rdws. Every public method goes through Call, which
 * creates a fresh Webservice on Rdws.WebServiceUrl, logs the call and its returned exceptions, and
 * converts a thrown exception into one Error entry. Callers therefore judge success by an empty
 * exception array. Out values keep their defaults (null, 0, SsError) when the call throws.
 */
using System;
using System.Diagnostics;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    /// <summary>
    /// Calls the remote deposit web service with the token, entity and batch in Rdws. A call that
    /// fails, on the server or on the way there, comes back as IException entries.
    /// </summary>
    public class RdwsController
    {
        /// <summary>
        /// Passed as the source of this class's AppLog entries.
        /// </summary>
        private const string LogMessagePrefix = "RdwsController";

        public RdwsController()
        {
            // Starts with an empty Rdws, so a call made before its fields are filled sends the
            // default values.
            Rdws = new Rdws();
        }

        public Rdws Rdws { get; set; }

        public bool GetConfig()
        {
            WSConfig config = null;
            // The lambda assigns the local config; C# forbids using a method's own out parameters
            // inside a lambda, hence locals here and in the methods below.
            var exceptions = Call("GetConfig", service => service.GetConfig(Rdws.SecurityToken, Rdws.EntityId, out config));
            if (exceptions.Length > 0)
            {
                return false;
            }

            // Server settings are copied only when the service returned no exceptions.
            ConfigurableFeatures.CopyFromServersideConfig(config);
            return true;
        }

        public void SendItem(Item item, bool bGetCustomers, out long itemServerId, out IException[] itemExceptions, out WSCustomer[] wsCustomers,
            out CheckDecision checkDecision, out ScanState status)
        {
            long id = 0;
            WSCustomer[] customers = null;
            CheckDecision decision = null;
            // Starts as SsError so that a call which throws before the service answers reports an
            // error state, with an id of 0 and null customers and decision.
            ScanState state = ScanState.SsError;
            itemExceptions = Call("SendItem", service => service.SendItem(Rdws.SecurityToken, Rdws.EntityId, Rdws.LocationId, Rdws.TerminalId,
                Rdws.BatchId, Rdws.BatchNumber, Rdws.PaymentOrigin, item.SequenceNumber, item.Micr, TiffOf(item.Front), TiffOf(item.Back),
                bGetCustomers, out id, out customers, out decision, out state));
            itemServerId = id;
            wsCustomers = customers;
            checkDecision = decision;
            status = state;
        }

        public void RescanItem(Item item, bool bGetCustomers, long itemId, string nameOnAccount, string description, string transactionNumber,
            string field1, string field2, string field3, out IException[] exceptions, out WSCustomer[] wsCustomers,
            out CheckDecision checkDecision, out ScanState status)
        {
            WSCustomer[] customers = null;
            CheckDecision decision = null;
            ScanState state = ScanState.SsError;
            exceptions = Call("RescanItem", service => service.RescanItem(Rdws.SecurityToken, Rdws.EntityId, Rdws.BatchId, itemId, item.Micr,
                TiffOf(item.Front), TiffOf(item.Back), nameOnAccount, description, transactionNumber, field1, field2, field3, bGetCustomers,
                out customers, out decision, out state));
            wsCustomers = customers;
            checkDecision = decision;
            status = state;
        }

        public void GetBatch(int batchId, out WSBatch[] batches, out IException[] exceptions)
        {
            WSBatch[] result = null;
            // Uses the batchId argument, unlike GetItemsInBatch, which always queries
            // Rdws.BatchId.
            exceptions = Call("GetBatch", service => service.GetBatch(Rdws.SecurityToken, Rdws.EntityId, batchId, out result));
            batches = result;
        }

        public void GetItemsInBatch(bool includeImages, out ScanRecord[] records, out IException[] exceptions)
        {
            ScanRecord[] result = null;
            exceptions = Call("GetItemsInBatch", service => service.GetItemsInBatch(Rdws.SecurityToken, Rdws.EntityId, Rdws.BatchId, includeImages, out result));
            records = result;
        }

        public bool GetItemImage(long itemServerId, out string[] filecollection, out IException[] exceptions)
        {
            string[] images = null;
            exceptions = Call("GetItemImage", service => service.GetItemImage(Rdws.SecurityToken, Rdws.EntityId, itemServerId, out images));
            filecollection = images;
            // True only when the service returned no exceptions and nothing was thrown.
            return exceptions.Length == 0;
        }

        private static string TiffOf(Image image)
        {
            // A missing image side is sent as a null string.
            return image != null ? image.TiffEncoded : null;
        }

        private IException[] Call(string method, Func<Webservice, IException[]> call)
        {
            AppLog.Log(TraceEventType.Information, LogMessagePrefix, string.Format("Calling {0}... Entity: '{1}', Batch: '{2}'", method, Rdws.EntityId, Rdws.BatchId));
            try
            {
                using (var service = new Webservice(Rdws.WebServiceUrl))
                {
                    // A null answer from the service is treated as no exceptions, so callers can
                    // always read Length.
                    var exceptions = call(service) ?? new IException[0];
                    foreach (var exception in exceptions)
                    {
                        AppLog.Log(TraceEventType.Warning, LogMessagePrefix, string.Format("{0}: {1}", method, exception.ShortMessage));
                    }
                    return exceptions;
                }
            }
            catch (Exception ex)
            {
                AppLog.Log(TraceEventType.Error, LogMessagePrefix, string.Format("{0} failed: {1}", method, ex));
                // The thrown exception is reported in the service's own format, with Module set to
                // the called method's name, so callers handle it like a server-side error.
                return new[]
                {
                    new IException
                    {
                        ExceptionType = ExceptionTypes.Error,
                        Module = method,
                        ShortMessage = ex.Message,
                        FrameworkMessage = ex.ToString()
                    }
                };
            }
        }
    }
}
