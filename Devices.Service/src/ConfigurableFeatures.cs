using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR {
  
    /// <summary>
    /// take settings from serverside config files and enable/disable features client side
    /// </summary>
    public static class ConfigurableFeatures {
        public static void CopyFromServersideConfig(WSConfig theConfig)
        {
            // A null config leaves every setting at its current value, which is the field
            // initializer on first use.
            if (theConfig == null) return;
            ViewButtonCaption = theConfig.ViewButtonCaption; 
            CheckEndorsement = theConfig.EndorsementString; 
            ShowDataEntryScreen = theConfig.ShowDataEntry; 
            EnableCheckFranking = theConfig.EnableEndorsement; 
            ShowCustomBatchNumberField = theConfig.ShowCustomBatchId; 
            PiggyBackDetectionEnable = theConfig.EnablePiggyBack; 
            PiggyBackPhotoCellPower = theConfig.PiggyBackPhotoCell; 
            // Every setting is overwritten at once, so a config that omits a value replaces the
            // default with whatever WSConfig holds for it.
            PiggyBackTestPosInMillimeters = theConfig.PiggyBackPosition; 
            PiggyBackDetectionConfidence = theConfig.PiggyBackConfidence;  
        } 

        public static string ViewButtonCaption = "Deposit View"; 
        /// <summary>
        /// The {0} placeholder implies this is used as a format string, so a server string without
        /// it drops that value.
        /// </summary>
        public static string CheckEndorsement = "              DEPOSIT TO ACCOUNT OF NAMED PAYEE  {0}"; 

        public static bool ShowDataEntryScreen; 
        public static bool EnableCheckFranking; 
        public static bool ShowCustomBatchNumberField; 
        public static bool PiggyBackDetectionEnable; 

        public static int PiggyBackPhotoCellPower = 5;         // raising the photocell power increases sensitivity
        public static int PiggyBackTestPosInMillimeters = 50;  // where to test, center is 65, AccuBank B1/2/3 is 104
        public static int PiggyBackDetectionConfidence = 7;   // default confidence is 10.  7 causes some double docs to be read, but kills a LOT of false doubles, but 10 gives lots of false doubles
    }
}
