/*
 * A SOAP client for the remote deposit web service built on SoapHttpClientProtocol. Each method
 * passes its inputs, in signature order, to Invoke under its own name. Invoke returns an object
 * array in which element 0 is the method's return value (the service's exceptions) and the
 * following elements are the out parameters in declaration order. The SoapDocumentMethod
 * attributes set each call's SOAP action and namespaces. The class is disposable through its base,
 * which is why callers create it in a using block per call.
 */
namespace GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit {
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;

    /// <summary>
    /// SOAP client of the remote deposit web service. Every method answers the service's
    /// exceptions for the call; none means success.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBinding(Name="WebserviceSoap", Namespace="http://tempuri.org/")]
    public class Webservice : SoapHttpClientProtocol {

        /// <summary>
        /// The endpoint comes only from the caller; no default URL is set.
        /// </summary>
        public Webservice(string url) {
            this.Url = url;
        }

        [SoapDocumentMethod("http://tempuri.org/GetConfig", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public IException[] GetConfig(string securityToken, int entityId, out WSConfig config) {
            // The argument array must follow the parameter order of the method's signature, since
            // Invoke pairs the values with the method's parameters by position.
            object[] results = this.Invoke("GetConfig", new object[] { securityToken, entityId });
            config = (WSConfig)results[1];
            return (IException[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/SendItem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public IException[] SendItem(string securityToken, int entityId, int locationId, int terminalId, long batchId, string batchNumber, TransOrigin paymentOrigin,
                int sequenceNumber, string micr, string frontImage, string backImage, bool getCustomers,
                out long itemId, out WSCustomer[] customers, out CheckDecision checkDecision, out ScanState scanState) {
            object[] results = this.Invoke("SendItem", new object[] { securityToken, entityId, locationId, terminalId, batchId, batchNumber, paymentOrigin,
                sequenceNumber, micr, frontImage, backImage, getCustomers });
            // Element 1 is the first out parameter, itemId; customers, decision and scan state
            // follow at elements 2 to 4.
            itemId = (long)results[1];
            customers = (WSCustomer[])results[2];
            checkDecision = (CheckDecision)results[3];
            scanState = (ScanState)results[4];
            return (IException[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/RescanItem", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public IException[] RescanItem(string securityToken, int entityId, long batchId, long itemId, string micr, string frontImage, string backImage,
                string nameOnAccount, string description, string transactionNumber, string field1, string field2, string field3, bool getCustomers,
                out WSCustomer[] customers, out CheckDecision checkDecision, out ScanState scanState) {
            object[] results = this.Invoke("RescanItem", new object[] { securityToken, entityId, batchId, itemId, micr, frontImage, backImage,
                nameOnAccount, description, transactionNumber, field1, field2, field3, getCustomers });
            // RescanItem returns no item id, so customers start at element 1 here.
            customers = (WSCustomer[])results[1];
            checkDecision = (CheckDecision)results[2];
            scanState = (ScanState)results[3];
            return (IException[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetBatch", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public IException[] GetBatch(string securityToken, int entityId, long batchId, out WSBatch[] batches) {
            // batchId is a long on the wire; RdwsController passes an int, which widens
            // implicitly.
            object[] results = this.Invoke("GetBatch", new object[] { securityToken, entityId, batchId });
            batches = (WSBatch[])results[1];
            return (IException[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetItemsInBatch", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public IException[] GetItemsInBatch(string securityToken, int entityId, long batchId, bool includeImages, out ScanRecord[] records) {
            object[] results = this.Invoke("GetItemsInBatch", new object[] { securityToken, entityId, batchId, includeImages });
            records = (ScanRecord[])results[1];
            return (IException[])results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetItemImage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public IException[] GetItemImage(string securityToken, int entityId, long itemId, out string[] images) {
            object[] results = this.Invoke("GetItemImage", new object[] { securityToken, entityId, itemId });
            // One string is returned per image, as the service sends them.
            images = (string[])results[1];
            return (IException[])results[0];
        }
    }
}
