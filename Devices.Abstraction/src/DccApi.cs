namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class DccApi
    {
        public const string _dllName = "libDCCAPI.dylib";
        public const string INIPATH_NO_INI = "NOINI";
        public const string INIPATH_DEFAULT_INI = "BUICSCAN.INI";

        //For dll version 02.00.04 or higher
        public const int IMAGE_BUFFER_SIZE = 1703936; //width * height * BIT_DEPTH(8);
        /// <summary>
        /// StringBuilder arguments marshalled as LPStr need this much capacity set before the call,
        /// because the native side writes into the buffer.
        /// </summary>
        public const int STRING_BUFFER_SIZE = 255;

        //==============================================================================
        //	BUIC SDK Configuration Options
        //==============================================================================

        // The following global parameters can be used with any version of BUIC
                      
        public const int CFG_DEV_OFF                    = 0;    // Disable option
        /// <summary>
        /// Used as the value argument of BUICSetParam for on and off options.
        /// </summary>
        public const int CFG_DEV_ON                     = 1;    // Enable option

        public const int CFG_DEV_DOUBLE_FEED            = 7;    // Double feed Detection on device. 

        public const int CFG_DEV_PRINTER                = 31;   // Printer Configuration Options. Set to CFG_PRINTER_DISABLED or 
                                                                // CFG_PRINTER_SINGLE_LINE or CFG_PRINTER_AGP

        public const int CFG_IJPRINTER_PRINTBMP	        = 33;   // Printing Bitmap? - Default Value: FALSE. Valid Values: TRUE or FALSE.
        public const int CFG_IJPRINTER_BMPFILENAME      = 35;   // Print BitMap filename default value: 'PRTBMP.BMP'

        public const int CFG_MICR_FORMAT                = 57;   // MICR Format

        public const int CFG_IJPRINTER_FONTFILENAME     = 83;   // AGP Font file name default value: 'AGPFONTS.BIN'
        /// <summary>
        /// This is the same parameter id as CFG_IJPRINTER_FONTFILENAME, so setting either one
        /// writes the same setting.
        /// </summary>
        public const int CFG_FONTPATH                   = 83;   // Alternate manufacturing param for setting path to font file.

        public const int CFG_SETUP_BMPLOADONCE          = 106;  // Speedup for AGP script editing.

        public const int CFG_INIPATH                    = 135;  // INI file path, default value 'BUIC.ini'

        public const int CFG_FIRMWAREPATH               = 138;  // Firmware file path, default value 'BUIC.ini'

        public const int CFG_MISC_SCANBATCH_ENABLE      = 160;  // Set/Get parameter value for enabling/disabling the scan batch feature.

        public const int CFG_MISC_SCANNER_TYPE          = 167;  // Which composite is configured to run the scanner and printer (readonly parameter).

        public const int CFG_SCAN_MODE                  = 191;  // Transport mode.
        /// <summary>
        /// This is a value for CFG_SCAN_MODE, not a parameter id, even though it shares the
        /// numbering of the CFG_ ids.
        /// </summary>
        public const int CFG_SCAN_MODE_REVERSE          = 1;    // Transport mode - reverse

        public const int CFG_FRANK_MODE                 = 196;  // Franking mode of the device
        /// <summary>
        /// The values 0 and 1 go with CFG_FRANK_MODE and equal CFG_DEV_OFF and CFG_DEV_ON.
        /// </summary>
        public const int CFG_FRANK_MODE_OFF             = 0;    // Franking is disabled
        public const int CFG_FRANK_MODE_ON              = 1;    // Franking is enabled


        public const int CFG_RO_PRINT_CARTRIDGE_LOADED  = 207;  // INKJET Cartridge Loaded.

        public const int CFG_RO_FRANKER_INSTALLED       = 210;  // Has Franker accessory - Read Only Configuration

        //==============================================================================
        //	Constants
        //==============================================================================

        //Micr Formats
        public const int MICR_FORMAT_ALL_SPACES         = 2;

        //Scanner Type
        public const int SCANNER_TYPE_CX30              = 30;
        /// <summary>
        /// The TS model values equal the model number, for example 400 for the TS400; TS300EBS is
        /// the exception at 314.
        /// </summary>
        public const int SCANNER_TYPE_TS200             = 200;
        public const int SCANNER_TYPE_TS220             = 220;
        public const int SCANNER_TYPE_TS230             = 230;
        public const int SCANNER_TYPE_TS240             = 240;
        public const int SCANNER_TYPE_TS300             = 300;
        public const int SCANNER_TYPE_TS300EBS          = 314;
        public const int SCANNER_TYPE_TS400             = 400;
        public const int SCANNER_TYPE_TS440             = 440;
        public const int SCANNER_TYPE_SB500             = 500;
        public const int SCANNER_TYPE_SB600             = 600;

        //==============================================================================
        //	Functions
        //==============================================================================        
        [DllImport(_dllName, EntryPoint = "BUICInit")]
        public static extern int BUICInit();

        /// <summary>
        /// Each entry point uses the default DllImport settings, so plain string arguments marshal
        /// as ANSI.
        /// </summary>
        [DllImport(_dllName, EntryPoint = "BUICGetParam")]
        public static extern int BUICGetParam(int iParam);

        [DllImport(_dllName, EntryPoint = "BUICSetParam")]
        public static extern int BUICSetParam(int iParam, int iValue);

        [DllImport(_dllName, EntryPoint = "BUICSetParamString")]
        public static extern int BUICSetParamString(int iParameter, [MarshalAs(UnmanagedType.LPStr)] string sString);

        [DllImport(_dllName, EntryPoint = "BUICClearDocument")]
        public static extern int BUICClearDocument();

        [DllImport(_dllName, EntryPoint = "BUICExit")]
        public static extern int BUICExit();

        /// <summary>
        /// The three StringBuilders must each have capacity before the call; the two ref bytes
        /// receive output values.
        /// </summary>
        [DllImport(_dllName, EntryPoint = "BUICGetScannerInfo")]
        public static extern int BUICGetScannerInfo(ref byte pbAdapter, ref byte pbTargetID, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pcVendor, 
                                                    [MarshalAs(UnmanagedType.LPStr)] StringBuilder  pcProduct, [MarshalAs(UnmanagedType.LPStr)] StringBuilder  pcRelease, int iMessageBox);

        /// <summary>
        /// pcSerialNumber receives text, so give it capacity first; the two ref ints receive output
        /// values.
        /// </summary>
        [DllImport(_dllName, EntryPoint = "BUICGetScannerSerialNumber")]
        public static extern int BUICGetScannerSerialNumber([MarshalAs(UnmanagedType.LPStr)] StringBuilder pcSerialNumber, ref int puiDocumentNumber, ref int puiTime);

        [DllImport(_dllName, EntryPoint = "DCCAPIVersion")]
        public static extern int DCCAPIVersion();

        /// <summary>
        /// The four path strings go in as ANSI text. pszMICR receives the MICR line and needs
        /// capacity first; the ref arguments receive results.
        /// </summary>
        [DllImport(_dllName, EntryPoint = "DCCScan")]
        public static extern int DCCScan(string pszFrontTiff, string pszBackTiff, string pszFrontJPEG, string pszBackJPEG, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pszMICR, 
                                         ref int piFinalImageQuality, ref int piFinalContrast, ref DocStatus piDocStatus);

        [DllImport(_dllName, EntryPoint = "DCCGetSinglePageSize")]
        public static extern int DCCGetSinglePageSize(IntPtr pchugeImage);

        [DllImport(_dllName, EntryPoint = "DCCBatchPrintBMP")]
        public static extern int DCCBatchPrintBMP(string pcPrintString, int dwStartPosition, int dwMode, int iStartCOunter, int iIncrement, 
                                                  int iTextHeight, int iLeft, int iTop, int iBold, int iItalic, string szFont);

        [DllImport(_dllName, EntryPoint = "DCCBatchPrintString")]
        public static extern int DCCBatchPrintString(string pcPrintString, int dwStartPosition, int dwMode, int iStartCOunter, int iIncrement);

        //Background status polling to extract and report diagnostics info
        [DllImport(_dllName, EntryPoint = "BUICStatus")]
        public static extern int BUICStatus();

        [DllImport(_dllName, EntryPoint = "BUICStatusDelay")]
        public static extern int BUICStatusDelay(int iIntervalMilliSec, int iTotalDelayMilliSec);

        [DllImport(_dllName, EntryPoint = "GetScannerType")]
        public static extern int GetScannerType();

        [DllImport(_dllName, EntryPoint = "funcTS400SetPrint")]
        public static extern int funcTS400SetPrint(int iParameter, int iStringOffset, string InputString);

        [DllImport(_dllName, EntryPoint = "CheckEndorsementStart")]
        public static extern int CheckEndorsementStart(int iScannerType, int iBMPLength);

        [DllImport(_dllName, EntryPoint = "CheckEndorsementEnd")]
        public static extern int CheckEndorsementEnd(int iScannerType, String BMPFileName);

        [DllImport(_dllName, EntryPoint = "BUICEjectDocument")]
        public static extern int BUICEjectDocument();
    }

    /// <summary>
    /// Values of the BUIC parameters and status that DigitalCheck reads and sets.
    /// </summary>
    public static class BuicApi
    {
        public enum Enable
        {
            OFF = DccApi.CFG_DEV_OFF,
            ON = DccApi.CFG_DEV_ON
        }

        /// <summary>
        /// BUICStatus returns 0 while the transport holds no document.
        /// </summary>
        public enum Status
        {
            NO_DOCUMENT_INSERTED = 0
        }
    }
}
