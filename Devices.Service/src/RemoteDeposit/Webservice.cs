#pragma warning disable 1591

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class IException {
        
        private ExceptionTypes exceptionTypeField;
        
        private int errorCodeField;
        
        private string moduleField;
        
        private string shortMessageField;
        
        private string longMessageField;
        
        private string frameworkMessageField;
        
        public ExceptionTypes ExceptionType {
            get {
                return this.exceptionTypeField;
            }
            set {
                this.exceptionTypeField = value;
            }
        }
        
        public int ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        public string Module {
            get {
                return this.moduleField;
            }
            set {
                this.moduleField = value;
            }
        }
        
        public string ShortMessage {
            get {
                return this.shortMessageField;
            }
            set {
                this.shortMessageField = value;
            }
        }
        
        public string LongMessage {
            get {
                return this.longMessageField;
            }
            set {
                this.longMessageField = value;
            }
        }
        
        public string FrameworkMessage {
            get {
                return this.frameworkMessageField;
            }
            set {
                this.frameworkMessageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class WSConfig {
        
        private int entityIdField;
        
        private string viewButtonCaptionField;
        
        private bool enableEndorsementField;
        
        private string endorsementStringField;
        
        private bool showDataEntryField;
        
        private bool showCustomBatchIdField;

        private bool enablePiggyBackField;

        private int piggyBackConfidenceField;

        private int piggyBackPhotoCellField;

        private int piggyBackPositionField;
        
        public int EntityId {
            get {
                return this.entityIdField;
            }
            set {
                this.entityIdField = value;
            }
        }
        
        public string ViewButtonCaption {
            get {
                return this.viewButtonCaptionField;
            }
            set {
                this.viewButtonCaptionField = value;
            }
        }
        
        public bool EnableEndorsement {
            get {
                return this.enableEndorsementField;
            }
            set {
                this.enableEndorsementField = value;
            }
        }
        
        public string EndorsementString {
            get {
                return this.endorsementStringField;
            }
            set {
                this.endorsementStringField = value;
            }
        }
        
        public bool ShowDataEntry {
            get {
                return this.showDataEntryField;
            }
            set {
                this.showDataEntryField = value;
            }
        }
        
        public bool ShowCustomBatchId {
            get {
                return this.showCustomBatchIdField;
            }
            set {
                this.showCustomBatchIdField = value;
            }
        }

        public bool EnablePiggyBack {
            get {
                return this.enablePiggyBackField;
            }
            set {
                this.enablePiggyBackField = value;
            }
        }

        public int PiggyBackConfidence {
            get {
                return this.piggyBackConfidenceField;
            }
            set {
                this.piggyBackConfidenceField = value;
            }
        }

        public int PiggyBackPhotoCell {
            get {
                return this.piggyBackPhotoCellField;
            }
            set {
                this.piggyBackPhotoCellField = value;
            }
        }

        public int PiggyBackPosition {
            get {
                return this.piggyBackPositionField;
            }
            set {
                this.piggyBackPositionField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Bitmap))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Image))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public abstract class MarshalByRefObject {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Bitmap))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public abstract class Image : MarshalByRefObject {
        
        private object tagField;
        
        private ColorPalette paletteField;
        
        public object Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        public ColorPalette Palette {
            get {
                return this.paletteField;
            }
            set {
                this.paletteField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ColorPalette {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Bitmap : Image {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CheckScan {
        
        private int scannerDocIdNumberField;
        
        private bool docCompletedField;
        
        private bool removedField;
        
        private bool bImageRetrievedField;
        
        private int nSequenceField;
        
        private byte[] imageFrontArrayField;
        
        private byte[] imageBackArrayField;
        
        private string rawMICRField;
        
        private Bitmap checkImageField;
        
        private Bitmap backImageField;
        
        public int scannerDocIdNumber {
            get {
                return this.scannerDocIdNumberField;
            }
            set {
                this.scannerDocIdNumberField = value;
            }
        }
        
        public bool DocCompleted {
            get {
                return this.docCompletedField;
            }
            set {
                this.docCompletedField = value;
            }
        }
        
        public bool Removed {
            get {
                return this.removedField;
            }
            set {
                this.removedField = value;
            }
        }
        
        public bool bImageRetrieved {
            get {
                return this.bImageRetrievedField;
            }
            set {
                this.bImageRetrievedField = value;
            }
        }
        
        public int nSequence {
            get {
                return this.nSequenceField;
            }
            set {
                this.nSequenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ImageFrontArray {
            get {
                return this.imageFrontArrayField;
            }
            set {
                this.imageFrontArrayField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ImageBackArray {
            get {
                return this.imageBackArrayField;
            }
            set {
                this.imageBackArrayField = value;
            }
        }
        
        public string rawMICR {
            get {
                return this.rawMICRField;
            }
            set {
                this.rawMICRField = value;
            }
        }
        
        public Bitmap CheckImage {
            get {
                return this.checkImageField;
            }
            set {
                this.checkImageField = value;
            }
        }
        
        public Bitmap BackImage {
            get {
                return this.backImageField;
            }
            set {
                this.backImageField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ScanRecord {
        
        private long itemIdField;
        
        private int entityIdField;
        
        private long customerIdField;
        
        private System.DateTime itemDateTimeField;
        
        private long ownerAppReferenceIdField;
        
        private long batchIdField;
        
        private int terminalIdField;
        
        private int paymentOriginIdField;
        
        private ItemStatus itemStatusField;
        
        private bool isDuplicateField;
        
        private string nameOnAccountField;
        
        private bool isConsumerField;
        
        private string checkNumberField;
        
        private decimal totalAmountField;
        
        private string descriptionField;
        
        private string transactionNumberField;
        
        private string field1Field;
        
        private string field2Field;
        
        private string field3Field;
        
        private bool deletedField;
        
        private byte recognitionStatusField;
        
        private byte amountSourceField;
        
        private byte iQUStatusField;
        
        private bool imageQualityPassField;
        
        private int sequenceNumberField;
        
        private byte rescanCountField;
        
        private byte mICRSourceField;
        
        private string[] imagesField;
        
        private string decryptedMICRField;
        
        private string decryptedRoutingNumberField;
        
        private bool canSaveForReuseField;
        
        private AuthResponseCode authResponseCodeField;
        
        private PaymentType paymentTypeField;
        
        private SettlementType settlementTypeField;
        
        private string onUsFieldField;
        
        private string auxOnUsFieldField;
        
        private string transactionProcessingCodeField;

        private bool bDataEntrySubmittedField;
        
        private bool bImageSentField;
        
        private string customerNumberField;
        
        private CheckScan scanDataField;
        
        public long ItemId {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
            }
        }
        
        public int EntityId {
            get {
                return this.entityIdField;
            }
            set {
                this.entityIdField = value;
            }
        }
        
        public long CustomerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
            }
        }
        
        public System.DateTime ItemDateTime {
            get {
                return this.itemDateTimeField;
            }
            set {
                this.itemDateTimeField = value;
            }
        }
        
        public long OwnerAppReferenceId {
            get {
                return this.ownerAppReferenceIdField;
            }
            set {
                this.ownerAppReferenceIdField = value;
            }
        }
        
        public long BatchId {
            get {
                return this.batchIdField;
            }
            set {
                this.batchIdField = value;
            }
        }
        
        public int TerminalId {
            get {
                return this.terminalIdField;
            }
            set {
                this.terminalIdField = value;
            }
        }
        
        public int PaymentOriginId {
            get {
                return this.paymentOriginIdField;
            }
            set {
                this.paymentOriginIdField = value;
            }
        }
        
        public ItemStatus itemStatus {
            get {
                return this.itemStatusField;
            }
            set {
                this.itemStatusField = value;
            }
        }
        
        public bool IsDuplicate {
            get {
                return this.isDuplicateField;
            }
            set {
                this.isDuplicateField = value;
            }
        }
        
        public string NameOnAccount {
            get {
                return this.nameOnAccountField;
            }
            set {
                this.nameOnAccountField = value;
            }
        }
        
        public bool IsConsumer {
            get {
                return this.isConsumerField;
            }
            set {
                this.isConsumerField = value;
            }
        }
        
        public string CheckNumber {
            get {
                return this.checkNumberField;
            }
            set {
                this.checkNumberField = value;
            }
        }
        
        public decimal TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public string TransactionNumber {
            get {
                return this.transactionNumberField;
            }
            set {
                this.transactionNumberField = value;
            }
        }
        
        public string Field1 {
            get {
                return this.field1Field;
            }
            set {
                this.field1Field = value;
            }
        }
        
        public string Field2 {
            get {
                return this.field2Field;
            }
            set {
                this.field2Field = value;
            }
        }
        
        public string Field3 {
            get {
                return this.field3Field;
            }
            set {
                this.field3Field = value;
            }
        }
        
        public bool Deleted {
            get {
                return this.deletedField;
            }
            set {
                this.deletedField = value;
            }
        }
        
        public byte RecognitionStatus {
            get {
                return this.recognitionStatusField;
            }
            set {
                this.recognitionStatusField = value;
            }
        }
        
        public byte AmountSource {
            get {
                return this.amountSourceField;
            }
            set {
                this.amountSourceField = value;
            }
        }
        
        public byte IQUStatus {
            get {
                return this.iQUStatusField;
            }
            set {
                this.iQUStatusField = value;
            }
        }
        
        public bool ImageQualityPass {
            get {
                return this.imageQualityPassField;
            }
            set {
                this.imageQualityPassField = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return this.sequenceNumberField;
            }
            set {
                this.sequenceNumberField = value;
            }
        }
        
        public byte RescanCount {
            get {
                return this.rescanCountField;
            }
            set {
                this.rescanCountField = value;
            }
        }
        
        public byte MICRSource {
            get {
                return this.mICRSourceField;
            }
            set {
                this.mICRSourceField = value;
            }
        }
        
        public string[] Images {
            get {
                return this.imagesField;
            }
            set {
                this.imagesField = value;
            }
        }
        
        public string DecryptedMICR {
            get {
                return this.decryptedMICRField;
            }
            set {
                this.decryptedMICRField = value;
            }
        }
        
        public string DecryptedRoutingNumber {
            get {
                return this.decryptedRoutingNumberField;
            }
            set {
                this.decryptedRoutingNumberField = value;
            }
        }
        
        public bool CanSaveForReuse {
            get {
                return this.canSaveForReuseField;
            }
            set {
                this.canSaveForReuseField = value;
            }
        }
        
        public AuthResponseCode AuthResponseCode {
            get {
                return this.authResponseCodeField;
            }
            set {
                this.authResponseCodeField = value;
            }
        }
        
        public PaymentType PaymentType {
            get {
                return this.paymentTypeField;
            }
            set {
                this.paymentTypeField = value;
            }
        }
        
        public SettlementType SettlementType {
            get {
                return this.settlementTypeField;
            }
            set {
                this.settlementTypeField = value;
            }
        }
        
        public string OnUsField {
            get {
                return this.onUsFieldField;
            }
            set {
                this.onUsFieldField = value;
            }
        }
        
        public string AuxOnUsField {
            get {
                return this.auxOnUsFieldField;
            }
            set {
                this.auxOnUsFieldField = value;
            }
        }
        
        public string TransactionProcessingCode {
            get {
                return this.transactionProcessingCodeField;
            }
            set {
                this.transactionProcessingCodeField = value;
            }
        }

        public bool bDataEntrySubmitted {
            get {
                return this.bDataEntrySubmittedField;
            }
            set {
                this.bDataEntrySubmittedField = value;
            }
        }
        
        public bool bImageSent {
            get {
                return this.bImageSentField;
            }
            set {
                this.bImageSentField = value;
            }
        }
        
        public string CustomerNumber {
            get {
                return this.customerNumberField;
            }
            set {
                this.customerNumberField = value;
            }
        }
        
        public CheckScan ScanData {
            get {
                return this.scanDataField;
            }
            set {
                this.scanDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class WSBatch {
        private long batchIdField;
        
        private int entityIdField;
        
        private int locationIDField;
        
        private string batchNumberField;
        
        private string descriptionField;
        
        private int terminalIdField;
        
        private RemoteDepositBatchStatus batchStatusIdField;
        
        private System.DateTime createDateTimeField;
        
        private System.DateTime currentStatusDateTimeField;
        
        private int itemCountField;
        
        private decimal itemAmountField;
        
        private int suspectCountField;
        
        private long createdByUserIdField;
        
        private string createdByUserNameField;
        
        private int scannedCountField;
        
        private decimal scannedAmountField;
        
        public long BatchId {
            get {
                return this.batchIdField;
            }
            set {
                this.batchIdField = value;
            }
        }
        
        public int EntityId {
            get {
                return this.entityIdField;
            }
            set {
                this.entityIdField = value;
            }
        }
        
        public int LocationID {
            get {
                return this.locationIDField;
            }
            set {
                this.locationIDField = value;
            }
        }
        
        public string BatchNumber {
            get {
                return this.batchNumberField;
            }
            set {
                this.batchNumberField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public int TerminalId {
            get {
                return this.terminalIdField;
            }
            set {
                this.terminalIdField = value;
            }
        }

        public RemoteDepositBatchStatus BatchStatusId {
            get {
                return this.batchStatusIdField;
            }
            set {
                this.batchStatusIdField = value;
            }
        }
        
        public System.DateTime CreateDateTime {
            get {
                return this.createDateTimeField;
            }
            set {
                this.createDateTimeField = value;
            }
        }
        
        public System.DateTime CurrentStatusDateTime {
            get {
                return this.currentStatusDateTimeField;
            }
            set {
                this.currentStatusDateTimeField = value;
            }
        }
        
        public int ItemCount {
            get {
                return this.itemCountField;
            }
            set {
                this.itemCountField = value;
            }
        }
        
        public decimal ItemAmount {
            get {
                return this.itemAmountField;
            }
            set {
                this.itemAmountField = value;
            }
        }
        
        public int SuspectCount {
            get {
                return this.suspectCountField;
            }
            set {
                this.suspectCountField = value;
            }
        }
        
        public long CreatedByUserId {
            get {
                return this.createdByUserIdField;
            }
            set {
                this.createdByUserIdField = value;
            }
        }
        
        public string CreatedByUserName {
            get {
                return this.createdByUserNameField;
            }
            set {
                this.createdByUserNameField = value;
            }
        }
        
        public int ScannedCount {
            get {
                return this.scannedCountField;
            }
            set {
                this.scannedCountField = value;
            }
        }
        
        public decimal ScannedAmount {
            get {
                return this.scannedAmountField;
            }
            set {
                this.scannedAmountField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class WSPortalSetting {
        
        private int entityIdField;
        
        private int locationIdField;
        
        private bool isATemplateField;
        
        private bool reqTransactionIdField;
        
        private bool reqCustomerIdField;
        
        private bool reqNameField;
        
        private bool reqDLField;
        
        private bool reqSSNField;
        
        private bool reqAddressField;
        
        private bool reqEmailAddressField;
        
        private bool sendCustomerConfirmationEmailField;
        
        private bool sendMerchantConfirmationEmailField;
        
        private string confirmationFromAddressField;
        
        private decimal customAmount1Field;
        
        private string customData1Field;
        
        private decimal customAmount2Field;
        
        private string customData2Field;
        
        private decimal customAmount3Field;
        
        private string customData3Field;
        
        private decimal customAmount4Field;
        
        private string customData4Field;
        
        private string locationIdLabelNameField;
        
        private string transactionIdLabelNameField;
        
        private string transactionIdRegExpressionField;
        
        private string transactionIdErrorMsgField;
        
        private string customerIdLabelNameField;
        
        private string customerIdRegExpressionField;
        
        private string customerIdErrorMsgField;
        
        private string customerData1LabelField;
        
        private bool customerData1RequiredField;
        
        private string customerData1RegExpressionField;
        
        private string customerData1ErrorMsgField;
        
        private string customerData2LabelField;
        
        private bool customerData2RequiredField;
        
        private string customerData2RegExpressionField;
        
        private string customerData2ErrorMsgField;
        
        private string customerData3LabelField;
        
        private bool customerData3RequiredField;
        
        private string customerData3RegExpressionField;
        
        private string customerData3ErrorMsgField;
        
        private string transactionData1LabelField;
        
        private bool transactionData1RequiredField;
        
        private string transactionData1RegExpressionField;
        
        private string transactionData1ErrorMsgField;
        
        private string transactionData2LabelField;
        
        private bool transactionData2RequiredField;
        
        private string transactionData2RegExpressionField;
        
        private string transactionData2ErrorMsgField;
        
        private string transactionData3LabelField;
        
        private bool transactionData3RequiredField;
        
        private string transactionData3RegExpressionField;
        
        private string transactionData3ErrorMsgField;
        
        private short summaryReportDaysField;
        
        private byte transactionSystemModeField;
        
        private short telOptionsField;
        
        private string hPPReferrerField;
        
        private string hPPSuccessURLField;
        
        private string hPPFailureURLField;
        
        private string hPPStyleField;
        
        private bool merchantHandlesReceiptField;
        
        private bool postResponseField;
        
        public int EntityId {
            get {
                return this.entityIdField;
            }
            set {
                this.entityIdField = value;
            }
        }
        
        public int LocationId {
            get {
                return this.locationIdField;
            }
            set {
                this.locationIdField = value;
            }
        }
        
        public bool IsATemplate {
            get {
                return this.isATemplateField;
            }
            set {
                this.isATemplateField = value;
            }
        }
        
        public bool ReqTransactionId {
            get {
                return this.reqTransactionIdField;
            }
            set {
                this.reqTransactionIdField = value;
            }
        }
        
        public bool ReqCustomerId {
            get {
                return this.reqCustomerIdField;
            }
            set {
                this.reqCustomerIdField = value;
            }
        }
        
        public bool ReqName {
            get {
                return this.reqNameField;
            }
            set {
                this.reqNameField = value;
            }
        }
        
        public bool ReqDL {
            get {
                return this.reqDLField;
            }
            set {
                this.reqDLField = value;
            }
        }
        
        public bool ReqSSN {
            get {
                return this.reqSSNField;
            }
            set {
                this.reqSSNField = value;
            }
        }
        
        public bool ReqAddress {
            get {
                return this.reqAddressField;
            }
            set {
                this.reqAddressField = value;
            }
        }
        
        public bool ReqEmailAddress {
            get {
                return this.reqEmailAddressField;
            }
            set {
                this.reqEmailAddressField = value;
            }
        }
        
        public bool SendCustomerConfirmationEmail {
            get {
                return this.sendCustomerConfirmationEmailField;
            }
            set {
                this.sendCustomerConfirmationEmailField = value;
            }
        }
        
        public bool SendMerchantConfirmationEmail {
            get {
                return this.sendMerchantConfirmationEmailField;
            }
            set {
                this.sendMerchantConfirmationEmailField = value;
            }
        }
        
        public string ConfirmationFromAddress {
            get {
                return this.confirmationFromAddressField;
            }
            set {
                this.confirmationFromAddressField = value;
            }
        }
        
        public decimal CustomAmount1 {
            get {
                return this.customAmount1Field;
            }
            set {
                this.customAmount1Field = value;
            }
        }
        
        public string CustomData1 {
            get {
                return this.customData1Field;
            }
            set {
                this.customData1Field = value;
            }
        }
        
        public decimal CustomAmount2 {
            get {
                return this.customAmount2Field;
            }
            set {
                this.customAmount2Field = value;
            }
        }
        
        public string CustomData2 {
            get {
                return this.customData2Field;
            }
            set {
                this.customData2Field = value;
            }
        }
        
        public decimal CustomAmount3 {
            get {
                return this.customAmount3Field;
            }
            set {
                this.customAmount3Field = value;
            }
        }
        
        public string CustomData3 {
            get {
                return this.customData3Field;
            }
            set {
                this.customData3Field = value;
            }
        }
        
        public decimal CustomAmount4 {
            get {
                return this.customAmount4Field;
            }
            set {
                this.customAmount4Field = value;
            }
        }
        
        public string CustomData4 {
            get {
                return this.customData4Field;
            }
            set {
                this.customData4Field = value;
            }
        }
        
        public string LocationIdLabelName {
            get {
                return this.locationIdLabelNameField;
            }
            set {
                this.locationIdLabelNameField = value;
            }
        }
        
        public string TransactionIdLabelName {
            get {
                return this.transactionIdLabelNameField;
            }
            set {
                this.transactionIdLabelNameField = value;
            }
        }
        
        public string TransactionIdRegExpression {
            get {
                return this.transactionIdRegExpressionField;
            }
            set {
                this.transactionIdRegExpressionField = value;
            }
        }
        
        public string TransactionIdErrorMsg {
            get {
                return this.transactionIdErrorMsgField;
            }
            set {
                this.transactionIdErrorMsgField = value;
            }
        }
        
        public string CustomerIdLabelName {
            get {
                return this.customerIdLabelNameField;
            }
            set {
                this.customerIdLabelNameField = value;
            }
        }
        
        public string CustomerIdRegExpression {
            get {
                return this.customerIdRegExpressionField;
            }
            set {
                this.customerIdRegExpressionField = value;
            }
        }
        
        public string CustomerIdErrorMsg {
            get {
                return this.customerIdErrorMsgField;
            }
            set {
                this.customerIdErrorMsgField = value;
            }
        }
        
        public string CustomerData1Label {
            get {
                return this.customerData1LabelField;
            }
            set {
                this.customerData1LabelField = value;
            }
        }
        
        public bool CustomerData1Required {
            get {
                return this.customerData1RequiredField;
            }
            set {
                this.customerData1RequiredField = value;
            }
        }
        
        public string CustomerData1RegExpression {
            get {
                return this.customerData1RegExpressionField;
            }
            set {
                this.customerData1RegExpressionField = value;
            }
        }
        
        public string CustomerData1ErrorMsg {
            get {
                return this.customerData1ErrorMsgField;
            }
            set {
                this.customerData1ErrorMsgField = value;
            }
        }
        
        public string CustomerData2Label {
            get {
                return this.customerData2LabelField;
            }
            set {
                this.customerData2LabelField = value;
            }
        }
        
        public bool CustomerData2Required {
            get {
                return this.customerData2RequiredField;
            }
            set {
                this.customerData2RequiredField = value;
            }
        }
        
        public string CustomerData2RegExpression {
            get {
                return this.customerData2RegExpressionField;
            }
            set {
                this.customerData2RegExpressionField = value;
            }
        }
        
        public string CustomerData2ErrorMsg {
            get {
                return this.customerData2ErrorMsgField;
            }
            set {
                this.customerData2ErrorMsgField = value;
            }
        }
        
        public string CustomerData3Label {
            get {
                return this.customerData3LabelField;
            }
            set {
                this.customerData3LabelField = value;
            }
        }
        
        public bool CustomerData3Required {
            get {
                return this.customerData3RequiredField;
            }
            set {
                this.customerData3RequiredField = value;
            }
        }
        
        public string CustomerData3RegExpression {
            get {
                return this.customerData3RegExpressionField;
            }
            set {
                this.customerData3RegExpressionField = value;
            }
        }
        
        public string CustomerData3ErrorMsg {
            get {
                return this.customerData3ErrorMsgField;
            }
            set {
                this.customerData3ErrorMsgField = value;
            }
        }
        
        public string TransactionData1Label {
            get {
                return this.transactionData1LabelField;
            }
            set {
                this.transactionData1LabelField = value;
            }
        }
        
        public bool TransactionData1Required {
            get {
                return this.transactionData1RequiredField;
            }
            set {
                this.transactionData1RequiredField = value;
            }
        }
        
        public string TransactionData1RegExpression {
            get {
                return this.transactionData1RegExpressionField;
            }
            set {
                this.transactionData1RegExpressionField = value;
            }
        }
        
        public string TransactionData1ErrorMsg {
            get {
                return this.transactionData1ErrorMsgField;
            }
            set {
                this.transactionData1ErrorMsgField = value;
            }
        }
        
        public string TransactionData2Label {
            get {
                return this.transactionData2LabelField;
            }
            set {
                this.transactionData2LabelField = value;
            }
        }
        
        public bool TransactionData2Required {
            get {
                return this.transactionData2RequiredField;
            }
            set {
                this.transactionData2RequiredField = value;
            }
        }
        
        public string TransactionData2RegExpression {
            get {
                return this.transactionData2RegExpressionField;
            }
            set {
                this.transactionData2RegExpressionField = value;
            }
        }
        
        public string TransactionData2ErrorMsg {
            get {
                return this.transactionData2ErrorMsgField;
            }
            set {
                this.transactionData2ErrorMsgField = value;
            }
        }
        
        public string TransactionData3Label {
            get {
                return this.transactionData3LabelField;
            }
            set {
                this.transactionData3LabelField = value;
            }
        }
        
        public bool TransactionData3Required {
            get {
                return this.transactionData3RequiredField;
            }
            set {
                this.transactionData3RequiredField = value;
            }
        }
        
        public string TransactionData3RegExpression {
            get {
                return this.transactionData3RegExpressionField;
            }
            set {
                this.transactionData3RegExpressionField = value;
            }
        }
        
        public string TransactionData3ErrorMsg {
            get {
                return this.transactionData3ErrorMsgField;
            }
            set {
                this.transactionData3ErrorMsgField = value;
            }
        }
        
        public short SummaryReportDays {
            get {
                return this.summaryReportDaysField;
            }
            set {
                this.summaryReportDaysField = value;
            }
        }
        
        public byte TransactionSystemMode {
            get {
                return this.transactionSystemModeField;
            }
            set {
                this.transactionSystemModeField = value;
            }
        }
        
        public short TelOptions {
            get {
                return this.telOptionsField;
            }
            set {
                this.telOptionsField = value;
            }
        }
        
        public string HPPReferrer {
            get {
                return this.hPPReferrerField;
            }
            set {
                this.hPPReferrerField = value;
            }
        }
        
        public string HPPSuccessURL {
            get {
                return this.hPPSuccessURLField;
            }
            set {
                this.hPPSuccessURLField = value;
            }
        }
        
        public string HPPFailureURL {
            get {
                return this.hPPFailureURLField;
            }
            set {
                this.hPPFailureURLField = value;
            }
        }
        
        public string HPPStyle {
            get {
                return this.hPPStyleField;
            }
            set {
                this.hPPStyleField = value;
            }
        }
        
        public bool MerchantHandlesReceipt {
            get {
                return this.merchantHandlesReceiptField;
            }
            set {
                this.merchantHandlesReceiptField = value;
            }
        }
        
        public bool PostResponse {
            get {
                return this.postResponseField;
            }
            set {
                this.postResponseField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CheckDecision {
        
        private AuthResponseCode authResponseCodeField;
        
        private PaymentType paymentTypeField;
        
        private SettlementType settlementTypeField;
        
        private string micrField;
        
        private string onUsFieldField;
        
        private string auxOnUsFieldField;
        
        private string routingNumberField;
        
        private string accountNumberField;
        
        private string checkSerialNumberField;
        
        private string transactionProcessingCodeField;
        
        private decimal amountField;
        
        public AuthResponseCode AuthResponseCode {
            get {
                return this.authResponseCodeField;
            }
            set {
                this.authResponseCodeField = value;
            }
        }
        
        public PaymentType PaymentType {
            get {
                return this.paymentTypeField;
            }
            set {
                this.paymentTypeField = value;
            }
        }
        
        public SettlementType SettlementType {
            get {
                return this.settlementTypeField;
            }
            set {
                this.settlementTypeField = value;
            }
        }
        
        public string Micr {
            get {
                return this.micrField;
            }
            set {
                this.micrField = value;
            }
        }
        
        public string OnUsField {
            get {
                return this.onUsFieldField;
            }
            set {
                this.onUsFieldField = value;
            }
        }
        
        public string AuxOnUsField {
            get {
                return this.auxOnUsFieldField;
            }
            set {
                this.auxOnUsFieldField = value;
            }
        }
        
        public string RoutingNumber {
            get {
                return this.routingNumberField;
            }
            set {
                this.routingNumberField = value;
            }
        }
        
        public string AccountNumber {
            get {
                return this.accountNumberField;
            }
            set {
                this.accountNumberField = value;
            }
        }
        
        public string CheckSerialNumber {
            get {
                return this.checkSerialNumberField;
            }
            set {
                this.checkSerialNumberField = value;
            }
        }
        
        public string TransactionProcessingCode {
            get {
                return this.transactionProcessingCodeField;
            }
            set {
                this.transactionProcessingCodeField = value;
            }
        }
        
        public decimal Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
    }
}

#pragma warning restore 1591
