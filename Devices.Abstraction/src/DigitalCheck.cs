namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    using System;
    using System.Text;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Drawing;
    using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;
    using GARDAREN.ZALVATIA.Devices.Tracing.Library;
    using System.Linq;

    /**************************************************************************************************************************************************************************/
    public class DigitalCheck : IDevice, IScanner
    {
        #region Properties

        /// <summary>
        /// Identifies that a scanned document has not yet been identified. Used when it is too early to tie an error to a specific document.
        /// </summary>
        private const int DocumentIdNone = 0;

        /// <summary>
        /// The number of milliseconds to wait for a check document before polling the device again.
        /// </summary>
        private const int WaitForCheckPollIntervalMilliseconds = 500;

        /// <summary>
        /// Holds the user's Personal (Documents) folder.
        /// </summary>
        private static string LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Holds the User Product Directory: {Personal folder}/LanroLor/Devices/
        /// </summary>
        private static string UserProductDirectory = $"{LocalAppData}/{Brand}/Devices/";

        /// <summary>
        /// Holds the DCC Firmware File Path
        /// </summary>
        private static string FirmwareFilePath = UserProductDirectory + FirmwareFileName;

        /// <summary>
        /// Kept as a const so it is usable in the static path initializers above regardless of
        /// their order; the non-const statics initialize in textual order, so LocalAppData is set
        /// before UserProductDirectory reads it.
        /// </summary>
        private const string Brand = "LanroLor";

        /// <summary>
        /// The local DCC firmware path relative to the application. This is copied into UserProductDirectory.
        /// </summary>
        private const string FirmwareFileName = "DCCFIRMWARE.BIN";

        private int _scannerType;

        /// <summary>
        /// Thread that is to be used to scan checks.
        /// </summary>
        private Thread _scanThread;

        private int _documentId;
        
        private bool _closed = true;

        private string _terminalNumber;

        private bool _frank;

        private bool _endorse;

        private string _endorseText;

        private bool _singleFeedMode;

        private bool _exitOutsidePocket;

        private bool _exitInsidePocketError;

        private string _deviceMake = "Digital Check";

        private string _deviceModel;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor that sets the default values (Currently only).
        /// </summary>
        public DigitalCheck()
        {
        }

        #endregion

        #region Interface-Defined Properties

        /// <summary>
        /// Sets if the close command actually will end/start scanning.  
        /// By default the DeviceInitEnd method will not end scanning.
        /// </summary>
        public bool DeviceInitCloseScanner
        {
            get; set;
        }

        /// <summary>
        /// Gets the closed value.
        /// </summary>
        public bool Closed
        {
            get
            {
                Log(TraceEventType.Information, string.Format("Closed returning: '{0}'", this._closed)); 
			    return this._closed; 
            }

            private set
            {
                this._closed = value;
            }
        }

        /// <summary>
        /// Gets the symbol set.
        /// </summary>
        public string SymbolSet
        {
            get
            {
                return ":<;= @";
            }
        }

        /// <summary>
        /// Gets the terminal ID
        /// </summary>
        public string TerminalNumber 
        {
            get
            {
                Log(TraceEventType.Information, string.Format("TerminalNumber returning: '{0}'", this._terminalNumber)); 
			    return this._terminalNumber; 
            }

			private set 
            { 
                this._terminalNumber = value; 
            }
        }

        /// <summary>
        /// Gets or sets if the checks should be franked.
        /// </summary>
        public bool Frank
        {
            get 
            { 
                return this._frank; 
            }

            set
            {
                this._frank = value;
                Log(TraceEventType.Information, string.Format("Frank set: '{0}'", this._frank.ToString())); 
            }
        }

        /// <summary>
        /// Gets or sets if the scanned checks should be endorsed.
        /// </summary>
        public bool Endorse 
        {
            get 
            { 
                return this._endorse; 
            }

            set
            {
                this._endorse = value;
                Log(TraceEventType.Information, string.Format("Endorse set: '{0}'", this._endorse.ToString())); 
            }
        }

        /// <summary>
        /// Gets or sets the text that is to be used for endorsement.
        /// </summary>
        public string EndorseText 
        {
            get 
            { 
                Log(TraceEventType.Information, string.Format("EndorseText returning: '{0}'", this._endorseText));
                return this._endorseText;
            }

            set
            {
                this._endorseText = value;
                Log(TraceEventType.Information, string.Format("EndorseText set: '{0}'", this._endorseText));
            }
        }
        
        /// <summary>
        /// Gets or sets how DigitalCheck scanner should scan
        /// checks Single feed(true) or batch feed(false) mode.
        /// </summary>
        public bool SingleFeedMode 
        {
            get 
            { 
                return this._singleFeedMode; 
            }

            set
            {
                this._singleFeedMode = value;
                Log(TraceEventType.Information, string.Format("SingleFeedMode set: '{0}'", this._singleFeedMode.ToString())); 
            }
        }

        /// <summary>
        /// Gets or sets if checks should be exited outside the pocket.
        /// </summary>
        public bool ExitOutsidePocket 
        {
            get 
            { 
                return this._exitOutsidePocket; 
            }

            set
            {
                this._exitOutsidePocket = value;
                Log(TraceEventType.Information, string.Format("ExitOutsidePocket set: '{0}'", this._exitOutsidePocket.ToString())); 
            }
        }

        /// <summary>
        /// Gets or sets if checks should be exited while inside the pocket as an error.
        /// </summary>
        public bool ExitInsidePocketError 
        {
            get 
            { 
                return this._exitInsidePocketError; 
            }

            set
            {
                this._exitInsidePocketError = value;
                Log(TraceEventType.Information, string.Format("ExitInsidePocketError set: '{0}'", this._exitInsidePocketError.ToString())); 
            }
        }

        /// <summary>
        /// gets the device make
        /// </summary>
        public string DeviceMake 
        {
            get 
            { 
                Log(System.Diagnostics.TraceEventType.Information, "DeviceMake returning: '" + this._deviceMake + "'");
                return this._deviceMake;
            }

            set
            {
                this._deviceMake = value;
                Log(TraceEventType.Information, string.Format("DeviceMake set: '{0}'", this._deviceMake)); 
            }
        }

        /// <summary>
        /// Gets the device model.
        /// </summary>
        public string DeviceModel 
        {
            get 
            {
                Log(System.Diagnostics.TraceEventType.Information, "DeviceModel returning: '" + this._deviceModel + "'");
                return this._deviceModel; 
            }

            set
            {
                this._deviceModel = value;
                Log(TraceEventType.Information, string.Format("DeviceModel set: '{0}'", this._deviceModel)); 
            }
        }

        /// <summary>
        /// Gets if the tsusb2 sys driver is installed
        /// </summary>
        public bool IsAPIInstalled
        {
            get
            {
                // Need to get the drive letter as it may not always be C drive.
                string driveLetter = Path.GetPathRoot(Environment.SystemDirectory);

                Log(TraceEventType.Information, string.Format("DigitalCheck - Checking if USB Driver is installed on System Drive: '{0}'", driveLetter));

                string pathTS32x86 = driveLetter + @"Program Files\TellerScan\Drivers\32-bit\TsUsb2.sys";
                string pathTS64x86 = driveLetter + @"Program Files\TellerScan\Drivers\64-bit\TsUsb2.sys";
                string pathTS32x64 = driveLetter + @"Program Files (x86)\TellerScan\Drivers\32-bit\TsUsb2.sys";
                string pathTS64x64 = driveLetter + @"Program Files (x86)\TellerScan\Drivers\64-bit\TsUsb2.sys";

                // Check for the 32 and 64 bit drivers in both Program Files folders
                if (File.Exists(pathTS32x86) || File.Exists(pathTS64x86) || File.Exists(pathTS32x64) || File.Exists(pathTS64x64))
                {
                    Log(TraceEventType.Information, "DigitalCheck - TsUsb2.sys found");
                    return true;
                }
                else
                {
                    Log(TraceEventType.Information, "DigitalCheck - Unable to find TsUsb2.sys");
                }

                // If we get here it means none of the drivers were found
                return false;
            }
        }

        public bool DetectDoubleFeed { get; set; }
        public IManufacturerFeatures ManufacturerFeatures { get; private set; }

        /// <summary>
        /// Used to support scanners that have an endorser that is already pre-configured to an specific location
        /// </summary>
        public EndorsementPosition EndorsementPosition
        {
            get; set;
        }
        #endregion

        #region Device Events

        /// <summary>
        /// General device event for non-imageprocessing events
        /// <para>Only Raised during the following methods</para>
        /// <para>-Connect</para>
        /// <para>-Disconnect</para>
        /// <para>-StartScanning</para>
        /// <para>-StopScanning</para>
        /// <para>-Scan Document/item  NEW_DOCUMENT </para>
        /// </summary>
        public event DeviceEventDelegate OnDeviceEvent;

        /// <summary>
        /// Micr event is raised every time a micr string is read from the device.
        /// <para>Only Raised when the following methods called.</para>
        /// <para>- StartScanning</para>
        /// </summary>
        public event DeviceMicrDelegate OnDeviceMicrEvent;

        /// <summary>
        /// Image event is raised when a scaned item was either to the front or back hopper.
        /// <para>Only Raised when the following methods called.</para>
        /// <para>- StartScanning</para>
        /// </summary>
        public event DeviceImageDelegate OnDeviceImageEvent;

        /// <summary>
        /// FormatEndorse event is raised when a text is being endorsed. The host might modify the text.
        /// </summary>
        public event DeviceFormatEndorseTextDelegate OnDeviceFormatEndorseTextEvent;

        /// <summary>
        /// Error event is raised when the device is receives a msg from the device that there is a error condition such as cover open.
        /// <para>Only Raised when the following methods called.</para>
        /// <para>-Connect</para>
        /// <para>-Disconnect</para>
        /// <para>-StartScanning</para>
        /// <para>-StopScanning</para>
        /// <para>-Scan Document/item</para>
        /// </summary>
        public event DeviceErrorDelegate OnDeviceErrorEvent;

        #endregion

        #region Initialization Methods

        /// <summary>
        /// Calls the Initialization method of the device.
        /// <remarks>its user responsibility to call this before calling Connect.</remarks>
        /// </summary>
        public void Initialize()
        {
            Log(TraceEventType.Information, "Initialize Called");
        }

        /// <summary>
        /// Calls the OpenDevice method of the device and if succesful calls for the Get Scanner Info and the device returns a valid model will call 
        /// configure device too.
        /// </summary>
        public void Connect()
        {
            Log(TraceEventType.Information, "Connect Called");
            this.CmdConnect();
        }

        #endregion

        #region Action Methods

        /// <summary>
        /// Starts the DCC scan operation.  
        /// </summary>
        public void StartScanning()
        {
            Log(TraceEventType.Information, "StartScanning Called");
            this.CmdStartScanning();
        }

        /// <summary>
        /// Stops the DCC scan operation.
        /// </summary>
        public void StopScanning()
        {
            Log(TraceEventType.Information, "StopScanning Called");
            this.CmdStopScanning();
        }

        #endregion

        #region Device Info Methods

        /// <summary>
        /// Gets if the device supports the functionality.
        /// </summary>
        /// <param name="option">Device option to use.  Ex. FRANK</param>
        /// <returns>Bool denoting true (method supported) or false (method not supported)</returns>
        public bool DeviceSupports(string option)
        {
            // Options not listed below, and the two pocket options, return false.
            bool returnValue = false;

            // Look at the string value of the inputted enumeration and make the proper corrections to overwrite the returnValue
            switch (option.ToUpper())
            {
                case "FRANK":
                    returnValue = true;
                    break;
                case "ENDORSE":
                    returnValue = true;
                    break;
                case "SINGLEFEEDMODE":
                    returnValue = true;
                    break;
                case "POCKETINSIDEERROR":
                    returnValue = false;
                    break;
                case "POCKETOUTSIDE":
                    returnValue = false;
                    break;
                case "DOUBLEFEEDDETECTION":
                    returnValue = true;
                    break;
            }

			Log(TraceEventType.Information, string.Format("DeviceSupports '{0}' returning: '{1}'", option.ToUpper(), returnValue.ToString()));

            return returnValue;
        }

        /// <summary>
        /// Command to set the callback window handler.
        /// </summary>
        /// <param name="hWnd">handler for the callback function also used for the vista title.</param>
        public void SetScannerCallback(System.IntPtr hWnd)
        {
            Log(TraceEventType.Information, "SetScannerCallback Called");
        }

        #endregion
               
        #region Terminating Methods

        public void Close()
        {
            Log(TraceEventType.Information, "Close Called");
            this.CmdClose();
        }

        #endregion

        #region More methods

        /// <summary>
        /// Ejects all documents that may exist in the scanner.
        /// </summary>
        public void Eject()
        {
            Log(TraceEventType.Information, "Eject Called");
            this.CmdEject();
        }

        /// <summary>
        /// Resets the scanner by ejecting all documents in the scanner, 
        /// closing the scanner, reopening the scanner and restarting the 
        /// scan process.
        /// </summary>
        public void Reset()
        {
            Log(TraceEventType.Information, "Reset Called");
            this.CmdEject();
            this.CmdClose();
            this.CmdConnect();
            this.CmdStartScanning();
        }
        #endregion

        #region Device Commands

        /// <summary>
        /// Connect sequence. The INI and firmware paths are set before BUICInit, and each failure
        /// step stops the sequence after its error event. DEVICE_CONNECTED is raised as soon as
        /// init succeeds, before the scanner info and configuration steps, so a later failure there
        /// still leaves _closed false.
        /// </summary>
        private void CmdConnect()
        {
            // Document ids restart from zero on every connect, including the one done by Reset.
            this._documentId = 0; //Reset Global variables

            if (!SetIniFile())
            {
                return;
            }

            if (!SetFirmwareFile())
            {
                return; 
            }

            if (!CheckApiReturn(DccApi.BUICInit(), DocumentIdNone, "BUICInit"))
            {
                return;
            }

            this._closed = false;

		    Log(TraceEventType.Information, string.Format("Firing DeviceEvent: DEVICE_CONNECTED - '{0}'", this._documentId));
            DeviceEvent evnt = new DeviceEvent(DocumentIdNone, DeviceMessage.DEVICE_CONNECTED, 0);
            this.OnDeviceEvent?.Invoke(evnt);

            if (!GetScannerInfo() || !ConfigureDevice())
            {
                return;
            }
        }

        private bool SetIniFile()
        {
            // INI is used to configure properties that are not supported by the native C API
            return SetParamString(DccApi.CFG_INIPATH, GetIniFilePath());
        }

        private bool SetFirmwareFile()
        {
            // Copies the firmware file from the current working directory into the per-user device
            // folder the first time only, and never overwrites an existing copy. File.Copy throws
            // if that folder does not exist or the source file is missing.
            Log(TraceEventType.Information, $"Firmware Path - '{FirmwareFilePath}'");
            if (!File.Exists(FirmwareFilePath))
            {
                Log(TraceEventType.Information, "Firmware File Not Found..  Copying Now.");
                File.Copy(FirmwareFileName, FirmwareFilePath);
                Log(TraceEventType.Information, "Firmware File Not Found..  Copy Complete.");
            }
            // Checked again after the copy, so the device is never pointed at a path that does not
            // exist.
            if (!File.Exists(FirmwareFilePath))
            {
                ReportError(DocumentIdNone, Error_DEVICE.INVALID_PARAMETERS, "Firmware File Not Found");
                Log(TraceEventType.Error, "Firmare File Not Found");
                return false;
            }
            else
            {
                return SetParamString(DccApi.CFG_FIRMWAREPATH, FirmwareFilePath);
            }
        }

        private string GetIniFilePath()
        {
            // Builds the same per-user device folder as UserProductDirectory, e.g.
            // "C:\Users\x\Documents/LanroLor/Devices/BUICSCAN.INI".
            var appData = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var devicesPath = $"{appData}/{Brand}/Devices/";
            var iniFilePath = devicesPath + DccApi.INIPATH_DEFAULT_INI;
            Log(TraceEventType.Information, $"Searching for INI file: ({iniFilePath})");
            if (File.Exists(iniFilePath))
            {
                Log(TraceEventType.Information, $"Using found INI file: ({iniFilePath})");
                return iniFilePath;
            }

            Log(TraceEventType.Information, "INI file not found - not using INI file");
            return DccApi.INIPATH_NO_INI;
        }

        private bool GetScannerInfo()
        {
            byte major = 0;
            byte minor = 0;
            // Capacity 255 sets the buffer size that the native call writes into.
            StringBuilder manufacturer = new StringBuilder(DccApi.STRING_BUFFER_SIZE);
            StringBuilder model = new StringBuilder(DccApi.STRING_BUFFER_SIZE);
            StringBuilder version = new StringBuilder(DccApi.STRING_BUFFER_SIZE);

            if (!CheckApiReturn(DccApi.BUICGetScannerInfo(ref major, ref minor, manufacturer, model, version, 0), DocumentIdNone, "BUICGetScannerInfo"))
            {
                return false;
            }

            Log(TraceEventType.Information, $"Vendor: {manufacturer}");
            this.DeviceModel = model.ToString();
            Log(TraceEventType.Information, $"Firmware Version: {version}");
            Log(TraceEventType.Information, $"API Version: {this.GetApiVersion()}");

            StringBuilder serialNo = new StringBuilder(DccApi.STRING_BUFFER_SIZE);
            int serialNoLength = 0;
            int actLength = 0;
            // The return value of this call is not checked, so a failed read leaves serialNo
            // empty.
            DccApi.BUICGetScannerSerialNumber(serialNo, ref serialNoLength, ref actLength);

            // Matches any model string that contains both "CX" and "30" anywhere, compared
            // case-sensitively.
            if (DeviceModel.IndexOf("CX", StringComparison.Ordinal) >= 0 && DeviceModel.IndexOf("30", StringComparison.Ordinal) >= 0)
            {
                Log(TraceEventType.Information, $"Getting CX30 S/N: {serialNo}");
                // Leading zeros and spaces are removed, e.g. "000123" becomes "123".
                this.TerminalNumber = serialNo.ToString().TrimStart(new[] { '0', ' ' });
                Log(TraceEventType.Information, $"CX30 Terminal Set: {this.TerminalNumber}");
            }
            else
            {
                Log(TraceEventType.Information, $"Getting DCC S/N: {serialNo}");
                // Drops the first five characters of the serial number, e.g. "ABCDE12345" becomes
                // "12345"; a shorter one, or none read, leaves it empty.
                this.TerminalNumber = serialNo.ToString().Substring(Math.Min(5, serialNo.Length));
                Log(TraceEventType.Information, $"DCC Terminal Set: {this.TerminalNumber}");
            }

            // The scanner type read here selects the CX30-only scan mode and the endorsement start
            // positions later on, so it must be read before ConfigureDevice runs.
            this._scannerType = GetParam(DccApi.CFG_MISC_SCANNER_TYPE);
            Log(TraceEventType.Information, $"Scanner Type: {_scannerType}");

            return true;
        }

        /// <summary>
        /// Splits the integer API version into its hundreds and its remainder, e.g. 305 gives "3.5"
        /// and 412 gives "4.12".
        /// </summary>
        private string GetApiVersion()
        {
            int version = DccApi.DCCAPIVersion();
            return $"{(version / 100)}.{(version % 100)}";
        }

        /// <summary>
        /// Applies settings in a fixed order and stops at the first failed SetParam, leaving the
        /// later settings at whatever the device already had. Batching is enabled only when single
        /// feed mode is off and the scanner is not a drop-feed scanner.
        /// </summary>
        private bool ConfigureDevice()
        {
            if (!this.SetParam(DccApi.CFG_DEV_DOUBLE_FEED, (int)BuicApi.Enable.ON))
            {
                return false;
            }
            Log(TraceEventType.Information, "Double feed detection enabled");

            if (!this.SetParam(DccApi.CFG_MICR_FORMAT, DccApi.MICR_FORMAT_ALL_SPACES))
            {
                return false;
            }
            Log(TraceEventType.Information, "MICR format set to MICR_FORMAT_ALL_SPACES");

            var enableBatching = !(SingleFeedMode || this.IsDropFeedScanner());
            if (!this.SetParam(DccApi.CFG_MISC_SCANBATCH_ENABLE, enableBatching ? (int)BuicApi.Enable.ON : (int)BuicApi.Enable.OFF))
            {
                return false;
            }
            Log(TraceEventType.Information, "Batch scanning " + (enableBatching ? "enabled" : "disabled"));

            if (!this.ConfigureScanMode())
            {
                return false;
            }

            if (!this.ConfigureFranking())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The parameter is set only for scanner type 30. Other scanner types skip it and count as
        /// success.
        /// </summary>
        private bool ConfigureScanMode()
        {
            if (this._scannerType != DccApi.SCANNER_TYPE_CX30)
            {
                return true;
            }

            if (!this.SetParam(DccApi.CFG_SCAN_MODE, DccApi.CFG_SCAN_MODE_REVERSE))
            {
                return false;
            }
            Log(TraceEventType.Information, "Scan mode set to CFG_SCAN_MODE_REVERSE for CX30 scanner");

            return true;

        }

        /// <summary>
        /// If franking is requested but the device reports no support, control falls through and
        /// franking is turned off explicitly, so the device never keeps an earlier ON setting.
        /// </summary>
        private bool ConfigureFranking()
        {
            if (this.Frank)
            {
                if (this.GetParam(DccApi.CFG_RO_FRANKER_INSTALLED) == (int)BuicApi.Enable.ON)
                {
                    Log(TraceEventType.Information, "Device supports franking");

                    if (!this.SetParam(DccApi.CFG_FRANK_MODE, (int)BuicApi.Enable.ON))
                    {
                        return false;
                    }
                    Log(TraceEventType.Information, "Franking enabled");

                    return true;
                }

                Log(TraceEventType.Information, "Device does not support franking");
            }

            if (!this.SetParam(DccApi.CFG_FRANK_MODE, (int)BuicApi.Enable.OFF))
            {
                return false;
            }
            Log(TraceEventType.Information, "Franking disabled");

            return true;
        }

        private void CmdStartScanning()
        {
            // Only one scan thread at a time; a repeat call is ignored while one is running.
            if (this._scanThread != null)
            {
                Log(TraceEventType.Information, "StartScanning aborted because scan thread already running");
                return;
            }

            this._scanThread = new Thread(this.ScanChecks)
            {
                Name = "DCC Scan Thread"
            };
            this._scanThread.Start();
            Log(TraceEventType.Information, "Scan thread started");
        }

        private void CmdStopScanning()
        {
            // Abort raises ThreadAbortException on the scan thread. Its finally block may set
            // _scanThread to null at any time, so the thread is taken once and joined from there.
            var scanThread = this._scanThread;
            if (scanThread != null)
            {
                Log(TraceEventType.Information, "Aborting and joining the scan thread");
                scanThread.Abort();
                scanThread.Join();
                this._scanThread = null;
                Log(TraceEventType.Information, "Scan thread stopped");
            }

            // Runs whether or not a thread was running. Empty-feeder and double-feed results from
            // the clear are expected here and are not reported; any other negative code raises an
            // error event with document id 0.
            int retVal = DccApi.BUICClearDocument();
            if (retVal != (int)ReturnCode.B1000_NO_CHEQUES && retVal != (int)ReturnCode.B1000_DOUBLE_FEED)
            {
                CheckApiReturn(retVal, DocumentIdNone, "BUICClearDocument");
            }
        }

        private void CmdClose()
        {
            // Scanning is stopped before BUICExit so the scan thread does not call into the API
            // after it has exited. _closed stays false if the exit call fails.
            this.CmdStopScanning();

            if (CheckApiReturn(DccApi.BUICExit(), DocumentIdNone, "BUICExit"))
            {
                this._closed = true;

                Log(TraceEventType.Information, "Firing DeviceEvent: DEVICE_DISCONNECTED");
                var evnt = new DeviceEvent(DocumentIdNone, DeviceMessage.DEVICE_DISCONNECTED, 0, this);
                this.OnDeviceEvent(evnt);
            }
        }

        private void CmdEject()
        {
            if (CheckApiReturn(DccApi.BUICEjectDocument(), DocumentIdNone, "BUICEjectDocument"))
            {
                Log(TraceEventType.Information, "Document ejected");
            }
        }

        #endregion

        /// <summary>
        /// Body of the scan thread. It polls the device until a document arrives, raises
        /// SORTER_NEW_DOCUMENT, sets endorsement, then scans. In single feed mode it returns after
        /// one document; in batch mode it loops until a call fails. The finally block clears
        /// _scanThread so a later StartScanning can create a new thread.
        /// </summary>
        private void ScanChecks()
        {
            try
            {
                Log(TraceEventType.Information, "Waiting for document");
                bool isFirstCheck = true;

                int status;
                // Success logging is turned off here because this call repeats every poll interval
                // and would flood the log. Any non-negative status keeps the loop going; a
                // negative one is reported as an error and ends the thread.
                while (CheckApiReturn(status = DccApi.BUICStatus(), DocumentIdNone, "BUICStatus", false))
                {
                    if (status == (int)BuicApi.Status.NO_DOCUMENT_INSERTED)
                    {
                        // Waits 500 ms between polls, so a newly inserted check is seen within
                        // about half a second.
                        Thread.Sleep(DigitalCheck.WaitForCheckPollIntervalMilliseconds);
                        continue;
                    }

                    Log(TraceEventType.Information, "Document has been inserted");

                    Log(TraceEventType.Information, $"Firing DeviceEvent: SORTER_NEW_DOCUMENT - '{this._documentId}'");
                    // Pre-increment, so the first document after Connect gets id 1. Id 0 stays
                    // reserved for errors that cannot be tied to a document, and ids keep counting
                    // up across documents until the next Connect.
                    var evnt = new DeviceEvent(++this._documentId, DeviceMessage.SORTER_NEW_DOCUMENT, 0);
                    this.OnDeviceEvent(evnt);
                    // Only the first pass in batch mode sets endorsement; later batch passes
                    // return early inside SetEndorsement.
                    if (!SetEndorsement(isFirstCheck))
                    {
                        return;
                    }
                    isFirstCheck = false;

                    // Short-circuit order matters: the scan runs first, and only then does single
                    // feed mode stop the loop.
                    if (!ScanNextCheck() || SingleFeedMode)
                    {
                        return;
                    }

                    Log(TraceEventType.Information, "Waiting for document");
                }
            }
            catch (ThreadAbortException)
            {
                Log(TraceEventType.Information, "Scan thread has been aborted");
                // Cancels the automatic rethrow of the abort, so the thread ends normally and the
                // finally block still clears _scanThread.
                Thread.ResetAbort();
            }
            finally
            {
                this._scanThread = null;
            }
        }

        private bool ScanNextCheck()
        {
            using (TSImageManager images = new TSImageManager())
            {
                StringBuilder micrBuffer = new StringBuilder(DccApi.STRING_BUFFER_SIZE);
                int micr_size = 0;
                int RovStatus = 0;
                DocStatus DocStat = DocStatus.CreateInstance();

                if (!CheckApiReturn(DccApi.DCCScan(images.FrontAddress, images.BackAddress, null, null, micrBuffer, ref micr_size, ref RovStatus, ref DocStat), this._documentId, "DCCScan"))
                {
                    return false;
                }

                this.ProcessMicr(micrBuffer);

                CheckScan returnScan = new CheckScan();

                returnScan.ScannerDocIdNumber = this._documentId;
                returnScan.ImageFrontArray = images.FrontImage;
                returnScan.ImageBackArray = images.BackImage;
                returnScan.BImageRetrieved = true;

                Log(TraceEventType.Information, string.Format("Firing DeviceImageEvent: '{0}'", returnScan.ScannerDocIdNumber));
                var imageEvent = new DeviceImageEvent(returnScan.ScannerDocIdNumber, returnScan);
                this.OnDeviceImageEvent(imageEvent);

                Log(TraceEventType.Information, $"Firing DeviceEvent: DOC_COMPLETED - '{this._documentId}'");
                var scanCompletedEvent = new DeviceEvent(this._documentId, DeviceMessage.DOC_COMPLETED, 0);
                this.OnDeviceEvent(scanCompletedEvent);
            }

            return true;
        }

        /// <summary>
        /// Endorsement is turned off explicitly when it is not requested, the text is null or
        /// empty, or the device lacks support. Because of this, a setting from an earlier session
        /// never carries over.
        /// </summary>
        private bool SetEndorsement(bool isFirstCheck)
        {
            if (!SingleFeedMode && !isFirstCheck)
            {
                Log(TraceEventType.Information, "Endorsement has already been set for batch feed mode");
                return true;
            }

            if (this.Endorse && !string.IsNullOrEmpty(this.EndorseText))
            {
                if (this.GetParam(DccApi.CFG_RO_PRINT_CARTRIDGE_LOADED) == (int)BuicApi.Enable.ON)
                {
                    Log(TraceEventType.Information, "Device supports endorsement");

                    if (!this.SetParam(DccApi.CFG_DEV_PRINTER, 1))
                    {
                        return false;
                    }
                    Log(TraceEventType.Information, "Endorsement enabled");

                    // Throws ApplicationException for any position other than Left or Right, and
                    // that exception propagates out of the scan thread.
                    var endorsementSettings = EndorsementSettings.CreateEndorsementSettings(this.EndorsementPosition);

                    if (SingleFeedMode || IsDropFeedScanner())
                    {
                        return SetEndorsementDropFeed(endorsementSettings);
                    }
                    else
                    {
                        return SetEndorsementBatchFeed(endorsementSettings);
                    }
                }
                else
                {
                    Log(TraceEventType.Information, "Device does not support endorsement");
                }
            }

            if (!this.SetParam(DccApi.CFG_DEV_PRINTER, (int)BuicApi.Enable.OFF))
            {
                return false;
            }
            Log(TraceEventType.Information, "Endorsement disabled");

            return true;
        }

        private bool SetEndorsementDropFeed(EndorsementSettings endorsementSettings)
        {
            // The text is drawn into the device's endorsement bitmap, which is then printed on
            // each document; "{0}" becomes the device counter as in batch feed.
            string formattedEndorseText = this.EndorseText.Replace("{0}", "%d");
            var formatTextEvent = new DeviceFormatEndorseTextEvent(this._documentId, formattedEndorseText, false);
            this.OnDeviceFormatEndorseTextEvent?.Invoke(formatTextEvent);
            Log(TraceEventType.Information, $"Formatted endorsement text: {formatTextEvent.FormattedEndorseText}");

            if (!CheckApiReturn(DccApi.CheckEndorsementStart(this._scannerType, endorsementSettings.EndorsementBmpLength), this._documentId, "CheckEndorsementStart"))
            {
                return false;
            }

            if (!CheckApiReturn(DccApi.DCCBatchPrintBMP(formatTextEvent.FormattedEndorseText, endorsementSettings.GetEndorsementStartPosition(this._scannerType, formatTextEvent.FormattedEndorseText),
                    endorsementSettings.EndorsementMode, endorsementSettings.EndorsementStartCounter, endorsementSettings.EndorsementIncrement, endorsementSettings.EndorsementTextHeight,
                    endorsementSettings.EndorsementXOffset, endorsementSettings.EndorsementYOffset, endorsementSettings.EndorsementBold, endorsementSettings.EndorsementItalic,
                    endorsementSettings.EndorsementFont), this._documentId, "DCCBatchPrintBMP"))
            {
                return false;
            }

            if (!CheckApiReturn(DccApi.CheckEndorsementEnd(this._scannerType, endorsementSettings.EndorsementBmpFileName), this._documentId, "CheckEndorsementEnd"))
            {
                return false;
            }

            if (!this.SetParamString(DccApi.CFG_IJPRINTER_BMPFILENAME, endorsementSettings.EndorsementBmpFileName))
            {
                return false;
            }

            return this.SetParam(DccApi.CFG_IJPRINTER_PRINTBMP, (int)BuicApi.Enable.ON);
        }

        private bool SetEndorsementBatchFeed(EndorsementSettings endorsementSettings)
        {
            // Every "{0}" becomes "%d" before the text goes to the device, e.g. "DEP {0}" becomes
            // "DEP %d". The host handler may then replace FormattedEndorseText, and the replaced
            // text is what gets printed.
            string formattedEndorseText = this.EndorseText.Replace("{0}", "%d");
            var formatTextEvent = new DeviceFormatEndorseTextEvent(this._documentId, formattedEndorseText, false);
            this.OnDeviceFormatEndorseTextEvent?.Invoke(formatTextEvent);
            Log(TraceEventType.Information, $"Formatted endorsement text: {formatTextEvent.FormattedEndorseText}");

            if (!this.SetParam(DccApi.CFG_SETUP_BMPLOADONCE, 1))
            {
                return false;
            }

            // The start position is computed from the formatted text, after the host handler ran,
            // so it reflects any change the host made.
            if (!CheckApiReturn(DccApi.DCCBatchPrintString(formatTextEvent.FormattedEndorseText, endorsementSettings.GetEndorsementStartPosition(this._scannerType, formatTextEvent.FormattedEndorseText), 0, 1, 1), this._documentId, "DCCBatchPrintString"))
            {
                return false;
            }

            return true;
        }

        private string GetImageFileName(GCHandle hImage)
        {
            return string.Format("MD:{0}", hImage.AddrOfPinnedObject());
        }

        private void ProcessMicr(StringBuilder micrBuffer)
        {
            Log(TraceEventType.Information, $"Firing DeviceMicrEvent: '{this._documentId}'");
            var evnt = new DeviceMicrEvent(this._documentId, micrBuffer.ToString());
            this.OnDeviceMicrEvent(evnt);
        }

        private bool IsDropFeedScanner()
        {
            return (this._scannerType == DccApi.SCANNER_TYPE_CX30
                    || this._scannerType == DccApi.SCANNER_TYPE_SB500
                    || this._scannerType == DccApi.SCANNER_TYPE_SB600);
        }

        private abstract class EndorsementSettings
        {
            public static EndorsementSettings CreateEndorsementSettings(EndorsementPosition endorsementPosition)
            {
                DigitalCheck.Log(TraceEventType.Information, String.Format("Endorsement position is {0}", endorsementPosition.ToString()));
                switch (endorsementPosition)
                {
                    case EndorsementPosition.Left:
                        return new EndorsementSettingsLeft();
                    case EndorsementPosition.Right:
                        return new EndorsementSettingsRight();
                    default:
                        throw new ApplicationException(String.Format("Unsupported EndorsementPosition: {0}", endorsementPosition.ToString()));
                }
            }

            /// <summary>
            /// Shared defaults. Each subclass sets only the bitmap length and the text height.
            /// </summary>
            protected EndorsementSettings()
            {
                // Default values
                this.EndorsementYOffset = 1;
                this.EndorsementMode = 0;
                this.EndorsementStartCounter = 0;
                this.EndorsementIncrement = 1;
                this.EndorsementFont = "Arial";
                this.EndorsementBmpFileName = "DCC_E.BMP";
            }

            public int EndorsementBmpLength { get; set; }

            public int EndorsementTextHeight { get; set; }

            public int EndorsementXOffset { get; set; }

            public int EndorsementYOffset { get; set; }

            public int EndorsementBold { get; set; }

            public int EndorsementItalic { get; set; }

            public int EndorsementMode { get; set; }

            public int EndorsementStartCounter { get; set; }

            public int EndorsementIncrement { get; set; }

            public string EndorsementFont { get; set; }

            public string EndorsementBmpFileName { get; set; }

            public abstract int GetEndorsementStartPosition(int scannerType, string endorsementText);
        }

        private class EndorsementSettingsLeft : EndorsementSettings
        {
            private const int EndorsementStartPosition = 1150;
            private const int EndorsementStartPositionCX30 = 0; // This value was determined via experimentation

            public EndorsementSettingsLeft()
            {
                this.EndorsementBmpLength = 200;
                this.EndorsementTextHeight = 15;
            }

            /// <summary>
            /// Ignores the text. Type 30 starts at 0 and every other type starts at 1150.
            /// </summary>
            public override int GetEndorsementStartPosition(int scannerType, string endorsementText)
            {
                int startPosition = (scannerType == DccApi.SCANNER_TYPE_CX30) ? EndorsementStartPositionCX30 : EndorsementStartPosition;

                DigitalCheck.Log(TraceEventType.Information, String.Format("Endorsement start position is {0}", startPosition));

                return startPosition;
            }
        }

        private class EndorsementSettingsRight : EndorsementSettings
        {
            public EndorsementSettingsRight()
            {
                this.EndorsementBmpLength = 300;
                this.EndorsementTextHeight = 14;
            }

            /// <summary>
            /// Only the exact lengths 16, 25, 27 and 39 have their own positions; every other
            /// length uses the default. For type 30 a longer text starts earlier, e.g. 16
            /// characters start at 800 and 39 at 350. For the other types this is the other way
            /// round, e.g. 16 characters start at 75 and 39 at 550.
            /// </summary>
            public override int GetEndorsementStartPosition(int scannerType, string endorsementText)
            {
                int startPosition;

                if (scannerType == DccApi.SCANNER_TYPE_CX30)
                {
                    switch (endorsementText.Length)
                    {
                        case 16:
                            startPosition = 800;
                            break;
                        case 25:
                            startPosition = 625;
                            break;
                        case 27:
                            startPosition = 600;
                            break;
                        case 39:
                            startPosition = 350;
                            break;
                        default:
                            startPosition = 150;
                            break;
                    }
                }
                else
                {
                    switch (endorsementText.Length)
                    {
                        case 16:
                            startPosition = 75;
                            break;
                        case 25:
                            startPosition = 250;
                            break;
                        case 27:
                            startPosition = 275;
                            break;
                        case 39:
                            startPosition = 550;
                            break;
                        default:
                            startPosition = 750;
                            break;
                    }
                }

                DigitalCheck.Log(TraceEventType.Information, String.Format("Endorsement start position is {0}", startPosition));

                return startPosition;
            }
        }

        /// <summary>
        /// Owns two unmanaged buffers of 1,000,000 bytes each for the front and back images. Both
        /// are freed in Dispose, so the image bytes must be copied out before the using block ends,
        /// as ScanNextCheck does.
        /// </summary>
        internal class TSImageManager : IDisposable
        {
            public const int DEMO_MEM_SIZE_TIF = 1000000;

            IntPtr _front = IntPtr.Zero;
            IntPtr _back = IntPtr.Zero;

            internal TSImageManager()
            {
                _front = Marshal.AllocHGlobal(DEMO_MEM_SIZE_TIF);
                _back = Marshal.AllocHGlobal(DEMO_MEM_SIZE_TIF);
            }

            /// <summary>
            /// The device receives the buffer as "MD:" followed by its address in decimal, e.g.
            /// "MD:1234567".
            /// </summary>
            public string FrontAddress
            {
                get
                {
                    return $"MD:{_front}";
                }
            }

            public string BackAddress
            {
                get
                {
                    return $"MD:{_back}";
                }
            }

            public void Dispose()
            {
                Marshal.FreeHGlobal(_front);
                Marshal.FreeHGlobal(_back);
            }

            protected Image GetImage(IntPtr ptr)
            {
                return Image.FromStream(new MemoryStream(this.GetImageBytes(ptr)));
            }

            protected byte[] GetImageBytes(IntPtr ptr)
            {
                // The copy length comes from the page size the API reports for the buffer, not
                // from the 1,000,000-byte allocation.
                byte[] returnValue = new byte[DccApi.DCCGetSinglePageSize(ptr)];
                Marshal.Copy(ptr, returnValue, 0, returnValue.Length);

                return returnValue;
            }

            /// <summary>
            /// Each read makes a new copy of the buffer, so reading the property twice gives two
            /// separate arrays.
            /// </summary>
            public byte[] FrontImage
            {
                get
                {
                    return this.GetImageBytes(this._front);
                }
            }

            public byte[] BackImage
            {
                get
                {
                    return this.GetImageBytes(this._back);
                }
            }
        }

        #region Utility Methods

        /// <summary>
        /// The raw value is returned without any error check; callers compare it against Enable.ON.
        /// </summary>
        private int GetParam(int parameter)
        {
            int value = DccApi.BUICGetParam(parameter);
            Log(TraceEventType.Information, $"BUICGetParam ({parameter}): {value}");
            return value;
        }

        private bool SetParam(int parameter, int value)
        {
            return CheckApiReturn(DccApi.BUICSetParam(parameter, value), DocumentIdNone, $"BUICSetParam ({parameter}): {value}");
        }

        private bool SetParamString(int parameter, string value)
        {
            return CheckApiReturn(DccApi.BUICSetParamString(parameter, value), DocumentIdNone, $"BUICSetParamString ({parameter}): {value}");
        }

        private static void Log(TraceEventType entryType, string message)
        {
            // Static so that the nested endorsement classes can log under the same "DigitalCheck"
            // source.
            AppLog.Log(entryType, "DigitalCheck", message);
        }

        /// <summary>
        /// Any value of zero or more counts as success, and only negative codes raise an error
        /// event. Status values returned through this method must therefore be non-negative.
        /// </summary>
        private bool CheckApiReturn(int returnCode, int docId, string methodName, bool logSuccess = true)
        {
            if (returnCode >= 0)
            {
                if (logSuccess)
                {
                    Log(TraceEventType.Information, $"{methodName} - SUCCEEDED");
                }
                return true;
            }
            else
            {
                string returnCodeText = this.GetReturnCodeText(returnCode);
                string errorMessage = $"{methodName} - FAILED with error code: {returnCode} ({returnCodeText})";
                Error_DEVICE deviceError = this.MapDeviceError(returnCode);

                this.ReportError(docId, deviceError, errorMessage);
                
                return false;
            }
        }

        /// <summary>
        /// Gets the ReturnCodeText from an Enum
        /// </summary>
        /// <param name="returnCode"></param>
        /// <returns></returns>
        private string GetReturnCodeText(int returnCode)
        {
            // Codes that ReturnCode does not define are shown as their plain number, e.g. "-999".
            if (Enum.IsDefined(typeof(ReturnCode), returnCode))
            {
                return Enum.ToObject(typeof(ReturnCode), returnCode).ToString();
            }
            else
            {
                return returnCode.ToString();
            }
        }

        /// <summary>
        /// Every error is both logged and raised to the host with the given document id, which is 0
        /// when no document is involved.
        /// </summary>
        private void ReportError(int docId, Error_DEVICE deviceError, string errorMessage)
        {
            Log(TraceEventType.Error, errorMessage);
            this.OnDeviceErrorEvent(new DeviceErrorEvent(docId, deviceError, errorMessage));
        }

        private Error_DEVICE MapDeviceError(int errorCode)
        {
            // Codes that ReturnCode does not define fall back to BUIC_ERROR, which maps to
            // UNKNOWN_SORTER_ERROR.
            ReturnCode returnCode = ReturnCode.BUIC_ERROR;

            if (Enum.IsDefined(typeof(ReturnCode), errorCode))
            {
                returnCode = (ReturnCode)Enum.ToObject(typeof(ReturnCode), errorCode);
            }

            switch (returnCode)
            {
                case ReturnCode.B1000_TIME_OUT:
                case ReturnCode.B1000_SCSI_ACQ:
                case ReturnCode.B1000_GET_DOC:
                case ReturnCode.B1000_START_ACQ:
                case ReturnCode.TS2_ERR_NOCONNECTION:
                case ReturnCode.TS2_ERR_OPENDEVICE:
                case ReturnCode.TS2_ERR_DEVID_NOTVALID:
                case ReturnCode.TS2_ERR_DEVICE_NOT_CONNECTED:
                case ReturnCode.E_NO_SCANNER:
                case ReturnCode.BUIC_ERROR_NODEVICE:
                    return Error_DEVICE.COMMUNICATION_FAILURE;
                case ReturnCode.BUIC_ERROR_IMAGE_TYPE:
                case ReturnCode.BUIC_ERROR_BADFILENAME:
                case ReturnCode.BUIC_ERROR_BADPARAM:
                case ReturnCode.TS2_ERR_INVALID_PARAMETER:
                case ReturnCode.BAD_PARAM_ERR:
                    return Error_DEVICE.INVALID_PARAMETERS;
                case ReturnCode.B1000_MAGN_READER:
                case ReturnCode.BAD_MICR:
                    return Error_DEVICE.MICR_READING;
                // An empty feeder has its own category, separate from feed failures.
                case ReturnCode.B1000_NO_CHEQUES:
                    return Error_DEVICE.FEEDER_EMPTY;
                case ReturnCode.B1000_PAPER_JAM:
                case ReturnCode.B1000_DOUBLE_FEED:
                case ReturnCode.B1000_NO_FEED:
                case ReturnCode.B1000_NO_LOOP:
                case ReturnCode.BADINSERT_ERR:
                case ReturnCode.EJECT_ERR:
                    return Error_DEVICE.FEED_FAILURE;
                case ReturnCode.B1000_DANGEROUS:
                case ReturnCode.SCAN_ERRFLASH:
                    return Error_DEVICE.SAFETY;
                case ReturnCode.FIRMWARE_OUT_DATE:
                    return Error_DEVICE.NOT_COMPATIBLE_FW;
                case ReturnCode.TS2_ERR_NOPORTAVAILABLE:
                    return Error_DEVICE.USB;
                default:
                    return Error_DEVICE.UNKNOWN_SORTER_ERROR;
            }
        }

        private enum ReturnCode : int
        {
            NONE = 0, /*!< 0, Operation succeeded.*/
            BUIC_ERROR = -1, /*!< -1, General (unspecified) BUIC error.*/
            BUIC_ERROR_NODEVICE = -2, /*!< -2, Error while trying to find the task manager program.*/
            BUIC_ERROR_OLDMANAGER = -3, /*!< -3, Device failed to respond to manager.  Possibly it has an older device manager.  Please restart device manager.*/
            BUIC_ERROR_ILLEGALMODE = -4, /*!< -4, Mode requested is not allowed at this time.*/
            BUIC_ERROR_NOMANAGER = -5, /*!< -5, Device manager was not active.*/
            BUIC_ERROR_NOINIT = -100, /*!< -100, Program has not been loaded.*/
            BUIC_ERROR_BADJOB = -101, /*!< -101, Invalid scan request.*/
            BUIC_ERROR_BADPARAM = -102, /*!< -102, Invalid parameter.*/
            BUIC_ERROR_BADFILENAME = -103, /*!< -103, Invalid file name.*/
            BUIC_ERROR_IMAGE_TYPE = -104, /*!< -104, Failure creating tiff image.*/
            BUIC_ERROR_FILE_OPEN = -105, /*!< -105, Error opening a file.*/
            BUIC_ERROR_MEMORY_ALLOC = -106, /*!< -106, Error allocating memory.*/
            BUIC_ERROR_FILE_IO = -107, /*!< -107, Error reading or writing to a file.*/
            BUIC_INV_WINDOW = -108, /*!< -108, An invalid window handle was passed.*/
            BUIC_OPEN_WINDOW = -109, /*!< -109, Failed getting the DirectX drawing surface.*/
            BUIC_CREATE_WINDOW = -110, /*!< -110, Failed creating the DirectX drawing surface.*/
            BUIC_CLOSE_WINDOW = -111, /*!< -111, Failed closing the DirectX drawing surface.*/
            BUIC_DISPLAY_IMAGE = -112, /*!< -112, Failed drawing the image.*/
            BUIC_ERROR_MEMORY_DEALLOC = -113, /*!< -113, Error deallocating memory.*/
            E_OPEN_BMP_FILE = -120, /*!< -120, Cannot open bmp file.*/
            E_STRING_TOO_LONG = -122, /*!< -122, The string is too long.*/
            E_TS400_NO_INIT = -123, /*!< -123, TS400WIA.DLL is not initialized at the moment.*/
            BUIC_NOT_INIT = -124, /*!< -124, BUIC is not initialized yet.*/
            E_NO_SCANNER = -125, /*!< -125, There is no scanner to process.*/
            E_NO_DCC_SCANNER = -126, /*!< -126, Scanner not found, Unable to find a valid DCC scanner.*/
            B1000_START_ACQ = -202, /*!< -202, Cannot open scanner driver.*/
            B1000_CLR_ERR = -203, /*!< -203, Cannot clear error.*/
            B1000_BADGE = -204, /*!< -204, Cannot return scanner version. BADGE not found.*/
            B1000_GET_DOC = -205, /*!< -205, Cannot start acquisition.*/
            B1000_SCSI_ACQ = -206, /*!< -206, SCSI communications error.*/
            B1000_TIME_OUT = -207, /*!< -207, Timeout has occurred.*/
            B1000_DMA_TRANSFER = -208, /*!< -208, DMA transfer error.*/
            B1000_MAGN_READER = -209, /*!< -209, Magnetic head failure.*/
            B1000_END_OF_JOB = -210, /*!< -210, Scanner was unable to locate a check.*/
            B1000_SEND_CONFIG = -211, /*!< -211, Cannot send configuration data.*/
            B1000_NO_CHEQUES = -212, /*!< -212, No cheques to process.*/
            B1000_GEN_ERR = -213, /*!< -213, Scanner generic error.*/
            B1000_NO_CFG = -214, /*!< -214, No memory to load configuration.*/
            B1000_NO_LOOP = -215, /*!< -215, Feeder table failure.*/
            B1000_NO_FEED = -216, /*!< -216, No bill in scanner.*/
            B1000_DOUBLE_FEED = -217, /*!< -217, Double bill in scanner.*/
            B1000_TMPFILE_ERR = -218, /*!< -218, Error saving a file.*/
            B1000_DANGEROUS = -219, /*!< -219, Interior safety problem.*/
            B1000_PAPER_JAM = -220, /*!< -220, Cheque may be jammed.*/
            B1000_DISK_READ = -222, /*!< -222, Cannot open acq.cfg ... Default resolution is assumed (300 DPI).*/
            B1000_MEM_ALLOC = -223, /*!< -223, Not enough memory for storing.*/
            B1000_MEM_NOT_AVAILABLE = -224, /*!< -224, MICR font not found !*/
            MICR_PARSE_ERROR = -227, /*!< -227, MICR parsing error.*/
            B1000_GRAYFILE = -230, /*!< -230, Gray file error.*/
            B1000_ROTATE = -231, /*!< -231, TIF rotate error.*/
            B1000_USI_COMPRESS = -232, /*!< -232, Error compressing gray in memory.*/
            B1000_DISK_WRITE = -233, /*!< -233, Disk writing error.*/
            B1000_USI_ROTATE = -234, /*!< -234, Error rotating gray in memory.*/
            FIRMWARE_OUT_DATE = -235, /*!< -235, Out of date firmware.*/
            SDH_FRAUD_ERROR = -236, /*!< -236, Fraud detection error.*/
            SDH_USER_ERROR1 = -237, /*!< -237, Image Check error 1.*/
            SDH_USER_ERROR2 = -238, /*!< -238, Image Check error 2.*/
            SDH_USER_ERROR3 = -239, /*!< -239, Image Check error 3.*/
            SDH_USER_ERROR4 = -240, /*!< -240, Image Check error 4.*/
            BUIC_ERROR_GET_MICR = -315, /*!< -315, Failure getting MICR data.*/
            BUIC_ERROR_IMAGETYPE = -316, /*!< -316, Invalid image type.*/
            BUIC_ERROR_SETTING_MICR_TAG = -317, /*!< -317, Error creating MICR tese percent signs were not at the "}".*/
            BUIC_ERROR_SAME_FILENAME = -318, /*!< -318, Front and back file names are the same.*/
            BUIC_ERROR_SET_MICR = -319, /*!< -319, Setting an unsupported micr format.*/
            SCAN_GET_DOC = -510, /*!< -510, Waiting for document missing.*/
            FAIL_PMEC = -516, /*!< -516, PMEC is set to NOT PRINT OR ERROR OUT and returned an error.*/
            SCSICMD_ERR = -517, /*!< -517, No scanner found.*/
            ERR_LIGHTCAL = -518, /*!< -518, Light Calibration Error.*/
            ERR_BLACKLEVCAL = -519, /*!< -519, Black Level Calibration Error.*/
            ERR_WHITELEVCAL = -520, /*!< -520, White Level Calibration Error.*/
            MICRRD_ERR = -521, /*!< -521, MICR reading error.*/
            BADINSERT_ERR = -522, /*!< -522, Bad check insertion.*/
            NO_PRTHEAD = -523, /*!< -523, No scanner with printer is connected.*/
            SCAN_ERRFLASH = -524, /*!< -524, Couldn't open fl400.sup file.*/
            BAD_MICR = -525, /*!< -525, MICR error or no MICR found by search.*/
            CLEARPRT_ERR = -526, /*!< -526, Cannot clear info to print.*/
            LOADPRT_ERR = -527, /*!< -527, Cannot load font file for print.*/
            EEREAD_ERR = -528, /*!< -528, Cannot read data from scanner EEPROM.*/
            EEUPDATE_ERR = -529, /*!< -529, Cannot write data to scanner EEPROM.*/
            GETDOC_ERR = -530, /*!< -530, Cannot begin to feed a cheque to the scanner's belt.*/
            ENDDOC_ERR = -540, /*!< -540, Cannot stop scanning.*/
            SETDOCPOS_ERR = -541, /*!< -541, Cannot set the scanning endorsement position.*/
            EJECT_ERR = -542, /*!< -542, Cannot eject a cheque to the output hopper.*/
            FAIL_TMPCFG = -543, /*!< -543, Cannot set temporary configuration.*/
            TMPCFG_REJECTED = -544, /*!< -544, Temporary configuration is invalid.*/
            FAIL_ACQPAR = -545, /*!< -545, Cannot set configuration data.*/
            ACQPAR_REJECT = -546, /*!< -546, Configuration data requested is invalid.*/
            PMEC_REJECTED = -547, /*!< -547, Download to print has failed.*/
            GETSTATUS_ERR = -548, /*!< -548, Cannot get task code of scanner, BuicStatus().*/
            CLRERR_ERR = -549, /*!< -549, Cannot clear scanner error state.*/
            ACQTIME_OUT = -550, /*!< -550, Image transfer timed out.*/
            MICRTIME_OUT = -551, /*!< -551, MICR acquire timed out.*/
            BAD_PARAM_ERR = -552, /*!< -552, Parameter was invalid.*/
            E_NO_PRINT_HEAD = -553, /*!< -553, Print head is unavailable.*/
            E_NO_DPI100_BW = -554, /*!< -554, BW and 100dpi combination is not supported.*/
            E_BITS_PER_PIXEL = -555, /*!< -555, 1bit/pixel combination for grayscale is not supported.*/
            E_EXCEEDS_MAX = -556, /*!< -556, Totoal parameters exceeded.*/
            E_INIFILEPATH = -557, /*!< -557, The path of the INI file is too long!.*/
            E_CFGFILEPATH = -558, /*!< -558, The path of the SCN folder is too long!.*/
            E_OPEN_FONT_FILE = -600, /*!< -600, Unable to open font file.*/
            FONTFILE_ERR = -601, /*!< -601, Endorsement font file flash memory error.*/
            ERR_DESTSELECT = -602, /*!< -602, Endorsement font - entry number incorrect.*/
            E_ERR_FLASH = -603, /*!< -603, Endorsement setting error in flash memory.*/
            E_HOSTSORT_TIMEOUT = -604, /*!< -604, Host sorting signal has timed out.*/
            NOT_SUPPORTED = -605, /*!< -605, Function not supported.*/
            ERR_CFGCREATION = -606, /*!< -606, Configuration file name is being used by another program.*/
            IMAGE_TOO_LONG = -607, /*!< -607, Image size is too long.*/
            TS2_CALLBACK_FULL = -608, /*!< -608, Maximum number of callbacks was reached in TS400DriverInterface.*/
            FORMAT_ERR = -609, /*!< -609, Bitmap file format error.*/
            NO_DATA_AVAIL = -610, /*!< -610, Scanner EEPROM not available.*/
            UNKNOWN_CAL = -611, /*!< -611, Unknown calibration status error.*/
            ABORTED_CAL = -612, /*!< -612, Calibration is aborted.*/
            ERR_FEEDSTAMP = -613, /*!< -613, No FeedStamp or FeedStamp Module found.*/
            E_POST = -614, /*!< -614, POST failed during device initialization.*/
            TS2_ERR_GENERIC = -615, /*!< -615, Generic device error.*/
            TS2_ERR_DEVID_NOTVALID = -616, /*!< -616, Serial number is invalid.*/
            TS2_ERR_NOPORTAVAILABLE = -617, /*!< -617, All usb ports are in use.*/
            TS2_ERR_OPENDEVICE = -618, /*!< -618, Cannot open scanner.*/
            TS2_ERR_NOCONNECTION = -619, /*!< -619, No connection to the scanner.*/
            TS2_ERR_INVALID_FUNCTION = -620, /*!< -620, Incorrect function.*/
            TS2_ERR_FILE_NOT_FOUND = -621, /*!< -621, File not found.*/
            TS2_ERR_ACCESS_DENIED = -622, /*!< -622, Access is denied.*/
            TS2_ERR_INVALID_HANDLE = -623, /*!< -623, The handle is invalid.*/
            TS2_NOT_ENOUGH_MEMORY = -624, /*!< -624, Not enough storage is available to process this command.*/
            TS2_ERR_INVALID_ACCESS = -625, /*!< -625, The access code is invalid.*/
            TS2_ERR_INVALID_DATA = -626, /*!< -626, The data is invalid.*/
            TS2_ERR_BAD_UNIT = -627, /*!< -627, The device is unknown.*/
            TS2_ERR_NOT_READY = -628, /*!< -628, The device is not ready.*/
            TS2_ERR_BAD_COMMAND = -629, /*!< -629, The device does not recognize the command.*/
            TS2_ERR_BAD_LENGTH = 630, /*!< 630, The data length for the operation is incorrect.*/
            TS2_ERR_WRITE_FAULT = -631, /*!< -631, The device cannot be accessed.*/
            TS2_ERR_READ_FAULT = -632, /*!< -632, The device cannot be accessed.*/
            TS2_ERR_GEN_FAILURE = -633, /*!< -633, The device has reported an error.*/
            TS2_ERR_INVALID_PARAMETER = -634, /*!< -634, The parameter is incorrect.*/
            TS2_ERR_IO_DEVICE = -636, /*!< -636, The request could not be performed because of an I/O device error.*/
            TS2_ERR_INVALID_DLL = -637, /*!< -637, Another version of library is already loaded, TS4DLL.DLL version 3.0.0.33 required.*/
            TS2_ERR_DLL_NOT_FOUND = -638, /*!< -638, TS4DLL.DLL version 3.0.0.33 could not be found in the path.*/
            TS2_ERR_DEVICE_REINITIALIZATION_NEEDED = -639, /*!< -639, Initialization failed.*/
            TS2_ERR_DEVICE_NOT_CONNECTED = -640, /*!< -640, No scanner has been initialized.*/
            TS2_ERR_DEVICE_INITIALIZATION_NOT_NEEDED = -641, /*!< -641, The specified device has already been initialized.*/
            TS2_ERR_NO_MORE_DEVICES = -642, /*!< -642, No more driver instances are available.*/
            TS4_UNABLE_TO_LOAD_TS4DLL = -643, /*!< -643, Unable to initialize the supporting TS4DLL.*/
            TS2_ERR_FRANKER = -644, /*!< -644, Check Franking Failure.*/
            DP_UNABLE_TO_LOAD_DOCPDLL = -645, /*!< -645, Unable to initialize the supporting DOCPDLL.*/
            USER_HALTED = -646, /*!< -646, User halted.*/
            TS2_ERR_POCKETFULL = -647, /*!< -647, POCKET FULL.*/
            TS2_ERR_OTHER = -648, /*!< -648, Other Error.*/
            CHECKENDORSEMENT_PARAM_ERROR = -701, /*!< -701, Checks Endorsement call parameter error.*/
            CHECKENDORSEMENT_MEMORY_ERROR = -702, /*!< -702, Checks Endorsement raw data memory error.*/
            CHECKENDORSEMENT_ROTATE_ERROR = -703, /*!< -703, Checks Endorsement rotate operation error.*/
            CHECKENDORSEMENT_BMP_FILE_ERROR = -704, /*!< -704, Checks Endorsement image file error.*/
            CHECKENDORSEMENT_MIRROR_ERROR = -705, /*!< -705, Checks Endorsement mirror operation error.*/
            CHECKENDORSEMENT_TEXT_CONVERT_ERROR = -706, /*!< -706, Checks Endorsement number convert operation error.*/
            E_OPEN_STAT_FILE = -707, /*!< -707.*/
            E_READ_STAT_FILE = -708, /*!< -708.*/
            E_WRITE_STAT_FILE = -709, /*!< -709.*/
        }
        #endregion
    }
}
