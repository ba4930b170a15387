/*
 * Simulates a check scanner by loading check entries, each with MICR text and base64 front and
 * back images, from an XML file and replaying them as device events. Connect finds the file from
 * app settings or a folder under the user's Personal folder, fills _scannerChecks, then raises a
 * connected event or an error event. StartScanning sends either one check per call (single-feed)
 * or the remaining checks in a timed loop. Each check sent raises new-document, MICR, image and
 * document-completed events, in that order. The read position, document counter and last
 * single-scan time are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    /// <summary>
    /// Eject, Initialize, Reset, StopScanning and SetScannerCallback only write a log line, and
    /// DeviceSupports answers true to every option.
    /// </summary>
    internal class ScannerSimulator : IDevice, IScanner
    {
        #region Private Constants
        private const string LogMessagePrefix = "Scanner Simulator";
        #endregion

        #region Private Static Variables
        /// <summary>
        /// Index of the next check to send. Because it is static it survives Close and reconnects,
        /// and it is shared by all instances, while _scannerChecks belongs to each instance.
        /// GetNextCheck wraps it to 0 when it passes the end of the list.
        /// </summary>
        private static int CheckIndex { get; set; }
        /// <summary>
        /// Running counter written to ScannerDocIdNumber on every check sent. It is never reset, so
        /// numbers keep growing across cycles and instances.
        /// </summary>
        private static int DocumentId { get; set; }
        #endregion

        #region Private Variables
        private string _terminalNumber = string.Empty;

        private readonly string ZalvatiaScannerFilesFolder = Path.Combine(Environment.
            GetFolderPath(Environment.SpecialFolder.Personal),"ZalvatiaScannerFiles");
        #endregion

        #region Private Properties
        /// <summary>
        /// Filled only by LoadScannerImagesFromXmlFile and cleared on each LoadSimulatorFile. The
        /// same CheckScan objects are sent again on every cycle, so a send overwrites the
        /// ScannerDocIdNumber of the earlier send.
        /// </summary>
        private List<CheckScan> _scannerChecks = new List<CheckScan>();
        #endregion

        #region Public Properties, Variables
        /// <summary>
        /// True from construction and after Close. It becomes false only after a Connect that
        /// loaded at least one check.
        /// </summary>
        public bool Closed { get; private set; }
        public bool DeviceInitCloseScanner { get; set; }
        public string SymbolSet { get { return @"toa- ?"; } }

        public string TerminalNumber
        {
            get { return _terminalNumber; }
            private set { _terminalNumber = value; }
        }

        public bool Frank {get; set; }
        public bool Endorse { get; set; }
        public string EndorseText { get; set; }
        // Used for latest EP-LQN where more than one check at a time.
        public bool SingleFeedMode { get; set; }
        public bool ExitOutsidePocket { get; set; }
        public bool ExitInsidePocketError { get; set; }
        public string DeviceMake { get; set; }
        public string DeviceModel { get; set; }
        public bool IsAPIInstalled { get { return true; } }
        public bool DetectDoubleFeed { get; set; }
        public IManufacturerFeatures ManufacturerFeatures { get; private set; }
        public EndorsementPosition EndorsementPosition { get; set; }
        public int TransactionNumber { get; set; }
        /// <summary>
        /// Set whenever the file exists, even if no checks could be read from it.
        /// </summary>
        public string SimulatorFileName { get; private set; }
        /// <summary>
        /// Milliseconds that SendAllChecks sleeps after each check. Connect sets it from
        /// configuration with a default of 500.
        /// </summary>
        public int IntervalBetweenChecks { get; set; }
        #endregion

        #region IDevice Members
        public event DeviceEventDelegate OnDeviceEvent;
        public event DeviceMicrDelegate OnDeviceMicrEvent;
        public event DeviceImageDelegate OnDeviceImageEvent;
        public event DeviceFormatEndorseTextDelegate OnDeviceFormatEndorseTextEvent;
        public event DeviceErrorDelegate OnDeviceErrorEvent;
        #endregion

        /// <summary>
        /// DtLastSingleScan starts 10 seconds in the past, so the first batch StartScanning is
        /// beyond the 5-second window and is not skipped.
        /// </summary>
        static ScannerSimulator()
        {
            CheckIndex = 0;
            DocumentId = 0;
            DtLastSingleScan = DateTime.Now.AddSeconds(-10);
        }

        public ScannerSimulator()
        {
            DeviceInitCloseScanner = false;
            DeviceMake = "Scanner";
            DeviceModel = "Simulator";
            Closed = true;
            TransactionNumber = 1;
        }

        #region Public Methods

        #region IDevice Members
        /// <summary>
        /// Clears neither the loaded checks nor CheckIndex, so a later Connect and scan carry on
        /// from the same static position.
        /// </summary>
        public void Close()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "Close()");
            Closed = true;
            // Fire disconnect event.
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, string.Format("Close() - Firing DeviceEvent: {0}", DeviceMessage.DEVICE_DISCONNECTED));
            var deviceEvent = new DeviceEvent(0, DeviceMessage.DEVICE_DISCONNECTED, 0, this);
            // The event is invoked directly, so a handler must be attached before Close or Connect
            // is called.
            OnDeviceEvent(deviceEvent);
        }

        /// <summary>
        /// Time of the last single-feed send. Batch scanning is skipped while less than 5 seconds
        /// have passed since then.
        /// </summary>
        private static DateTime DtLastSingleScan { get; set; }

        /// <summary>
        /// Reads the settings, resolves the XML file and loads it. It reports the outcome as
        /// DEVICE_CONNECTED, or as an INVALID_PARAMETERS error carrying errorMsg. Any exception
        /// during lookup or load becomes that error event rather than propagating.
        /// </summary>
        public void Connect()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "Connect()");
            bool fileLoaded = false;
            string errorMsg = string.Empty;
            try
            {
                TerminalNumber = GetAppSettingString("SimulatorTerminalNumber", "ZalvatiaScanner");
                IntervalBetweenChecks = GetAppSettingInt("SimulatorTimeBeteenChecks", 500);
                var sourceXmlFile = GetAppSettingString("SimulatorFileName", string.Empty);
                
                // An unset, empty or missing configured file falls back to the
                // ZalvatiaScannerFiles folder under the user's Personal folder.
                if(string.IsNullOrEmpty(sourceXmlFile) || !File.Exists(sourceXmlFile))
                {
                    // If not found, check for any files in the ZalvatiaScannerFiles directory.
                    if (Directory.Exists(ZalvatiaScannerFilesFolder))
                    {
                        var files = Directory.GetFiles(ZalvatiaScannerFilesFolder,"*.Xml");
                        // Only a single XML file in the folder is picked up automatically; with
                        // none or several, ZalvatiaChecks.Xml is expected instead.
                        if (files.Length == 1)
                        {
                            sourceXmlFile = files[0];
                        }
                        else
                        {
                            // Default to ZalvatiaChecks.Xml
                            sourceXmlFile = Path.Combine(ZalvatiaScannerFilesFolder, "ZalvatiaChecks.Xml");
                        }
                    }
                }

                // The path is empty here only when no usable setting exists and the fallback
                // folder is missing. A configured path that does not exist stays in place when the
                // folder is missing, and LoadSimulatorFile then reports it as not found.
                if(!string.IsNullOrEmpty(sourceXmlFile))
                {
                    fileLoaded = LoadSimulatorFile(sourceXmlFile, out errorMsg);
                }
                else
                {
                    errorMsg = "Missing xml file in C:\\ZalvatiaScannerFiles.";
                }
            } 
            catch (Exception ex)
            {
                AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix, "Exception locating/reading settings and xml file: " + ex.ToString());
                errorMsg = "Error locating/loading check file";
            }
            
            // fileLoaded is true only when at least one check was read. On failure Closed keeps
            // its previous value.
            if (fileLoaded)
            {
                Closed = false;
                // Fire connected event.
                AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, string.Format("Connect() - Firing DeviceEvent: {0}", DeviceMessage.DEVICE_CONNECTED));
                var deviceEvent = new DeviceEvent(0, DeviceMessage.DEVICE_CONNECTED, 0, this);
                OnDeviceEvent(deviceEvent);
            }
            else
            {
                var errorEvent = new DeviceErrorEvent(0, Error_DEVICE.INVALID_PARAMETERS, errorMsg);
                OnDeviceErrorEvent(errorEvent);
            }
        }

        private string GetAppSettingString(string settingName, string defaultValue)
        {
            string result;
            // An empty value counts as missing, so it also yields the default.
            return (ValidateAppSetting(settingName, out result) ? result : defaultValue);
        }

        private int GetAppSettingInt(string settingName, int defaultValue)
        {
            int result = defaultValue;
            string strResult;
            // A setting that is present but not a number leaves the default in place: a failed
            // TryParse writes 0 to result, so the default is put back.
            if (ValidateAppSetting(settingName, out strResult) && 
                !int.TryParse(strResult, out result))
            {
                // For example, "750" gives 750, while "fast" logs this warning and returns the
                // default.
                AppLog.Log(System.Diagnostics.TraceEventType.Warning, LogMessagePrefix, "Parsing Int AppSetting Failed");
                result = defaultValue;
            }
            return result;
        }

        private bool ValidateAppSetting(string settingName, out string settingValue)
        {
            // A missing key and an empty value both return false with an empty settingValue.
            settingValue = string.Empty;

            // We should not have an empty setting.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[settingName]))
            {
                settingValue = ConfigurationManager.AppSettings[settingName];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clearing first means a failed reload leaves no checks rather than the old ones. The
        /// result is true when at least one check was read. CheckIndex is not reset, and
        /// GetNextCheck wraps it if the new list is shorter.
        /// </summary>
        private bool LoadSimulatorFile(string fileName, out string errorMsg)
        {
            _scannerChecks.Clear();
            errorMsg = string.Empty;

            if (File.Exists(fileName))
            {
                // Its return value is not used: the method fills _scannerChecks directly.
                LoadScannerImagesFromXmlFile(fileName);
                if (_scannerChecks.Count == 0)
                {
                    errorMsg = string.Format("{0} is invalid or does not have any valid check images", fileName);
                    AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix, errorMsg);
                }
                // still set the find scanner file name in case we have some errors reading it.
                SimulatorFileName = fileName;
            }
            else
            {
                // No file name, or not found.
                errorMsg = string.Format("File {0} not found", fileName);
                AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix, errorMsg);
            }
            return (_scannerChecks.Count >= 1);
        }

        public bool DeviceSupports(string option)
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, string.Format("DeviceSupports({0})", option));
            return true;
        }

        public void Eject()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "Eject()");
        }

        public void Initialize()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "Initialize()");
        }

        public void Reset()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "Reset()");
        }
        #endregion

        #region IScanner Members
        public void SetScannerCallback(IntPtr hWnd)
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "SetScannerCallback() - Not supported...");
        }

        /// <summary>
        /// Single-feed mode sends exactly one check per call and records the time. Batch mode sends
        /// every remaining check unless a single-feed send happened within the last 5 seconds.
        /// </summary>
        public void StartScanning()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "StartScanning() - SingleFeedMode: " + SingleFeedMode);
            // In single feed mode we return one check on each removal of check and simulate the sensors.
            if (SingleFeedMode)
            {
                SendNextCheck();
                // The timestamp is taken after the events have been raised, so the 5-second window
                // starts once the handlers return.
                DtLastSingleScan = DateTime.Now;
            }
            else
            {
                // Cancel of Document will automaticalled trigger a request to re-scan the check(s).
                // Will not be doing a batch rescan under that condition.
                var elapsedTime = DateTime.Now.Subtract(DtLastSingleScan);

                // For example, a single send at 10:00:00 followed by a batch call 3 seconds later
                // is skipped, while one 6 seconds later sends the checks.
                if (elapsedTime.TotalSeconds > 5)
                {
                    SendAllChecks();
                }
                else
                {
                    AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "Skipping batch scanning after rescan. # Seconds since last single scan - " + elapsedTime.TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Returns null when no checks are loaded. Otherwise it wraps and advances the index: with
        /// 3 checks and CheckIndex 3, it resets to 0, returns checks[0] and leaves CheckIndex at 1.
        /// </summary>
        private CheckScan GetNextCheck()
        {
            CheckScan result = null;
            if (_scannerChecks.Count > 0)
            {
                if (CheckIndex >= _scannerChecks.Count) CheckIndex=0;
                result = _scannerChecks[CheckIndex++];
                // Post-increment, so the first document sent gets 0.
                result.ScannerDocIdNumber = DocumentId++;

            }
            else
            {
                // Have to end scanning session from outside this function.
            }
            return result;
        }

        private void SendNextCheck()
        {
            var sourceCheck = GetNextCheck();
            
            if (sourceCheck != null)
            {
                // The MICR is trimmed here, while the stored RawMICR keeps its spaces.
                var micr = sourceCheck.RawMICR.Trim();
                // NSequence is the check's 1-based position among the kept file entries. Every
                // cycle therefore raises the same transaction number for the same check.
                var trn = sourceCheck.NSequence;

                AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, string.Format("Firing DeviceEvent: {0} - '{1}'",
                    DeviceMessage.SORTER_NEW_DOCUMENT, trn));
                var deviceEvent = new DeviceEvent(trn, DeviceMessage.SORTER_NEW_DOCUMENT,
                    0, this);
                OnDeviceEvent(deviceEvent);

                AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix,
                    string.Format("Firing MicrEvent, Transaction: {0}, Document: {1}, MICR: {2}",
                    trn, sourceCheck.ScannerDocIdNumber, micr));
                var micrEvent = new DeviceMicrEvent(trn, micr);
                OnDeviceMicrEvent(micrEvent);

                // The image event is raised with trn, while this log line shows the
                // TransactionNumber property.
                AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix,
                    string.Format("ScannerSimulator: Firing DeviceImageEvent: '{0}'", TransactionNumber));
                var imageEvent = new DeviceImageEvent(trn, sourceCheck);
                OnDeviceImageEvent(imageEvent);

                AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix,
                    string.Format("Firing DeviceEvent: {0} - '{1}'",
                        DeviceMessage.DOC_COMPLETED, trn));
                deviceEvent = new DeviceEvent(trn, DeviceMessage.DOC_COMPLETED,
                    0, this);
                OnDeviceEvent(deviceEvent);
            }
        }

        /// <summary>
        /// Sending starts from the current CheckIndex. With 5 checks after two single-feed sends,
        /// CheckIndex is 2, so three checks go out. The loop blocks the calling thread for about
        /// count times IntervalBetweenChecks, and with no checks loaded it does nothing.
        /// </summary>
        private void SendAllChecks()
        {
            while (CheckIndex < _scannerChecks.Count)
            {
                SendNextCheck();
                // The sleep also runs after the last check.
                System.Threading.Thread.Sleep(IntervalBetweenChecks);
            }
            // Set back to zero once we reach the end.
            CheckIndex = 0;
        }
                
        public void StopScanning()
        {
            AppLog.Log(System.Diagnostics.TraceEventType.Information, LogMessagePrefix, "StopScanning() - Called");
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Expects a Checks root holding Check elements, each with a MICR attribute and FrontImage
        /// and BackImage children. A missing root, attribute or child throws, which is logged and
        /// ends parsing, and checks already added are kept. Entries with an empty MICR are skipped.
        /// </summary>
        private List<CheckScan> LoadScannerImagesFromXmlFile(string fileName)
        {
            // A single three-byte array is shared by every check that has an empty image element,
            // so such checks get this array rather than null.
            byte[] dummyImageSizeArray = new byte[3];
            try
            {
                XDocument xmlDoc;
                // The DTD is ignored and no resolver is set, so nothing outside the file is
                // fetched while parsing.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(fileName, readerSettings))
                {
                    xmlDoc = XDocument.Load(reader);
                }
                var checks = from chk in xmlDoc.Element("Checks").Elements("Check")
                             select chk;
                int extItemCnt = 0;
                foreach (var chk in checks)
                {
                    var micr = chk.Attribute("MICR").Value;
                    var sFrontImg = chk.Element("FrontImage").Value;
                    var sBackImg = chk.Element("BackImage").Value;

                    if (!string.IsNullOrEmpty(micr))
                    {
                        var checkScan = new CheckScan();
                        if (!string.IsNullOrEmpty(sFrontImg))
                        {
                            // Invalid base64 makes ConvertImageStrToBinArray return null, so the
                            // stored image array can be null.
                            checkScan.ImageFrontArray = ConvertImageStrToBinArray(sFrontImg);

                        }
                        else
                        {
                            checkScan.ImageFrontArray = dummyImageSizeArray;
                        }

                        if (!string.IsNullOrEmpty(sBackImg))
                        {
                            checkScan.ImageBackArray = ConvertImageStrToBinArray(sBackImg);
                        }
                        else
                        {
                            checkScan.ImageBackArray = dummyImageSizeArray;
                        }

                        // The counter advances only for kept entries. For entries with MICR "A",
                        // "" and "B", the two kept checks get 1 and 2.
                        checkScan.NSequence = ++extItemCnt;
                        checkScan.RawMICR = micr;
                        _scannerChecks.Add(checkScan);

                    }
                }
            }
            catch (Exception e)
            {
                AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix,
                    string.Format("Exception reading {0}: {1}", fileName, e.ToString()));
            }

            return _scannerChecks;
        }

        /// <summary>
        /// Returns null for an empty string and for text that is not valid base64; in the second
        /// case the exception is logged.
        /// </summary>
        private byte[] ConvertImageStrToBinArray(string imageString)
        {
            byte[] buf = null;
            try
            {
                if (!string.IsNullOrEmpty(imageString))
                {
                    buf = Convert.FromBase64String(imageString);
                }
            }
            catch (Exception ex)
            {
                AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix,
                    string.Format("Exception in ImageConvertStrToBinArray(): {0}", ex.ToString()));
            }
            return buf;
        }

        /// <summary>
        /// Base64 text goes through ConvertImageStrToBinArray and then GetBitmapFromBuf. Any
        /// failure gives null.
        /// </summary>
        private Bitmap ConvertImageStrToBitmap(string imageString)
        {
            Bitmap bitmap = null;
            try
            {
                if (!string.IsNullOrEmpty(imageString))
                {
                    var buff = ConvertImageStrToBinArray(imageString);
                    if (buff != null)
                    {
                        bitmap = GetBitmapFromBuf(buff, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix,
                    string.Format("Exception in ConvertStrToImage(): {0}", ex.ToString()));
            }
            return bitmap;
        }

        /// <summary>
        /// Returns null when the bytes cannot be read as an image, after logging the exception.
        /// </summary>
        private Bitmap GetBitmapFromBuf(byte[] imgBuf, int page)
        {
            try
            {
                using (var ms = new MemoryStream(imgBuf))
                {
                    return new Bitmap(ms);
                }

            }
            catch (Exception ex)
            {
                AppLog.Log(System.Diagnostics.TraceEventType.Error, LogMessagePrefix,
                    string.Format("Exception in GetBitmapFromBuf(): {0}", ex.ToString()));
                return null;
            }
        }

        #endregion
    }
}
