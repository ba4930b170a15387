/*
 * Drives a MICR document scanner through the native VxFunctions API and turns its callbacks into
 * the IDevice and IScanner events. Connect, StartScanning, StopScanning, Close and Eject forward
 * to private Cmd methods, most of which read the device state first and skip or refuse steps when
 * the state is wrong. Connecting finds the first listed device and starts it with ScannerMessage
 * as a pinned native callback. It then pushes image, MICR and sorter settings and waits for the
 * OnLine state. From then on the native side calls ScannerMessage, which dispatches to Handle
 * methods that raise OnDeviceEvent, OnDeviceMicrEvent, OnDeviceImageEvent and OnDeviceErrorEvent.
 * Settings such as SingleFeedMode and ExitOutsidePocket are read at connect time, the ink check at
 * start of scan, and Endorse, EndorseText and Frank per document, so when they are changed decides
 * when they take effect.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;

using System.Collections.Generic;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;

using GARDAREN.ZALVATIA.Devices.Tracing.Library;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    /// <summary>
    /// Implementation of the <see cref="IDevice"/> and <see cref="IScanner"/> interfaces to support Panini scanners using the Visionx API.
    /// </summary>
    public class VisionApi : IDevice, IScanner, IDisposable
    {
        #region Constants
        /// <summary>
        /// Capacity for serial number and release-string buffers; the same value is passed to the
        /// native call as the buffer length, so the StringBuilder capacity and the length argument
        /// stay equal.
        /// </summary>
        private const int ShortStringBufferSize = 255;
        /// <summary>
        /// Capacity for version, MICR codeline and sorter error text buffers, also passed to each
        /// native call as its buffer length.
        /// </summary>
        private const int LongStringBufferSize = 256;
        /// <summary>
        /// Threshold written into the two bitonal TIFF image slots by SetImagePropertiesTiff.
        /// </summary>
        private const int TiffImageThreshold = 3;
        /// <summary>
        /// Threshold written into the two image slots that SetImagePropertiesNotUsed switches off.
        /// </summary>
        private const int NotUsedImageThreshold = 3;
        /// <summary>
        /// Document id passed to CheckApiReturn and to events for calls that are not tied to a
        /// scanned document.
        /// </summary>
        private const int DocumentIdNone = 0;
        /// <summary>
        /// Offset handed to EnableFranking for each document when franking is on and supported.
        /// </summary>
        private const int EndorsementTextOffset = 20;
        /// <summary>
        /// Polling interval of WaitForDeviceState; with the 30000 ms waits below, one wait makes at
        /// most about 300 state queries.
        /// </summary>
        private const int WaitForDeviceStateSleepMilliseconds = 100;
        private const double WaitForOnlineStateMilliseconds = 30000;
        /// <summary>
        /// Deadline for the ChangeParameters state that SetDeviceParameters waits for during
        /// connect.
        /// </summary>
        private const double WaitForDeviceChangeParametersStateMilliseconds = 30000;
        private const int WaitAfterShutdownMilliseconds = 2000; //This is needed as a "pause" to ensure the Vision X Api does shutdown successfully. If not, you can get crashes when starting the same scanner again before the prior session fulling disconnects.
        #endregion

        #region Private Fields
        /// <summary>
        /// Rebuilt by each LoadDeviceList call; CmdConnect uses only the first entry.
        /// </summary>
        private List<VxDevice> VxDevices = new List<VxDevice>();
        /// <summary>
        /// Replaced only when GetIdCardDescription succeeds, so a failed read keeps the previous or
        /// default info.
        /// </summary>
        private DeviceInfo _deviceInfo = new DeviceInfo();
        /// <summary>
        /// Pocket number used by SetPocket for every document and by FreeTrack on eject; recomputed
        /// on each connect.
        /// </summary>
        private byte _pocket = 1;
        /// <summary>
        /// Pins the ScannerMessage delegate from StartUp until a successful ShutDown; CmdConnect
        /// allocates it and Dispose frees it.
        /// </summary>
        private GCHandle cbHandle;
        /// <summary>
        /// Starts true; CmdConnect clears it only when StartUp yields a nonzero device id, and
        /// CmdClose sets it again after a successful ShutDown.
        /// </summary>
        private bool _closed = true;
        private string _deviceMake = "Panini";
        private uint _deviceType;
        /// <summary>
        /// Native device handle from StartUp, passed to every per-device VxFunctions call; zero
        /// before the first connect.
        /// </summary>
        private uint _deviceId;
        /// <summary>
        /// Both feature flags are filled by GetScannerInfo and reset to false before each query, so
        /// a failed query means unsupported.
        /// </summary>
        private bool _frankingSupported;
        private bool _endorsingSupported;
        private string _terminalNumber;
        private bool _frank;
        private bool _endorse;
        private string _endorseText;
        /// <summary>
        /// Set by CheckForInkCartridge when scanning starts and read by SendPrinterData for every
        /// new document.
        /// </summary>
        private bool _inkCartridgeInserted;
        private bool _singleFeedMode;
        private bool _exitOutsidePocket;
        private bool _exitInsidePocketError;
        private string _deviceModel;
        private bool _detectDoubleFeed = true;
        /// <summary>
        /// Holds the double-feed tuning values; the sorter setters clamp them and write the clamped
        /// values back here.
        /// </summary>
        private VisionApiFeatures _manufacturerFeatures = new VisionApiFeatures(Log);
        private EndorsementPosition _endorsementPosition;
        /// <summary>
        /// Time of the last sorter exception passed on; because it starts at construction,
        /// exceptions in the first ten seconds of an instance's life are dropped too.
        /// </summary>
        private DateTime _lastSorterErrorReported = DateTime.Now;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="VisionApi"/> class.
        /// </summary>
        public VisionApi()
        {
            Log(TraceEventType.Information, "Created");
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates whether the device is closed.
        /// </summary>
        public bool Closed
        {
            // Every read is logged, so polling this property adds one trace entry per call.
            get
            {
                Log(TraceEventType.Information, string.Format("Closed returning: '{0}'", _closed));
                return _closed; 
            }
            private set { _closed = value; }
        }

        /// <summary>
        /// Indicates whether the device should be initialized and closed during a scanning operation.
        /// </summary>
        public bool DeviceInitCloseScanner { get; set; }

        /// <summary>
        /// Specifies the set of recognized characters for this device on the check
        /// </summary>
        public string SymbolSet
        {
            // The question mark here is the same reject symbol that SetDeviceParameters writes
            // into cRejectSymbol.
            get { return ":<;= ?"; }
        }

        /// <summary>
        /// Gets the terminal number.
        /// </summary>
        public string TerminalNumber
        {
            // Set first from the device-list serial in CmdConnect, then overwritten by
            // GetSerialNumber in GetScannerInfo when that call succeeds.
            get
            {
                Log(TraceEventType.Information, string.Format("TerminalNumber returning: '{0}'", _terminalNumber));
                return _terminalNumber;
            }
            private set { _terminalNumber = value; }
        }

        /// <summary>
        /// Gets or sets a boolean indicating whether to franks the next document scanned.
        /// </summary>
        public bool Frank
        {
            // Read per document in HandleSetDownstreamOptions, so a change applies from the next
            // document even while feeding.
            get { return _frank; }
            set
            {
                _frank = value;
                Log(TraceEventType.Information, string.Format("Frank set: '{0}'", _frank.ToString()));
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether to endorse the next document scanned.
        /// </summary>
        public bool Endorse
        {
            // Read when parameters are set during connect to decide print enable, and again before
            // each document's printer data is sent.
            get { return _endorse; }
            set
            {
                _endorse = value;
                Log(TraceEventType.Information, string.Format("Endorse set: '{0}'", _endorse.ToString()));
            }
        }

        /// <summary>
        /// Gets or sets the string to be endorsed on the back of the next document scanned.
        /// </summary>
        public string EndorseText
        {
            // A null or empty text turns endorsement off both in SetDeviceParameters and in
            // SendPrinterData.
            get
            {
                Log(TraceEventType.Information, string.Format("EndorseText returning: '{0}'", _endorseText));
                return _endorseText;
            }
            set
            {
                _endorseText = value;
                Log(TraceEventType.Information, string.Format("EndorseText set: '{0}'", _endorseText));
            }
        }
        /// <summary>
        /// Gets or sets a boolean indicating that only the next document should be scanned.
        /// </summary>
        public bool SingleFeedMode
        {
            // Copied into bOneDoc only by SetDeviceParameters during connect, so a change reaches
            // the device only after a reconnect, for example through Reset.
            get { return _singleFeedMode; }
            set
            {
                _singleFeedMode = value;
                Log(TraceEventType.Information, string.Format("SingleFeedMode set: '{0}'", _singleFeedMode.ToString()));
            }
        }

        /// <summary>
        /// Flag indicating whether to eject the document after processing to the outside or inside pocket.
        /// </summary>
        public bool ExitOutsidePocket
        {
            // Read only in CmdConnect and only for MyVisionX and ImageProcessor devices, where
            // true picks pocket 1 and false pocket 2; other device types use pocket 1.
            get { return _exitOutsidePocket; }
            set
            {
                _exitOutsidePocket = value;
                Log(TraceEventType.Information, string.Format("ExitOutsidePocket set: '{0}'", _exitOutsidePocket.ToString()));
            }
        }

        /// <summary>
        /// Flag indicating whether to eject the document to the inside pocket when an error has occurred during processing.
        /// </summary>
        public bool ExitInsidePocketError
        {
            get { return _exitInsidePocketError; }
            set
            {
                _exitInsidePocketError = value;
                Log(TraceEventType.Information, string.Format("ExitInsidePocketError set: '{0}'", _exitInsidePocketError.ToString()));
            }
        }

        /// <summary>
        /// Gets the device manufacturer.
        /// </summary>
        public string DeviceMake
        {
            get
            {
                Log(TraceEventType.Information, "DeviceMake returning: '" + _deviceMake + "'");
                return _deviceMake;
            }
            set
            {
                _deviceMake = value;
                Log(TraceEventType.Information, string.Format("DeviceMake set: '{0}'", _deviceMake));
            }
        }
        
        /// <summary>
        /// Gets the device model.
        /// </summary>
        public string DeviceModel
        {
            // Filled by GetScannerInfo from the model feature value, or "Unknown" for a model
            // value it does not list.
            get
            {
                Log(TraceEventType.Information, "DeviceModel returning: '" + _deviceModel + "'");
                return _deviceModel;
            }
            set
            {
                _deviceModel = value;
                Log(TraceEventType.Information, string.Format("DeviceModel set: '{0}'", _deviceModel));
            }
        }

        /// <summary>
        /// True only when VApiGetVersion returns zero; any exception, such as a failure to load the
        /// native library, is logged and yields false instead of propagating.
        /// </summary>
        public bool IsAPIInstalled
        {
            get
            {
                Log(TraceEventType.Information, "Checking if API is installed");
                bool isInstalled = false;
                try
                {
                    StringBuilder versionString = new StringBuilder(LongStringBufferSize);
                    VxFunctions.VApiGetVersion(versionString, LongStringBufferSize);
                    isInstalled = CheckApiReturn(VxFunctions.VApiGetVersion(versionString, LongStringBufferSize), DocumentIdNone, "VApiGetVersion");
                }
                catch (Exception e)
                {
                    Log(TraceEventType.Error, string.Format("Exception occurred while getting the VisionAPI.dll version: {0}", e.ToString()));
                }
                Log(TraceEventType.Information, "IsAPIInstalled returning - " + isInstalled.ToString());
                return isInstalled;
            }
        }

        /// <summary>
        /// Sent to the sorter during connect by SetDoubleFeedDetectionEnabled and defaults to true;
        /// on MyVisionX and ImageProcessor no sorter parameters are sent at all.
        /// </summary>
        public bool DetectDoubleFeed
        {
            get
            {
                Log(TraceEventType.Information, string.Format("DetectDoubleFeed returning: '{0}'", _detectDoubleFeed));
                return _detectDoubleFeed;
            }
            set
            {
                _detectDoubleFeed = value;
                Log(TraceEventType.Information, string.Format("DetectDoubleFeed set: '{0}'", _detectDoubleFeed));
            }
        }

        /// <summary>
        /// Gets the device state.
        /// </summary>
        private VxDeviceState DeviceState
        {
            // Each read is a fresh native GetDeviceState call, so code that reads it twice can see
            // two different states. A failed call gives Unknown; an exception also gives Unknown
            // after a native ShutDown attempt, which leaves Closed and the callback handle as they
            // were.
            get
            {
                VxDeviceState vxState = VxDeviceState.Unknown;
                try
                {
                    uint deviceState;
                    uint vapiResultCode = VxFunctions.GetDeviceState(_deviceId, out deviceState);
                    if (CheckApiReturn(vapiResultCode, DocumentIdNone, "GetDeviceState"))
                    {
                        vxState = (VxDeviceState)deviceState;
                    }
                }
                catch (Exception ex)
                {
                    Log(TraceEventType.Error, "GetDeviceState Exception: " + ex.ToString());
                    Log(TraceEventType.Error, "Attempting shutdown...");
                    Shutdown();
                }
                return vxState;
            }

        }

        /// <summary>
        /// Returns the live object, so values a caller sets here are what the next connect clamps
        /// and sends.
        /// </summary>
        public IManufacturerFeatures ManufacturerFeatures
        {
            get
            {
                return _manufacturerFeatures;
            }
        }

        public EndorsementPosition EndorsementPosition
        {
            get
            {
                Log(TraceEventType.Information, string.Format("EndorsementPosition returning: '{0}'", _endorsementPosition));
                return _endorsementPosition;
            }
            set
            {
                _endorsementPosition = value;
                Log(TraceEventType.Information, string.Format("EndorsementPosition set: '{0}'", _endorsementPosition));
            }
        }
        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when a device is connected, disconnected, put on standby or a new document started.
        /// </summary>
        public event DeviceEventDelegate OnDeviceEvent;

        /// <summary>
        /// Occurs when an item is ready to be micr read.
        /// </summary>
        public event DeviceMicrDelegate OnDeviceMicrEvent;

        /// <summary>
        /// Occurs when an image is available of the document scanned.
        /// </summary>
        public event DeviceImageDelegate OnDeviceImageEvent;

        /// <summary>
        /// Occurs when endorsement text is about to be sent to the printer.
        /// </summary>
        public event DeviceFormatEndorseTextDelegate OnDeviceFormatEndorseTextEvent;

        /// <summary>
        /// Occurs when an error occurs when calling any of the <see cref="IDevice"/> or <see cref="IScanner"/> functions above.
        /// </summary>
        public event DeviceErrorDelegate OnDeviceErrorEvent;

        #endregion

        #region Public Functions

        /// <summary>
        /// Loads and initializes the device.
        /// </summary>
        public void Initialize()
        {
            // Only logs; all native setup happens in Connect.
            Log(TraceEventType.Information, "Initialize Called");
        }

        /// <summary>
        /// Connects to the device and prepares it to scan.
        /// </summary>
        public void Connect()
        {
            Log(TraceEventType.Information, "Connect Called");
            // Failures are reported through OnDeviceErrorEvent, and success raises
            // DEVICE_CONNECTED on OnDeviceEvent.
            CmdConnect();
        }


        /// <summary>
        /// Starts the device scanning.
        /// </summary>
        public void StartScanning()
        {
            Log(TraceEventType.Information, "StartScanning Called");
            // Does nothing unless the device is OnLine; see CmdStartScanning.
            CmdStartScanning();
        }

        /// <summary>
        /// Stops the device scanning.
        /// </summary>
        public void StopScanning()
        {
            Log(TraceEventType.Information, "StopScanning Called");
            CmdStopScanning();
        }

        /// <summary>
        /// Disconnects from the device and releases it.
        /// </summary>
        public void Close()
        {
            Log(TraceEventType.Information, "Close Called");
            // The device counts as closed, and DEVICE_DISCONNECTED is raised, only when the native
            // ShutDown succeeds.
            CmdClose();
        }

        /// <summary>
        /// Ejects any document from inside the device.
        /// </summary>
        public void Eject()
        {
            Log(TraceEventType.Information, "Eject Called");
            CmdEject();
        }

        /// <summary>
        /// Resets by stopping scanning, ejecting, closing, and then reconnecting.
        /// </summary>
        public void Reset()
        {
            Log(TraceEventType.Information, "Reset Called");
            // Each step checks state on its own: stop only logs if not feeding, eject is skipped
            // on MyVisionX and ImageProcessor, and connect refuses a device not in NotInitialized
            // or Unknown state. This sequence also applies changed SingleFeedMode,
            // ExitOutsidePocket or double-feed settings to the device.
            CmdStopScanning();
            CmdEject();
            CmdClose();
            CmdConnect();
        }

        /// <summary>
        /// Supports frank, endorse, and single feeding modes.
        /// </summary>
        /// <param name="option">Specifies which feature to inquire support on.</param>
        /// <returns>True if the device supports the feature; otherwise false.</returns>
        public bool DeviceSupports(string option)
        {
            bool val = false;
            // Options not listed return false, and a null option throws NullReferenceException at
            // ToUpper.
            switch (option.ToUpper())
            {
                case "FRANK":
                    val = true;
                    break;
                case "ENDORSE":
                    val = true;
                    break;
                case "SINGLE":
                    val = true;
                    break;
                // Ejecting to the inside pocket on error is the only listed option reported as
                // unsupported.
                case "POCKETINSIDEERROR":
                    val = false;
                    break;
                case "POCKETOUTSIDE":
                    val = true;
                    break;
                case "DOUBLEFEEDDETECTION":
                    val = true;
                    break;
            }
            Log(TraceEventType.Information, string.Format("DeviceSupports '{0}' returning: '{1}'", option.ToUpper(), val.ToString()));
            return val;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Logs and raises OnDeviceErrorEvent; the event is invoked directly, so a handler must be
        /// attached before any command that can fail.
        /// </summary>
        private void FireDeviceErrorEvent(int documentId, Error_DEVICE deviceError, string errorMsg)
        {
            Log(TraceEventType.Error, errorMsg);
            DeviceErrorEvent evt = new DeviceErrorEvent(documentId, deviceError, errorMsg);
            OnDeviceErrorEvent(evt);
        }

        private void SetDllPath()
        {
            Log(TraceEventType.Information, "Setting Dll Paths");
            //This is being set because in Mac OS x, actually there be issue in finding the visionapi.dll and other internal dependent DLLs as well. Hence the path is set priorly.
            var currentPath = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
            var currentPath_LIB = Environment.GetEnvironmentVariable("DYLD_LIBRARY_PATH", EnvironmentVariableTarget.Process);

            if(null == currentPath_LIB)//Case when the DYLD_LIBRARY_PATH variable is null
            {
                Log(TraceEventType.Information, "DYLD_LIBRARY_PATH null, Setting..");
                currentPath_LIB = "/Applications/Devices.SignalRHost.app/Contents/libs";
                Environment.SetEnvironmentVariable("DYLD_LIBRARY_PATH", currentPath_LIB);
            }
            else //case when the DYLD_LIBRARY_PATH variable is not null
            {
                Log(TraceEventType.Information, "DYLD_LIBRARY_PATH NOT null: "+ Environment.GetEnvironmentVariable("DYLD_LIBRARY_PATH", EnvironmentVariableTarget.Process));
                //Check if the path already exists in the variable DYLD_LIBRARY_PATH
                if (currentPath_LIB.IndexOf("/Applications/Devices.SignalRHost.app/Contents/libs" + Path.PathSeparator) == -1 &&
                    !currentPath_LIB.EndsWith("/Applications/Devices.SignalRHost.app/Contents/libs")) //Dont change this format
                {
                    Log(TraceEventType.Information, "/Applications/Devices.SignalRHost.app/Contents/libs not found, Setting DYLD_LIBRARY_PATH..");
                    currentPath_LIB += Path.PathSeparator + "/Applications/Devices.SignalRHost.app/Contents/libs"; //Dont change this format
                    Environment.SetEnvironmentVariable("DYLD_LIBRARY_PATH", currentPath_LIB);
                }

            }
            Log(TraceEventType.Information, "DYLD_LIBRARY_PATH Set: " + Environment.GetEnvironmentVariable("DYLD_LIBRARY_PATH", EnvironmentVariableTarget.Process));

            if (null == currentPath) //Case when the PATH variable is null
            {
                Log(TraceEventType.Information, "PATH null, Setting..");
                currentPath = "/usr/lib"; //Dont change this format
                Environment.SetEnvironmentVariable("PATH", currentPath);
            }
            else //case when the PATH variable is not null
            {
                Log(TraceEventType.Information, "PATH NOT null: " + Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process));
                //Check if the path already exists in the variable PATH, it does not add it again
                if (currentPath.IndexOf("/usr/lib" + Path.PathSeparator) == -1 &&
                    !currentPath.EndsWith("/usr/lib")) //Dont change the format
                {
                    Log(TraceEventType.Information, "/usr/lib not found, Setting PATH..");
                    currentPath += Path.PathSeparator + "/usr/lib";
                    Environment.SetEnvironmentVariable("PATH", currentPath);
                }

            }

            Log(TraceEventType.Information, "PATH Set: " + Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process));
        }


        /// <summary>
        /// Connects in a fixed order: state check, discovery, pocket choice, StartUp with the
        /// callback, device info, parameters, scanner features, then OnLine and DEVICE_CONNECTED.
        /// SetDeviceParameters waits for the ChangeParameters state, so it has to run before
        /// SetDeviceOnline moves the device on.
        /// </summary>
        private void CmdConnect()
        {
            // Only NotInitialized or Unknown allow a connect; DeviceState is queried again for
            // each comparison and for the log text.
            if (DeviceState != VxDeviceState.NotInitialized && DeviceState != VxDeviceState.Unknown)
            {
                Log(TraceEventType.Error, "Scanner is already initialized. Current state is " + DeviceState.ToString());
                FireDeviceErrorEvent(DocumentIdNone, Error_DEVICE.INVALID_PARAMETERS, "Scanner in invalid state");
                return;
            }

            try
            {
                LoadDeviceList();

                // Empty when discovery found nothing after all of its retries.
                if (VxDevices.Count == 0)
                {
                    FireDeviceErrorEvent(DocumentIdNone, Error_DEVICE.COMMUNICATION_FAILURE, "Unable to locate any connected Panini devices");
                    return;
                }

                // When several devices are attached, only the first listed one is used.
                VxDevice vxDevice = VxDevices[0];
                _deviceType = (uint)vxDevice.DeviceType;
                // Example: a MyVisionX with ExitOutsidePocket false gets pocket 2, while any other
                // device type gets pocket 1 whatever the flag says.
                if ((_deviceType == (uint)VxDeviceTypes.MyVisionX) || (_deviceType == (uint)VxDeviceTypes.ImageProcessor))
                {
                    _pocket = ((ExitOutsidePocket == true) ? (byte)1 : (byte)2);
                }
                else
                {
                    _pocket = 1;
                }

                string serialNoStr = vxDevice.DeviceSerialNumber;
                Log(TraceEventType.Information, "StartUp serialNumber: " + serialNoStr);

                VisionXApiCallbackHandler cbFn = new VisionXApiCallbackHandler(ScannerMessage);
                // The delegate is pinned in a GCHandle because the native API keeps calling it
                // after StartUp returns. If it were collected, the next ScannerMessage callback
                // would call into freed memory. Dispose releases the handle, and the next connect
                // calls it for the handle of one that failed.
                Dispose();
                cbHandle = GCHandle.Alloc(cbFn); //To prevent garbage collection
                _deviceId = 0;
                // StartUp receives the serial from the device list and writes the native handle
                // into _deviceId.
                if(CheckApiReturn(VxFunctions.StartUp(serialNoStr, cbFn, out _deviceId), DocumentIdNone, "Startup"))
                {
                    Log(TraceEventType.Information, "StartUp resulting DeviceId: {0}" + _deviceId);
                    // A zero id after a successful StartUp leaves Closed true and TerminalNumber
                    // unchanged, but the rest of the connect still runs.
                    if (_deviceId != 0)
                    {
                        TerminalNumber = serialNoStr;
                        _closed = false;
                    }
                    // Device info is read right after StartUp; only its description and MaxDPM are
                    // logged.
                    LoadDeviceInfo();
                }
                else
                {
                    FireDeviceErrorEvent(DocumentIdNone, Error_DEVICE.UNKNOWN_SORTER_ERROR, "Error trying to initialize/start scanner");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from discovery, StartUp or device info ends the connect with an
                // UNKNOWN_SORTER_ERROR event; the steps after this block are outside the try.
                Log(TraceEventType.Error, "Exception in CmdConnect: " + ex.ToString());
                FireDeviceErrorEvent(DocumentIdNone, Error_DEVICE.UNKNOWN_SORTER_ERROR, "Error trying to initialize/start scanner");
                return;
            }

            // SetDeviceParameters runs only after a successful StartUp; a failed one or an
            // exception returns early above.
            if (SetDeviceParameters() == false)
            {
                return;
            }

            // Runs after parameters are set, so the franking and endorsing flags it fills are the
            // ones later used at start of scan and per document.
            GetScannerInfo();
            // A timeout here raises an error event but does not stop DEVICE_CONNECTED below.
            SetDeviceOnline();
            Log(TraceEventType.Information, "Firing DeviceEvent: DEVICE_CONNECTED");
            DeviceEvent evt = new DeviceEvent(DocumentIdNone, DeviceMessage.DEVICE_CONNECTED, 0, this);
            OnDeviceEvent(evt);
        }

        /// <summary>
        /// Reads up to 10 device entries into one unmanaged block. It waits 2000 ms first, then
        /// calls VApiGetDeviceList up to four times back to back until one reports at least one
        /// device. The list is cleared and rebuilt from the last call's count, and the block is
        /// freed in finally even if marshaling throws.
        /// </summary>
        protected void LoadDeviceList()
        {
            // The marshaled struct size is the stride of the native array; with a 100-byte struct
            // the block below is 1000 bytes.
            int sizeOfVxDeviceList = Marshal.SizeOf(new VxDeviceList());
            uint maxNoItems = 10;
            IntPtr ipDeviceList = Marshal.AllocHGlobal((int)(sizeOfVxDeviceList * maxNoItems));
            try
            {
                uint numItemsFound = 0;
                const int retryCount = 4;
                Thread.Sleep(WaitAfterShutdownMilliseconds);// Sleep for a while so that device is initialized properly. This is needed for Mac.
                for (int i = 0; i < retryCount; i++)
                {
                    // The return code is only logged; the loop decides on numItemsFound alone.
                    CheckApiReturn(VxFunctions.VApiGetDeviceList(ipDeviceList, maxNoItems, out numItemsFound), DocumentIdNone, "VApiGetDeviceList");
                    if (numItemsFound > 0)
                    {
                        break;
                    }
                }

                VxDevices.Clear();
                for (int itemIndex = 0; itemIndex < numItemsFound; itemIndex++)
                {
                    // This computes the address of entry itemIndex in the native array: base plus
                    // itemIndex times the struct size. With a 100-byte struct, entry 2 starts 200
                    // bytes in.
                    IntPtr ipVxDeviceListItem = IntPtr.Add(ipDeviceList, sizeOfVxDeviceList * itemIndex);
                    VxDeviceList vxDeviceList = (VxDeviceList)Marshal.PtrToStructure(ipVxDeviceListItem, typeof(VxDeviceList));
                    VxDevices.Add(new VxDevice(vxDeviceList));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(ipDeviceList);
            }
        }

        /// <summary>
        /// pptr points at a pointer the native call filled in. This reads that pointer, copies pLen
        /// bytes from it, frees it with FreeCoTaskMem and decodes the bytes as ASCII, so pLen 12
        /// gives a 12-character string including any trailing zero bytes.
        /// </summary>
        private string ReadPPString(IntPtr pptr, short pLen)
        {
            IntPtr[] stringPointer = new IntPtr[1];
            Marshal.Copy(pptr, stringPointer, 0, 1);

            byte[] b = new byte[pLen];
            Marshal.Copy(stringPointer[0], b, 0, pLen);
            Marshal.FreeCoTaskMem(stringPointer[0]);
            return Encoding.ASCII.GetString(b);
        }
        /// <summary>
        /// The boxed IntPtr is pinned so its address can serve as the pointer-to-string argument;
        /// the native call writes the string pointer there and the info struct into pDeviceInfo.
        /// The pin and the unmanaged block are released in finally, and the string itself is freed
        /// in ReadPPString.
        /// </summary>
        protected void LoadDeviceInfo()
        {
            short stringLength;
            IntPtr ptrContent = new IntPtr();
            IntPtr pDeviceInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DeviceInfo)));
            GCHandle gch = GCHandle.Alloc(ptrContent, GCHandleType.Pinned);
            try
            {
                IntPtr pptr = gch.AddrOfPinnedObject();

                if (CheckApiReturn(VxFunctions.GetIdCardDescription(_deviceId, pptr, out stringLength, pDeviceInfo), DocumentIdNone, "GetIdCardDescription"))
                {
                    _deviceInfo = (DeviceInfo)Marshal.PtrToStructure(pDeviceInfo, typeof(DeviceInfo));
                    string ansiDescription = ReadPPString(pptr, stringLength);
                    Log(TraceEventType.Information, string.Format("Device Info: Description: {0}, MaxDPM: {1}", ansiDescription, _deviceInfo.MaxDPM));
                }
            }
            finally
            {
                gch.Free();
                Marshal.FreeHGlobal(pDeviceInfo);
            }
        }

        /// <summary>
        /// Skips with a warning if the device is already feeding or not OnLine. The cartridge check
        /// must come before SendPrinterData, which sends nothing unless a cartridge was found.
        /// </summary>
        private void CmdStartScanning()
        {
            VxDeviceState vxState = DeviceState;
            if (vxState == VxDeviceState.Feeding)
            {
                Log(TraceEventType.Warning, "StartScanning aborted because the VisionApi device is already feeding");
                return;
            }
            if (vxState != VxDeviceState.OnLine)
            {
                Log(TraceEventType.Warning, "StartScanning aborted because the VisionApi device is not in OnLine state");
                return;
            }

            CheckForInkCartridge();
            // Text for the first document is sent with DocumentIdNone before feeding starts; later
            // documents get theirs in HandleSorterNewDocument.
            SendPrinterData(DocumentIdNone);

            CheckApiReturn(VxFunctions.StartFeeding(_deviceId), DocumentIdNone, "StartFeeding");
        }

        /// <summary>
        /// Only a Feeding device is told to stop; in any other state a second call just logs a
        /// warning.
        /// </summary>
        private void CmdStopScanning()
        {
            VxDeviceState vxState = DeviceState;
            if (vxState == VxDeviceState.Feeding)
            {
                CheckApiReturn(VxFunctions.StopFeeding(_deviceId), DocumentIdNone, "StopFeeding");
            }
            else
            {
                Log(TraceEventType.Warning, "CmdStopScanning called when scanner is wrong state: " + vxState.ToString());
            }
        }


        /// <summary>
        /// Stops feeding and waits up to 30 s for OnLine before ShutDown; the ShutDown runs even if
        /// StopFeeding fails or that wait times out.
        /// </summary>
        private void CmdClose()
        {
            if (DeviceState == VxDeviceState.Feeding)
            {
                if (CheckApiReturn(VxFunctions.StopFeeding(_deviceId), DocumentIdNone, "StopFeeding"))
                {
                    WaitForDeviceState(VxDeviceState.OnLine, WaitForOnlineStateMilliseconds);
                }
            }

            uint ret = VxFunctions.ShutDown(_deviceId);
            if (CheckApiReturn(ret, DocumentIdNone, "ShutDown"))
            {
                Log(TraceEventType.Information, string.Format("Close waiting {0} milliseconds after shutting down.", WaitAfterShutdownMilliseconds));
                Thread.Sleep(WaitAfterShutdownMilliseconds);

                // A failed ShutDown leaves Closed false, fires no disconnect event and keeps the
                // callback handle, since the native side may still call it.
                _closed = true;
                // Disconnect is raised before the callback handle is freed below.
                Log(TraceEventType.Information, "Firing DeviceEvent: DEVICE_DISCONNECTED");
                DeviceEvent evt = new DeviceEvent(DocumentIdNone, DeviceMessage.DEVICE_DISCONNECTED, 0, this);
                OnDeviceEvent(evt);
                Dispose();
            }
        }

        /// <summary>
        /// Called only from the DeviceState exception path. Unlike CmdClose it does not wait,
        /// change Closed, raise DEVICE_DISCONNECTED or free the callback handle, and it catches and
        /// logs any exception.
        /// </summary>
        private void Shutdown()
        {
            try
            {
                CheckApiReturn(VxFunctions.ShutDown(_deviceId), DocumentIdNone, "ShutDown");
            }
            catch (Exception ex)
            {
                Log(TraceEventType.Critical, "An exception occured trying to shutdown: " + ex.ToString());
            }
        }

        private void CmdEject()
        {
            // Not supported on MyVisionX and differs for ImageProcessors
            if (_deviceType == (uint)VxDeviceTypes.MyVisionX || _deviceType == (uint)VxDeviceTypes.ImageProcessor)
            {
                return;
            }

            // The device is put OnLine and must reach that state within 30 s before FreeTrack
            // sends the document to the pocket chosen at connect time.
            if (CheckApiReturn(VxFunctions.OnLine(_deviceId), DocumentIdNone, "OnLine") == true)
            {
                if (WaitForDeviceState(VxDeviceState.OnLine, WaitForOnlineStateMilliseconds) == true)
                {
                    CheckApiReturn(VxFunctions.FreeTrack(_deviceId, _pocket), DocumentIdNone, "FreeTrack");
                }
            }
        }

        private void LogVersionInfo()
        {
            try
            {
                StringBuilder apiVersionString = new StringBuilder(LongStringBufferSize);
                if (CheckApiReturn(VxFunctions.VApiGetVersion(apiVersionString, LongStringBufferSize), DocumentIdNone, "VApiGetVersion"))
                {
                    Log(TraceEventType.Information, "VApiGetVersion: " + apiVersionString.ToString());
                }

                StringBuilder releaseString = new StringBuilder(ShortStringBufferSize);
                if (CheckApiReturn(VxFunctions.GetApiRelease(releaseString, ShortStringBufferSize), DocumentIdNone, "GetApiRelease"))
                {
                    Log(TraceEventType.Information, "GetApiRelease: " + releaseString.ToString());
                }

                StringBuilder driverReleaseString = new StringBuilder(ShortStringBufferSize);
                if (CheckApiReturn(VxFunctions.GetDriverRelease(driverReleaseString, ShortStringBufferSize), DocumentIdNone, "GetDriverRelease"))
                {
                    Log(TraceEventType.Information, "GetDriverRelease: " + driverReleaseString.ToString());
                }
            }
            catch (Exception ex)
            {
                Log(TraceEventType.Error, "Exception in LogVersionInfo(): " + ex.ToString());
            }
        }

        /// <summary>
        /// Each feature query resets its flag first, so a failed GetDeviceFeature leaves franking
        /// or endorsing unsupported. modelType is reused as the output for all three features, and
        /// GetDeviceFeature zeroes it before each call.
        /// </summary>
        private void GetScannerInfo()
        {
            StringBuilder serialNoStr = new StringBuilder(ShortStringBufferSize);
            if (CheckApiReturn(VxFunctions.GetSerialNumber(_deviceId, serialNoStr, ShortStringBufferSize), DocumentIdNone, "GetSerialNumber"))
            {
                TerminalNumber = serialNoStr.ToString();
            }

            int modelType = 0;
            if (GetDeviceFeature((int)VxFunctions.DeviceFeature.DEVICE_FEATURE_MODELE, ref modelType))
            {
                string modelName;
                // Model values missing from the switch give "Unknown"; a failed query leaves
                // DeviceModel as it was.
                switch (modelType)
                {
                    case (int)VisionXModel.MYVX:
                        modelName = "My Vision X";
                        break;
                    case (int)VisionXModel.VX:
                        modelName = "Vision X";
                        break;
                    case (int)VisionXModel.VS:
                        modelName = "Vision S";
                        break;
                    case (int)VisionXModel.ID:
                        modelName = "I:Deal";
                        break;
                    case (int)VisionXModel.WID:
                        modelName = "wI:Deal";
                        break;
                    default:
                        modelName = "Unknown";
                        break;
                }

                DeviceModel = modelName;
            }

            _frankingSupported = false;
            if (GetDeviceFeature((int)VxFunctions.DeviceFeature.DEVICE_FEATURE_FRANKER, ref modelType))
            {
                // Only a franker value of exactly 1 counts as supported.
                _frankingSupported = modelType == 1;
                Log(TraceEventType.Information, string.Format("Device does {0} support franking", _frankingSupported ? string.Empty : "not"));
            }

            _endorsingSupported = false;
            if (GetDeviceFeature((int)VxFunctions.DeviceFeature.DEVICE_FEATURE_PRINTER, ref modelType))
            {
                // Any printer type other than Unknown counts as endorsing support.
                _endorsingSupported = modelType != (int)VisionXPrintType.Unknown;
                Log(TraceEventType.Information, string.Format("Device does {0} support endorsing. Printer type: {1}", _endorsingSupported ? string.Empty : "not", modelType));
            }
        }

        /// <summary>
        /// Skipped on MyVisionX or when no printer was found, leaving the previous
        /// _inkCartridgeInserted value in place; otherwise the flag is reset to false and then
        /// refreshed from the device.
        /// </summary>
        private void CheckForInkCartridge()
        {
            if ((_deviceType == (uint)VxDeviceTypes.MyVisionX) || (!_endorsingSupported))
            {
                return;
            }

            _inkCartridgeInserted = false;
            uint cartridgeId = 0;
            if (CheckApiReturn(VxFunctions.GetPrinterCartridgeInfo(_deviceId, out _inkCartridgeInserted, out cartridgeId), DocumentIdNone, "GetPrinterCartridgeInfo"))
            {
                Log(TraceEventType.Information, string.Format("The ink cartridge {0} installed. Cartridge Id is {1}", _inkCartridgeInserted ? "IS" : "IS NOT", cartridgeId));
            }
        }

        /// <summary>
        /// Returns false at the first failing step: the ChangeParameters wait, reading parameters,
        /// writing them, or any sorter parameter. It reads the device's current struct and changes
        /// only the fields set below, so every other field keeps the device's value.
        /// </summary>
        private bool SetDeviceParameters()
        {
            if (WaitForDeviceState(VxDeviceState.ChangeParameters, WaitForDeviceChangeParametersStateMilliseconds) == false)
            {
                FireDeviceErrorEvent(DocumentIdNone, Error_DEVICE.COMMUNICATION_FAILURE, "Error waiting to set device parmaeters");
                return false;
            }

            // Get the device parameters, make modifications, then set them.
            VxDeviceParameters vxDeviceParameters;
            IntPtr vxDeviceParametersPtr;
            int structSize = Marshal.SizeOf(new VxDeviceParameters());
            // The unmanaged buffer is freed right after the read and before the result is checked,
            // so it is released on both the success and failure paths.
            vxDeviceParametersPtr = Marshal.AllocHGlobal(structSize);

            vxDeviceParameters = new VxDeviceParameters();
            bool gotParameters = false;
            if (CheckApiReturn(VxFunctions.GetDeviceParameters(_deviceId, vxDeviceParametersPtr), DocumentIdNone, "GetDeviceParameters"))
            {
                gotParameters = true;
                vxDeviceParameters = (VxDeviceParameters)Marshal.PtrToStructure(vxDeviceParametersPtr, typeof(VxDeviceParameters));
            }

            Marshal.FreeHGlobal(vxDeviceParametersPtr);

            if (gotParameters == false)
            {
                //handled in  return CheckApiReturn above.
                return false;
            }

            // We want MICR reads, no golden master MICR samples, and single document mode.
            vxDeviceParameters.bMICREnable = true;
            vxDeviceParameters.bMICRSaveSamples = false;
            vxDeviceParameters.bOneDoc = SingleFeedMode;
            // Printing is enabled only when all four conditions hold; for example Endorse true
            // with an empty EndorseText leaves it off.
            vxDeviceParameters.bPrintEnable = ((Endorse == true) && (_endorsingSupported == true) && (_deviceType != (uint)VxDeviceTypes.MyVisionX) && String.IsNullOrEmpty(EndorseText) == false);
            vxDeviceParameters.cRejectSymbol = '?';
            vxDeviceParameters.nFeedingMode = 1;
            vxDeviceParameters.nMICRFont = 2; // MICR_FONT_E13_B
            vxDeviceParameters.nMICRSpaces = 1; // MICR_SPACE_STANDARD

            SetImagePropertiesTiff(ref vxDeviceParameters.ImagePropertiesFront1);     // This will be used for CheckImageFront, CheckImage2 and CheckImage3 from the DocumentCollection as well
            SetImagePropertiesNotUsed(ref vxDeviceParameters.ImagePropertiesFront2);  // We do not use the front grayscale image. This is so we can keep all document images on the system the same (i.e. for duplicate detection).
            SetImagePropertiesTiff(ref vxDeviceParameters.ImagePropertiesRear1);      // This will be used for CheckImage1 from the DocumentCollection
            SetImagePropertiesNotUsed(ref vxDeviceParameters.ImagePropertiesRear2);   // We do not use the rear grayscale image. This is so we can keep all document images on the system the same (i.e. for duplicate detection).

            // All ten snippet slots are turned off, matching the SNIPPETS_READY case in
            // ScannerMessage that does nothing with them.
            DisableImageSnippets(ref vxDeviceParameters);

            if (CheckApiReturn(VxFunctions.SetDeviceParameters(_deviceId, vxDeviceParameters), DocumentIdNone, "SetDeviceParameters") == false)
            {
               //handled in  return CheckApiReturn above.
                return false;
            }

            return (SetSorterParameters());
        }

        /// <summary>
        /// featureValue is zeroed first, so a failed call leaves zero; the size argument tells the
        /// native side it writes a four-byte int.
        /// </summary>
        private bool GetDeviceFeature(int feature, ref int featureValue)
        {
            featureValue = 0;
            return CheckApiReturn(VxFunctions.GetDeviceFeature(_deviceId, (uint)feature, ref featureValue, sizeof(int)), DocumentIdNone, "GetDeviceFeature");
        }

        /// <summary>
        /// The OnLine return code is only logged; success is judged by reaching the OnLine state
        /// within 30 s.
        /// </summary>
        protected void SetDeviceOnline()
        {
            CheckApiReturn(VxFunctions.OnLine(_deviceId), DocumentIdNone, "OnLine");
            if (!WaitForDeviceState(VxDeviceState.OnLine, WaitForOnlineStateMilliseconds))
            {
                FireDeviceErrorEvent(DocumentIdNone, Error_DEVICE.COMMUNICATION_FAILURE, "Timeout waiting for device to go online");
            }
        }

        /// <summary>
        /// Both TIFF slots get the same 200 dpi bitonal G4 settings, so front and back images
        /// arrive in one format.
        /// </summary>
        private void SetImagePropertiesTiff(ref VxImageProperties imageProperties)
        {
            imageProperties.ColorDepth = (uint)COLOR.COLOR_BIN; // Currently required with the Triple Threat thresholding system
            imageProperties.Format = (uint)SMART_IMAGE_TYPE.SMART_IMAGE_TIFF_G4; // For G4 group four compression format which is required for all check images in BAI
            imageProperties.Paging = ((uint)SMART_IMAGE_PAGING.SMART_IMAGE_PAGE1); // It doesn't matter what page
            imageProperties.Resolution = 200;
            imageProperties.Threshold = TiffImageThreshold;
        }

        /// <summary>
        /// Sets the image format to none for a slot whose image is not used.
        /// </summary>
        private void SetImagePropertiesNotUsed(ref VxImageProperties imageProperties)
        {
            imageProperties.ColorDepth = (uint)SMART_IMAGE_COLOR.SMART_IMAGE_COLOR_256_NOT_USED; // Currently required with the Triple Threat thresholding system
            imageProperties.Format = (uint)SMART_IMAGE_TYPE.SMART_IMAGE_NONE;
            imageProperties.Paging = ((uint)SMART_IMAGE_PAGING.SMART_IMAGE_DONT_CARE); // It doesn't matter what page
            imageProperties.Resolution = 200;
            imageProperties.Threshold = NotUsedImageThreshold;
        }

        private void DisableImageSnippets(ref VxDeviceParameters deviceParameters)
        {
            deviceParameters.SnippetProperties0.Enable = false;
            deviceParameters.SnippetProperties1.Enable = false;
            deviceParameters.SnippetProperties2.Enable = false;
            deviceParameters.SnippetProperties3.Enable = false;
            deviceParameters.SnippetProperties4.Enable = false;
            deviceParameters.SnippetProperties5.Enable = false;
            deviceParameters.SnippetProperties6.Enable = false;
            deviceParameters.SnippetProperties7.Enable = false;
            deviceParameters.SnippetProperties8.Enable = false;
            deviceParameters.SnippetProperties9.Enable = false;
        }

        /// <summary>
        /// Returns true without touching the sorter on MyVisionX and ImageProcessor. Otherwise the
        /// four setters run in order and the &amp;&amp; chain stops at the first failure, so later
        /// parameters are not sent after an earlier one fails.
        /// </summary>
        private bool SetSorterParameters()
        {
            if ((_deviceType == (uint)VxDeviceTypes.MyVisionX) || (_deviceType == (uint)VxDeviceTypes.ImageProcessor))
            {
                // Not supported on MyVisionX and unknown for ImageProcessors
                return true;
            }

            return (SetDoubleFeedDetectionEnabled() &&
                    SetDoubleFeedPhotoCellPower() &&
                    SetDoubleFeedTestPosInMillimeters() &&
                    SetDoubleFeedDetectionConfidence());
        }

        private bool SetDoubleFeedDetectionEnabled()
        {
            Log(TraceEventType.Information, string.Format("{0} double feed detection", _detectDoubleFeed ? "Enabling" : "Disabling"));
            // Sends 1 to enable or 0 to disable detection.
            return CheckApiReturn(VxFunctions.SetSorterParameter(_deviceId, (ushort)VxFunctions.SorterParameter.SORTER_PARAM_ENABLE_DOUBLE_FEED_DETECTION, (ushort)(_detectDoubleFeed ? 1 : 0)), DocumentIdNone, "SetSorterParameter");
        }

        private bool SetDoubleFeedPhotoCellPower()
        {
            // From VX API documentation: From 2 to 8
            _manufacturerFeatures.DoubleFeedPhotoCellPower = Math.Max(2, Math.Min(_manufacturerFeatures.DoubleFeedPhotoCellPower, 8));
            // Example: a stored power of 12 becomes 8 and 0 becomes 2. The clamped value is
            // written back, so ManufacturerFeatures shows what was sent and Convert.ToUInt16 never
            // sees a negative number.
            Log(TraceEventType.Information, string.Format("Setting SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION: {0}", _manufacturerFeatures.DoubleFeedPhotoCellPower));
            return CheckApiReturn(VxFunctions.SetSorterParameter(_deviceId, (ushort)VxFunctions.SorterParameter.SORTER_PARAM_POWER_FOR_DOUBLE_FEED_DETECTION, Convert.ToUInt16(_manufacturerFeatures.DoubleFeedPhotoCellPower)), DocumentIdNone, "SetSorterParameter");
        }

        private bool SetDoubleFeedTestPosInMillimeters()
        {
            // From VX API documentation: From 10 to 150 
            _manufacturerFeatures.DoubleFeedTestPosInMillimeters = Math.Max(10, Math.Min(_manufacturerFeatures.DoubleFeedTestPosInMillimeters, 150));
            // Example: 5 becomes 10 and 200 becomes 150 before the conversion to ushort.
            Log(TraceEventType.Information, string.Format("Setting SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION: {0}", _manufacturerFeatures.DoubleFeedTestPosInMillimeters));
            return CheckApiReturn(VxFunctions.SetSorterParameter(_deviceId, (ushort)VxFunctions.SorterParameter.SORTER_PARAM_DELAY_FOR_DOUBLE_FEED_DETECTION, Convert.ToUInt16(_manufacturerFeatures.DoubleFeedTestPosInMillimeters)), DocumentIdNone, "SetSorterParameter");
        }

        private bool SetDoubleFeedDetectionConfidence()
        {
            // From VX API documentation: From 2 to 10
            _manufacturerFeatures.DoubleFeedConfidence = Math.Max(2, Math.Min(_manufacturerFeatures.DoubleFeedConfidence, 10));
            // Example: 1 becomes 2 and 15 becomes 10.
            Log(TraceEventType.Information, string.Format("Setting SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION_MIN: {0}", _manufacturerFeatures.DoubleFeedConfidence));
            return CheckApiReturn(VxFunctions.SetSorterParameter(_deviceId, (ushort)VxFunctions.SorterParameter.SORTER_PARAM_CONFIDENCE_FOR_DOUBLE_FEED_DETECTION_MIN, Convert.ToUInt16(_manufacturerFeatures.DoubleFeedConfidence)), DocumentIdNone, "SetSorterParameter");
        }

        private bool SetMaxDPM()
        {
            return CheckApiReturn(VxFunctions.SetMaxDPM(_deviceId, _deviceInfo.MaxDPM), DocumentIdNone, "SetMaxDPM");
        }

        /// <summary>
        /// Sends nothing unless endorsing is on and supported, a cartridge was found at the last
        /// start of scan, the device is not MyVisionX and there is text. Before sending,
        /// OnDeviceFormatEndorseTextEvent lets a subscriber rewrite the text, and whatever
        /// FormattedEndorseText holds afterwards is printed.
        /// </summary>
        private void SendPrinterData(int docId)
        {
            if ((Endorse == false) ||                                      // Endorsing disabled
                (_endorsingSupported == false) ||                          // Printer not supported
                (_inkCartridgeInserted == false) ||                        // Cartridge not inserted
                (_deviceType == (uint)VxDeviceTypes.MyVisionX) ||          // MyVisionX does not support endorsing
                String.IsNullOrEmpty(EndorseText) == true)                 // No endorsement text set
            {
                return;
            }

            VxDeviceState vxState = DeviceState;

            // Each call builds a 14-point Arial font and marshals it by reference into the printer
            // call.
            FontSettings fontSettings = new FontSettings("Arial", 14);
            MvxFont mvxFont = fontSettings.ToMvxFont();

            // The event is invoked directly, so a format handler must be attached whenever
            // endorsing can be active; for the call made from CmdStartScanning the id is
            // DocumentIdNone.
            DeviceFormatEndorseTextEvent evt = new DeviceFormatEndorseTextEvent(docId, EndorseText, true);
            OnDeviceFormatEndorseTextEvent(evt);
            string formattedText = evt.FormattedEndorseText;

            Log(TraceEventType.Information, string.Format("Sending endorsement text to printer: ({0})", formattedText));

            CheckApiReturn(
                VxFunctions.SendPrinterData(_deviceId,
                                            0,
                                            ref mvxFont,
                                            formattedText,
                                            5,
                                            null,
                                            0,
                                            0),
                docId,
                "SendPrinterData");
        }

        /// <summary>
        /// Polls DeviceState every 100 ms until it equals the target or the deadline passes,
        /// returning false on timeout. Example: a 30000 ms wait for a device already in the target
        /// state returns true at once without sleeping, while one that never gets there returns
        /// false after about 300 polls. An exception in any poll also triggers the shutdown in
        /// DeviceState.
        /// </summary>
        private bool WaitForDeviceState(VxDeviceState targetDeviceState, double waitTimeMilliseconds)
        {
            Log(TraceEventType.Information, string.Format("Waiting {0} ms for device state: {1}", waitTimeMilliseconds, targetDeviceState.ToString()));
            DateTime waitForDateTime = DateTime.Now.AddMilliseconds(waitTimeMilliseconds);
            while (DeviceState != targetDeviceState)
            {
                if (DateTime.Now >= waitForDateTime)
                {
                    Log(TraceEventType.Information, string.Format("Timeout expired waiting for device state: {0}", targetDeviceState.ToString()));
                    return false;
                }
                Thread.Sleep(WaitForDeviceStateSleepMilliseconds);
            }

            Log(TraceEventType.Information, string.Format("Achieved device state: {0}", targetDeviceState.ToString()));
            return true;
        }

        #region Callback / Message Handlers

        /// <summary>
        /// Native callback reached through the pinned delegate. msgCode selects the message; for
        /// document messages msgData points at a native int holding the document id, and for
        /// IMAGES_READY at an images struct. Unlisted codes and the connect, disconnect and standby
        /// codes do nothing, and any exception is caught and logged so none propagates back into
        /// the native caller.
        /// </summary>
        public void ScannerMessage(short DeviceType, string serialNumber, int msgCode, IntPtr msgData)
        {
            Log(TraceEventType.Information, string.Format("ScannerMessage: DeviceType:{0} SerialNumber:{1} msgCode:{2} msgData:{3}", DeviceType, serialNumber, msgCode, msgData.ToString()));
            
            bool suppress = true;
            int documentId = 0;
            try
            {
                WMPAR wParam = (WMPAR)msgCode;
                Log(TraceEventType.Information, "ScannerMessage wParam : " + wParam.ToString());

                switch (wParam)
                {
                    case WMPAR.SORTER_CONNECTED:
                        //not called by the app - all connections happen through CmdConnect
                        break;
                    case WMPAR.SORTER_DISCONNECTED:
                    case WMPAR.STANDBY:
                        //not called by the app - all connections happen through CmdClose
                        break;  
                    // These codes need no handling here, so nothing is raised for them.
                    case WMPAR.SORTER_DOCUMENT_INSIDE_POCKET:
                    case WMPAR.MAGCARD:
                    case WMPAR.COMPRESSED_IMG_FOR_DECISION:
                        suppress = false;
                        break;
                    case WMPAR.SET_DOWNSTREAM_OPTIONS:
                        // A negative id becomes a uint above int.MaxValue, and Convert.ToInt32 in
                        // the handler then throws OverflowException, which the catch below logs.
                        documentId = (int)Marshal.PtrToStructure(msgData, typeof(int));
                        HandleSetDownstreamOptions((uint)documentId);
                        suppress = false;
                        break;
                    case WMPAR.DOC_COMPLETED:
                        documentId = (int)Marshal.PtrToStructure(msgData, typeof(int));
                        HandleDocComplete(documentId);
                        suppress = false;
                        break;
                    case WMPAR.SORTER_NEW_DOCUMENT:
                        documentId = (int)Marshal.PtrToStructure(msgData, typeof(int));
                        HandleSorterNewDocument(documentId);
                        suppress = false;
                        break;
                    case WMPAR.SORTER_SET_ITEM_OUTPUT:
                        documentId = (int)Marshal.PtrToStructure(msgData, typeof(int));
                        HandleSorterSetItemOutput(documentId);
                        suppress = false;
                        break;
                    // For this message the int is not a plain id: HandleSorterException splits it
                    // into a document id and an error code.
                    case WMPAR.SORTER_EXCEPTION:
                        documentId = (int)Marshal.PtrToStructure(msgData, typeof(int));
                        HandleSorterException((uint)documentId);
                        break;
                    // msgData is the images struct pointer itself, which HandleImagesReady reads
                    // and then hands back to FreeImagesBuffer.
                    case WMPAR.IMAGES_READY:
                        HandleImagesReady(msgData);
                        suppress = false;
                        break;
                    case WMPAR.SNIPPETS_READY:
                        //snippets not used
                        suppress = false;
                        break;
                    case WMPAR.SORTER_MICR_AVAILABLE:
                        documentId = (int)Marshal.PtrToStructure(msgData, typeof(int));
                        HandleSorterMicrAvailable((uint)documentId);
                        suppress = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                Log(TraceEventType.Error, "ScannerMessage Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// The new-document event is raised before the endorsement text is sent, so a handler can
        /// still change EndorseText or Endorse for this document.
        /// </summary>
        private void HandleSorterNewDocument(int docId)
        {
            Log(TraceEventType.Information, string.Format("Firing DeviceEvent: SORTER_NEW_DOCUMENT - '{0}'", docId));
            DeviceEvent evt = new DeviceEvent(docId, DeviceMessage.SORTER_NEW_DOCUMENT, 0, this);
            OnDeviceEvent(evt);
            SendPrinterData(docId);
        }

        private void HandleDocumentInsidePocket(int docId)
        {
            Log(TraceEventType.Information, string.Format("Firing DeviceEvent: SORTER_DOCUMENT_INSIDE_POCKET - '{0}'", docId));
            DeviceEvent evt = new DeviceEvent(docId, DeviceMessage.SORTER_DOCUMENT_INSIDE_POCKET, 0, this);
            OnDeviceEvent(evt);
        }

        /// <summary>
        /// Raises the event first, then routes the document to the pocket fixed at connect time, so
        /// the pocket does not vary per document.
        /// </summary>
        private void HandleSorterSetItemOutput(int docId)
        {
            Log(TraceEventType.Information, string.Format("Firing DeviceEvent: SORTER_SET_ITEM_OUTPUT - '{0}'", docId));
            DeviceEvent evt = new DeviceEvent(docId, DeviceMessage.SORTER_SET_ITEM_OUTPUT, 0, this);
            OnDeviceEvent(evt);

            CheckApiReturn(VxFunctions.SetPocket(_deviceId, docId, _pocket), docId, string.Format("SetPocket: {0}", _pocket));
        }

        /// <summary>
        /// Reads the codeline with GetMicrCodeline into a 256-character buffer; on failure only a
        /// log entry results and no MICR event is raised.
        /// </summary>
        private void HandleSorterMicrAvailable(uint docId)
        {
            int documentId = Convert.ToInt32(docId);

            StringBuilder micrLine = new StringBuilder(LongStringBufferSize);
            if (CheckApiReturn(VxFunctions.GetMicrCodeline(_deviceId, micrLine, LongStringBufferSize), documentId, "GetMicrCodeline"))
            {
                Log(TraceEventType.Information, string.Format("Firing MicrEvent: '{0}'", docId));
                DeviceMicrEvent evt = new DeviceMicrEvent(documentId, micrLine.ToString());
                OnDeviceMicrEvent(evt);
            }
        }

        /// <summary>
        /// Raises the downstream-options event first, then enables franking for this document only
        /// when Frank is set and the device reported a franker; Frank without one only logs.
        /// </summary>
        private void HandleSetDownstreamOptions(uint docId)
        {
            int documentId = Convert.ToInt32(docId);

            Log(TraceEventType.Information, string.Format("Firing DeviceEvent: SET_DOWNSTREAM_OPTIONS - '{0}'", docId));
            DeviceEvent evt = new DeviceEvent(documentId, DeviceMessage.SET_DOWNSTREAM_OPTIONS, 0, this);
            OnDeviceEvent(evt);

            if (Frank)
            {
                if (_frankingSupported)
                {
                    CheckApiReturn(VxFunctions.EnableFranking(_deviceId, 1, EndorsementTextOffset), documentId, "EnableFranking");
                }
                else
                {
                    Log(TraceEventType.Information, "Device does not support franking");
                }
            }
        }

        private void ImagesReady(ImagesStruct imageStruct)
        {
            CheckScan checkScan = new CheckScan();
            checkScan.ScannerDocIdNumber = Convert.ToInt32(imageStruct.DocNumber);

            IntPtr imgPtr = imageStruct.Images;
            CompressedImage frontImage = (CompressedImage)Marshal.PtrToStructure(imgPtr, typeof(CompressedImage));
            checkScan.ImageFrontArray = new byte[frontImage.BufferLen];
            Marshal.Copy(frontImage.pBuffer, checkScan.ImageFrontArray, 0, frontImage.BufferLen);

            int jumpMemory = Marshal.SizeOf(frontImage);
            imgPtr = IntPtr.Add(imgPtr, jumpMemory * 2); //For backside image I jump the handle of 2 images to get the tiff.
            CompressedImage backImage = (CompressedImage)Marshal.PtrToStructure(imgPtr, typeof(CompressedImage));
            checkScan.ImageBackArray = new byte[backImage.BufferLen];
            Marshal.Copy(backImage.pBuffer, checkScan.ImageBackArray, 0, backImage.BufferLen);
            checkScan.BImageRetrieved = true;

            Log(TraceEventType.Information, string.Format("Firing DeviceImageEvent: '{0}'", checkScan.ScannerDocIdNumber));

            DeviceImageEvent evt = new DeviceImageEvent(checkScan.ScannerDocIdNumber, checkScan);
            OnDeviceImageEvent(evt);
        }

        /// <summary>
        /// Copies the first image entry and the entry two structs further on into managed arrays,
        /// then frees the native buffer, so the event carries managed data only. Example: with a
        /// 16-byte CompressedImage the back entry is read at offset 32.
        /// </summary>
        private void HandleImagesReady(IntPtr imagesStructPtr)
        {
            ImagesStruct imageStruct = (ImagesStruct)Marshal.PtrToStructure(imagesStructPtr, typeof(ImagesStruct));

            CheckScan checkScan = new CheckScan();
            checkScan.ScannerDocIdNumber = Convert.ToInt32(imageStruct.DocNumber);

            IntPtr imgPtr = imageStruct.Images;
            CompressedImage frontImage = (CompressedImage)Marshal.PtrToStructure(imgPtr, typeof(CompressedImage));
            checkScan.ImageFrontArray = new byte[frontImage.BufferLen];
            Marshal.Copy(frontImage.pBuffer, checkScan.ImageFrontArray, 0, frontImage.BufferLen);

            int jumpMemory = Marshal.SizeOf(frontImage);
            imgPtr = IntPtr.Add(imgPtr, jumpMemory * 2); //For backside image I jump the handle of 2 images to get the tiff.
            CompressedImage backImage = (CompressedImage)Marshal.PtrToStructure(imgPtr, typeof(CompressedImage));
            checkScan.ImageBackArray = new byte[backImage.BufferLen];
            Marshal.Copy(backImage.pBuffer, checkScan.ImageBackArray, 0, backImage.BufferLen);

            // The buffer is freed before the event is raised; a failed free is only logged and the
            // images are still delivered.
            CheckApiReturn(VxFunctions.FreeImagesBuffer(imagesStructPtr), checkScan.ScannerDocIdNumber, "FreeImagesBuffer");

            checkScan.BImageRetrieved = true;

            Log(TraceEventType.Information, string.Format("Firing DeviceImageEvent: '{0}'", checkScan.ScannerDocIdNumber));

            DeviceImageEvent evt = new DeviceImageEvent(checkScan.ScannerDocIdNumber, checkScan);
            OnDeviceImageEvent(evt);
        }

        /// <summary>
        /// Only raises DOC_COMPLETED; no native call follows.
        /// </summary>
        private void HandleDocComplete(int docId)
        {
            Log(TraceEventType.Information, string.Format("Firing DeviceEvent: DOC_COMPLETED - '{0}'", docId));
            DeviceEvent evt = new DeviceEvent(docId, DeviceMessage.DOC_COMPLETED, 0, this);
            OnDeviceEvent(evt);
        }

        private void HandleStandBy()
        {
            Log(TraceEventType.Information, "Firing DeviceEvent: STANDBY");
            DeviceEvent evt = new DeviceEvent(DocumentIdNone, DeviceMessage.STANDBY, 0, this);
            OnDeviceEvent(evt);
        }

        /// <summary>
        /// Drops any exception that arrives within 10 s of the last one passed on, then splits the
        /// packed code: the high 16 bits are the document id and the low 16 bits the error code.
        /// Example: 0x00070012 gives document 7 and error code 0x12, which is 18.
        /// </summary>
        private void HandleSorterException(uint fullCode)
        {
            TimeSpan timeBetweenErrors = DateTime.Now.Subtract(_lastSorterErrorReported);
            if (timeBetweenErrors.TotalSeconds < 10.0)
            {
                //Supress errors reported more than once within ten seconds.
                return;
            }

            _lastSorterErrorReported = DateTime.Now;

            int docId = (int)((fullCode & 0xFFFF0000) >> 16);
            uint errorCode = fullCode & 0x0000FFFF;

            StringBuilder stringBuilder = new StringBuilder(LongStringBufferSize);
            // The return of this lookup is ignored, so a failed lookup leaves the description in
            // the message empty.
            VxFunctions.VApiGetErrorStringFromCode(errorCode, stringBuilder, LongStringBufferSize);

            // Codes that MapDeviceError does not list become COMMUNICATION_FAILURE.
            Error_DEVICE deviceError = MapDeviceError(errorCode);

            ReportError(docId, deviceError, string.Format("SorterException with error code: {0} (\"{1}\") for document: {2}", errorCode, stringBuilder, docId));
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Static so the VisionApiFeatures field initializer can take it before the constructor
        /// runs; every entry is tagged VisionApi.
        /// </summary>
        private static void Log(TraceEventType entryType, string message)
        {
            AppLog.Log(entryType, "VisionApi", message);
        }

        /// <summary>
        /// Zero is the only success code. A failure is logged with the native description but
        /// raises no event, so each caller decides whether to fire OnDeviceErrorEvent.
        /// </summary>
        private bool CheckApiReturn(uint vapiResultCode, int docId, string methodName, bool logSuccess = true)
        {
            bool calledSuccessfully = (vapiResultCode == 0);
            if (calledSuccessfully)
            {
                if (logSuccess == true)
                {
                    Log(TraceEventType.Information, string.Format("{0} - SUCCEEDED", methodName));
                }
            }
            else
            {
                string errorString = GetErrorStringForErrorCode(vapiResultCode);
                Log(TraceEventType.Error, string.Format("{0} - FAILED with error code {1}: {2}", methodName, vapiResultCode, errorString));
            }

            return calledSuccessfully;
        }

        /// <summary>
        /// Uses a 512-character buffer; if the lookup itself fails the description is empty.
        /// </summary>
        private static string GetErrorStringForErrorCode(uint errorCode)
        {
            int bufferSize = 512;
            StringBuilder stringBuilder = new StringBuilder(bufferSize);
            uint retVal = VxFunctions.VApiGetErrorStringFromCode(errorCode, stringBuilder, bufferSize);
            if (retVal == 0)
            {
                return stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Logs, raises OnDeviceErrorEvent, then logs the device state, which is one more native
        /// GetDeviceState call made after the handlers have run.
        /// </summary>
        private void ReportError(int docId, Error_DEVICE deviceError, string errorMessage)
        {
            Log(TraceEventType.Error, errorMessage);
            DeviceErrorEvent evt = new DeviceErrorEvent(docId, deviceError, errorMessage);
            OnDeviceErrorEvent(evt);
            Log(TraceEventType.Error, string.Format("Device state at time of error: " + DeviceState.ToString(), docId));
        }

        private Error_DEVICE MapApiError(uint errorCode)
        {
            switch (errorCode)
            {
                default:
                    return Error_DEVICE.UNKNOWN_SORTER_ERROR;
            }
        }

        /// <summary>
        /// Maps the low 16-bit code of a sorter exception one to one onto Error_DEVICE; any code
        /// not listed becomes COMMUNICATION_FAILURE.
        /// </summary>
        private Error_DEVICE MapDeviceError(uint errorCode)
        {
            switch (errorCode)
            {
                case MvxApi.DEVICE_ERR_SORTER_ERROR_PENDING:
                    return Error_DEVICE.SORTER_ERROR_PENDING;
                case MvxApi.DEVICE_ERR_FEED_FAILURE:
                    return Error_DEVICE.FEED_FAILURE;
                case MvxApi.DEVICE_ERR_FULL_POCKET:
                    return Error_DEVICE.FULL_POCKET;
                case MvxApi.DEVICE_ERR_SAFETY:
                    return Error_DEVICE.SAFETY;
                case MvxApi.DEVICE_ERR_GET_LAST_DOC_POCKETED_ID:
                    return Error_DEVICE.GET_LAST_DOC_POCKETED_ID;
                case MvxApi.DEVICE_ERR_FEED_DOCUMENT:
                    return Error_DEVICE.FEED_DOCUMENT;
                case MvxApi.DEVICE_ERR_TRACK_NOT_CLEAR:
                    return Error_DEVICE.TRACK_NOT_CLEAR;
                case MvxApi.DEVICE_ERR_SET_POCKET:
                    return Error_DEVICE.SET_POCKET;
                case MvxApi.DEVICE_ERR_GET_LAST_DOC_ID:
                    return Error_DEVICE.GET_LAST_DOC_ID;
                case MvxApi.DEVICE_ERR_READ_MICR_SIZE:
                    return Error_DEVICE.READ_MICR_SIZE;
                case MvxApi.DEVICE_ERR_READ_MICR_WAVEFORM_CHUNK:
                    return Error_DEVICE.READ_MICR_WAVEFORM_CHUNK;
                case MvxApi.DEVICE_ERR_DIFFERENT_MICR_SIZE:
                    return Error_DEVICE.DIFFERENT_MICR_SIZE;
                case MvxApi.DEVICE_ERR_MICR_BUFFER_OVERFLOW:
                    return Error_DEVICE.MICR_BUFFER_OVERFLOW;
                case MvxApi.DEVICE_ERR_MICR_READING:
                    return Error_DEVICE.MICR_READING;
                case MvxApi.DEVICE_ERR_ACQUISITION_FAILED:
                    return Error_DEVICE.ACQUISITION_FAILED;
                case MvxApi.DEVICE_ERR_COMPRESSION_ERR:
                    return Error_DEVICE.COMPRESSION_ERR;
                case MvxApi.DEVICE_ERR_READ_ERROR:
                    return Error_DEVICE.READ_ERROR;
                case MvxApi.DEVICE_ERR_CREATE_COMPENSATION_TABLES:
                    return Error_DEVICE.CREATE_COMPENSATION_TABLES;
                case MvxApi.DEVICE_ERR_ID_CARD:
                    return Error_DEVICE.ID_CARD;
                case MvxApi.DEVICE_ERR_DEVICE_ENABLING:
                    return Error_DEVICE.DEVICE_ENABLING;
                case MvxApi.DEVICE_ERR_LOADING_OCR:
                    return Error_DEVICE.LOADING_OCR;
                case MvxApi.DEVICE_ERR_FEEDER_EMPTY:
                    return Error_DEVICE.FEEDER_EMPTY;
                case MvxApi.DEVICE_ERR_FREE_TRACK_FAILED:
                    return Error_DEVICE.FREE_TRACK_FAILED;
                case MvxApi.DEVICE_ERR_STANDBY:
                    return Error_DEVICE.STANDBY;
                case MvxApi.DEVICE_ERR_INVALID_SEND_PRINTER:
                    return Error_DEVICE.INVALID_SEND_PRINTER;
                case MvxApi.DEVICE_ERR_FEEDER_LIMIT:
                    return Error_DEVICE.FEEDER_LIMIT;
                case MvxApi.DEVICE_ERR_WAITING_FEEDER_EMPTY:
                    return Error_DEVICE.WAITING_FEEDER_EMPTY;
                case MvxApi.DEVICE_ERR_FEEDER_LIMIT_RESET:
                    return Error_DEVICE.FEEDER_LIMIT_RESET;
                case MvxApi.DEVICE_ERR_FRANKING_FAILED:
                    return Error_DEVICE.FRANKING_FAILED;
                default:
                    return Error_DEVICE.COMMUNICATION_FAILURE;
            }
        }

        private Error_DEVICE MapUsbError(uint errorCode)
        {
            return Error_DEVICE.COMMUNICATION_FAILURE;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Dispose only frees the callback handle, and the IsAllocated check lets it run more
            // than once. CmdClose calls it only after a successful ShutDown.
            if (cbHandle.IsAllocated)
            {
                cbHandle.Free();
            }
        }
       
        #endregion
        #endregion
    }
}
