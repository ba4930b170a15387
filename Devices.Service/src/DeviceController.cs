/*
 * Coordinates one middleware device, with optional scanner and card-swipe parts, between client
 * calls and the device's own events. The device is held in a static property shared by every
 * DeviceController instance. Clients first create the items manager and open the middleware
 * device, which attaches the event handlers, then open the connection, start and stop scans, and
 * finally close and disconnect. Device events drive the scan pipeline: a new-document event
 * registers an item, MICR, image and endorsement events fill it in by document id, and a
 * completed-document event moves it into the cache or into RescanItem. Remote deposit calls copy
 * credentials into the items manager's shared service settings before each server request.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.Events;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.Properties;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class DeviceController
    {
        #region Private Members

        // thread-safe data access
        private readonly object _syncLock = new object();
        /// <summary>
        /// Holds the item queues, the image cache and the service settings for the current session
        /// type. It is null until CreateItemsManager runs, and the device event handlers and remote
        /// deposit methods use it without a null check.
        /// </summary>
        private ItemsManager _itemsManager;

        // override property status for open/close and long ops
        private string _deviceStatus = "Device Closed.";
        /// <summary>
        /// Set for the duration of MiddlewareOpen and DeviceOpen, and the start and close methods
        /// refuse to run while it is set. DeviceStopScanning, MiddlewareDisconnect and the
        /// DEVICE_DISCONNECTED event clear it.
        /// </summary>
        private bool _isDeviceBusy;
        /// <summary>
        /// True from a start request until a single-feed document completes, a stop, a close or a
        /// disconnect. While it is true, further start requests return false.
        /// </summary>
        private bool _isDeviceScanning;
        /// <summary>
        /// Marks a DeviceClose in progress, so a concurrent DeviceClose waits before running its
        /// own close.
        /// </summary>
        private bool _isDeviceClosing;
        /// <summary>
        /// The session type passed to the last DeviceOpen call that got as far as connecting. It is
        /// attached to card swipe events and reset to None on close.
        /// </summary>
        private SessionType _activeSessionType;
        private string _cardData = string.Empty;

        #endregion

        #region Public Events

        /// <summary>
        /// Carries service-level messages such as middleware connected, middleware disconnected,
        /// configured devices and shutdown.
        /// </summary>
        public event ServiceControllerEventDelegate OnServiceControllerEvent;
        /// <summary>
        /// Raised only by SetDeviceStatus, with the new status text.
        /// </summary>
        public event ControllerEventDelegate OnDeviceStatusChanged;
        /// <summary>
        /// Raised for device error events, and when a completed single-feed item cannot be read
        /// back from the queue.
        /// </summary>
        public event ControllerEventDelegate OnDeviceError;
        /// <summary>
        /// Raised in single-feed sessions with each completed item, after the item has been taken
        /// out of the queue.
        /// </summary>
        public event SingleScanEventDelegate OnSingleCheckScanned;
        /// <summary>
        /// Raised for each card swipe whose data is non-empty.
        /// </summary>
        public event CardSwipeEventDelegate OnCardSwiped;

        #endregion

        #region Public Properties

        public static TaskScheduler UiThreadContext { get; set; }

        /// <summary>
        /// Set by CreateItemsManager. Because it is static, the last call from any controller
        /// instance wins.
        /// </summary>
        public static SessionType SessionType { get; set; }

        /// <summary>
        /// Backing store shared by all DeviceController instances, so every controller sees the
        /// same device.
        /// </summary>
        private static Abstraction.Library.Device TheMiddlewareDevice { get; set; }

        public static Abstraction.Library.Device MiddlewareDevice
        {
            get { return TheMiddlewareDevice; }
            set
            {
                // Disposal happens only when a non-null device is replaced by null and its common
                // part is IDisposable; assigning one device over another disposes nothing. The
                // dispose runs in a task continuation, and the setter blocks until it finishes.
                // The continuation reads MiddlewareDevice, so the backing field must still hold
                // the old device while it runs; clearing the field before the wait would make the
                // continuation see null.
                if(TheMiddlewareDevice != null && value == null && TheMiddlewareDevice.DeviceCommon is IDisposable)
                {
                    Task task = Task.Factory.StartNew(() => (object)null).
                        ContinueWith(_ => {
                                             ((IDisposable)MiddlewareDevice.DeviceCommon).Dispose();
                        });
                    task.Wait();
                }

                TheMiddlewareDevice = value;
            }
        }

        /// <summary>
        /// Each flag accessor takes _syncLock for a single read or write of its field.
        /// </summary>
        public bool IsDeviceBusy
        {
            get
            {
                bool result;
                lock (_syncLock)
                {
                    result = _isDeviceBusy;
                }

                return result;

            }
            set
            {
                lock (_syncLock)
                {
                    _isDeviceBusy = value;
                }
            }
        }

        public bool IsDeviceScanning
        {
            get
            {
                bool result;
                lock (_syncLock)
                {
                    result = _isDeviceScanning;
                }

                return result;
            }
            set
            {
                lock (_syncLock)
                {
                    _isDeviceScanning = value;
                }
            }
        }

        /// <summary>
        /// The last status text, either formatted by SetDeviceStatus or written directly by the
        /// device event handlers.
        /// </summary>
        public string DeviceStatus
        {
            get
            {
                string result;
                lock (_syncLock)
                {
                    result = _deviceStatus;
                }

                return result;
            }
            set
            {
                lock (_syncLock)
                {
                    _deviceStatus = value;
                }
            }
        }

        #endregion

        #region Constructor

        public DeviceController()
        {
            Log(TraceEventType.Information, "Initialized.");
            // Resets the static sequence counter that remote deposit endorsements fall back to
            // when no item is found. Since the counter is static, constructing another controller
            // resets it for all of them.
            Rdws.NSequence = 0;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The item from the latest rescan, or null until one completes.
        /// </summary>
        public Item RescanItem { get; set; }
        /// <summary>
        /// Chooses where completed documents go. DeviceStartScanning sets it to false and
        /// RdcDeviceStartRescan sets it to true.
        /// </summary>
        public bool Rescan { get; set; }

        #endregion

        #region Private Functions

        /// <summary>
        /// Maps the scanner's own MICR symbol characters onto a common set by position: the
        /// character at index i of symbolSet is replaced everywhere in micr by the character at
        /// index i of the target string. Each replacement runs on the result of the previous one.
        /// Example: with symbolSet "AB" and micr "A12B", the first pass turns A into the target's
        /// first character and the second turns B into its second, giving "t12o". An empty
        /// symbolSet returns micr unchanged.
        /// </summary>
        private static string ConvertMicr(string micr, string symbolSet)
        {
            /* this is horrendous, but was the easiest/lowest error solution...
             * 
             * Scanners don't appear to scan micr's in some consistent format
             * such as CMC7, E13B or Unicode.  (e.g. EC-880M and others return
             * values other than 0-9a-d*+-).  There may or may not be an underlying
             * convention visible if we had samples from all scanners.  It will 
             * need to be tested on each new scanner for compatability.
             * 
             * Foreign symbol tables probably exist, but those characters were changed
             * to the common symbols as requested.  There are additional symbols
             * in the code we are unable to decode into an existing solution, so we
             * will make do with what we have. 
             */

            int index = 0;
            const string targetSymbolSetA = "toa- ?";
            foreach (char ch in symbolSet)
            {
                micr = micr.Replace(ch, targetSymbolSetA[index]);
                index++;
            }
            return micr;
        }

        /// <summary>
        /// Checks that a device exists and belongs to the caller's session. The result is true only
        /// when middlewareDevice is non-null and its terminal number matches terminalNumber. The
        /// scan, stop and close methods use this to reject requests from a session bound to another
        /// terminal.
        /// </summary>
        private static bool IsInitializedDevice(Abstraction.Library.Device middlewareDevice, string deviceMake, string terminalNumber)
        {
            bool result = false;

            if (middlewareDevice == null)
            {
                Log(TraceEventType.Warning, "In IsInitializedDevice, Middleware Device is null");
                return result;
            }

            bool isSameTerminalNumber = IsSameTerminalNumber(middlewareDevice, terminalNumber);
            if (isSameTerminalNumber)
            {
                result = true;
            }
            else
            {
                Log(TraceEventType.Warning, string.Format("In IsInitializedDevice; SameTerminalNum: '{0}'", isSameTerminalNumber.ToString()));
            }

            return result;
        }

        /// <summary>
        /// A null on either side gives false before any comparison is made. Example: a session
        /// terminal "T01" matches a device reporting "t01", because the comparison ignores case. If
        /// the device reports a null terminal number, Equals on the non-null argument returns
        /// false.
        /// </summary>
        private static bool IsSameTerminalNumber(Abstraction.Library.Device middlewareDevice, string terminalNumber)
        {
            if (middlewareDevice == null || terminalNumber == null)
            {
                Log(TraceEventType.Warning, "In IsSameTerminalNumber, returning false: Middleware Device or terminalNumber is null");
                return false;
            }

            // DeviceCommon is dereferenced without a check, so any device passed here must have
            // its common part.
            var middlewareDeviceTerm = middlewareDevice.DeviceCommon.TerminalNumber;
            var isSameTerminalNumber = terminalNumber.Equals(middlewareDeviceTerm, StringComparison.OrdinalIgnoreCase);

            if (!isSameTerminalNumber)
            {
                Log(
                                TraceEventType.Warning,
                                string.Format(
                                    "In IsSameTerminalNumber, returning false; middlewareDeviceTerm: '{0}' terminalNumber: '{1}'",
                                    middlewareDeviceTerm,
                                    terminalNumber)
                    );
            }

            return isSameTerminalNumber;
        }

        /// <summary>
        /// Every message from this class goes to the shared application log under the source name
        /// DeviceController.
        /// </summary>
        private static void Log(TraceEventType entryType, string message)
        {
            AppLog.Log(entryType, "DeviceController", message);
        }

        // sets the device status and fires the event to the client
        private string SetDeviceStatus(string resourceValue, object arg0 = null, object arg1 = null)
        {
            // The resource strings are format templates with a fixed argument layout: {0} is
            // always null and so formats as empty, {1} is the device make, {2} the terminal
            // number, {3} arg0 and {4} arg1. With no device, make and terminal number also format
            // as empty. Example: the template "{1} on {2}: {3}", with make M, terminal T01 and
            // arg0 "x", yields "M on T01: x".
            string deviceModel = MiddlewareDevice == null ? null : MiddlewareDevice.DeviceCommon.DeviceModel;
            string deviceMake = MiddlewareDevice == null ? null : MiddlewareDevice.DeviceCommon.DeviceMake;
            string terminalNumber = MiddlewareDevice == null ? null : MiddlewareDevice.DeviceCommon.TerminalNumber;
            DeviceStatus = string.Format(resourceValue, null, deviceMake, terminalNumber, arg0, arg1);

            // Only status set through this method reaches OnDeviceStatusChanged. The device event
            // handlers that assign DeviceStatus directly change the stored text without raising
            // the event.
            if (OnDeviceStatusChanged != null)
            {
                OnDeviceStatusChanged(new ControllerDeviceEvent(DeviceStatus));
            }

            return DeviceStatus;
        }

        /// <summary>
        /// Starts the scanner; if it throws, the scanning flag set before is cleared again.
        /// </summary>
        private void StartScanning(IScanner scanner)
        {
            try
            {
                scanner.StartScanning();
            }
            catch (Exception)
            {
                IsDeviceScanning = false;
                throw;
            }
        }

        /// <summary>
        /// Cashletting sessions endorse on the right; every other session type, including None,
        /// endorses on the left.
        /// </summary>
        private EndorsementPosition GetEndorsementPosition(SessionType sessionType)
        {
            return sessionType == SessionType.Cashletting ? EndorsementPosition.Right : EndorsementPosition.Left;
        }

        #endregion

        #region Public Methods

        // Utility Methods
        // Pass-Through events for SignalR

        /// <summary>
        /// Fire the OnServiceControllerEvent event
        /// </summary>
        public void FireOnServiceControllerEvent(ServiceEvent serviceControllerEvent)
        {
            // OnServiceControllerEvent is invoked without a null check here and in the other
            // methods that raise it. A handler must be attached before any of them run, or the
            // call throws a NullReferenceException.
            OnServiceControllerEvent(serviceControllerEvent);
        }

        /// <summary>
        /// Method to create a new items manager
        /// </summary>
        public void CreateItemsManager(SessionType sessionType)
        {
            // Must run before any method that touches _itemsManager, including the device event
            // handlers and the remote deposit calls. The first call creates the manager. A later
            // call for the same session type keeps it, so its queues and image cache survive. A
            // call for a different type replaces it, which discards what the old manager held.
            Log(TraceEventType.Information, string.Format("Session Type: '{0}'", sessionType));

            //Set Static Type
            SessionType = sessionType;

            if (_itemsManager == null)
            {
                Log(TraceEventType.Information, string.Format("Session Type: '{0}'", sessionType));
                _itemsManager = new ItemsManager(sessionType);
            }
            else
            {
                if (_itemsManager.SessionType != sessionType)
                {
                    Log(TraceEventType.Information, string.Format("New Session: '{0}', Old Session: '{1}'", sessionType, _itemsManager.SessionType));
                    _itemsManager = new ItemsManager(sessionType);
                }

                //Cache Cleanup
                int preCount = _itemsManager.ImageResponseDictionary.Count;
                // Cleanup runs only on calls that reuse or replace an existing manager, and only
                // when more than 500 images are cached. The cutoff is today's midnight minus one
                // day, so entries added on or before the start of yesterday are removed: an image
                // cached yesterday afternoon stays, and one from two days ago goes. The count can
                // remain above 500 if the entries are recent.
                if (preCount > 500)
                {
                    Log(TraceEventType.Information, string.Format("Image Cache over threshold...  Count: '{0}'", preCount.ToString()));
                    // Removing entries while enumerating is permitted, because
                    // ConcurrentDictionary enumeration tolerates concurrent changes.
                    foreach (var itemImage in _itemsManager.ImageResponseDictionary)
                    {
                        if (DateTime.Now.Date.AddDays(-1) >= itemImage.Value.DateAdded)
                        {
                            ItemImage value;
                            _itemsManager.ImageResponseDictionary.TryRemove(itemImage.Key, out value);
                        }
                    }
                }
                int postCount = _itemsManager.ImageResponseDictionary.Count;
                Log(TraceEventType.Information, string.Format("Image Cache Count: '{0}'", postCount.ToString()));

            }

            Log(TraceEventType.Information, "Creating Items Manager... Done.");
        }

        /// <summary>
        /// Get the scanned item from the queue
        /// </summary>
        public ItemData GetScannedItem(SessionType sessionType)
        {
            try
            {
                // Batch id -1 selects the queued entries whose key carries -1 as the batch.
                // GetItems removes all such entries of this session type and returns them oldest
                // first, so the first element is the earliest scanned. Any further items are taken
                // out of the queue as well and discarded.
                List<ItemData> result = GetItems(sessionType, -1);
                if (result != null && result.Count > 0)
                {
                    if (result.Count > 1)
                    {
                        // This should never happen...
                        Log(TraceEventType.Error, string.Format("RDS GetScannedItem returned {0} checks.", result.Count));
                    }
                    return result[0];  //No need to hold multiple checks in queue
                }

                // Should never get here -- unless...
                Log(TraceEventType.Error, "RDS GetScannedItem called with no checks availabled");
            }
            catch (Exception ex)
            {
                Log(TraceEventType.Error, "Exception in GetScannedItem(): " + ex.ToString());
            }

            // Null means nothing was queued or the retrieval threw. The exception is logged, not
            // rethrown.
            return null;
        }

        /// <summary>
        /// Method to Get Item Responses (for a Batch, if specified)
        /// </summary>
        public List<ItemData> GetItems(SessionType sessionType, int batchId)
        {
            // Drains matching entries from the manager's response queue rather than copying them,
            // so a second call returns only items completed since the first. Keys are (session
            // type, batch id, item key).
            List<ItemData> result = new List<ItemData>();

            ItemData removedItemData = null;
            foreach (var dataResponseDictionary in _itemsManager.DataResponseDictionary)
            {
                // The removal key reuses the current entry's third element with the requested
                // session type and batch, so the removal succeeds only when the entry's own type
                // and batch match. Example: with entries (SingleFeed, -1, "a") and (RemoteDeposit,
                // 7, "b"), GetItems(SingleFeed, -1) removes and returns "a". It logs "b" as not
                // returning and leaves it queued.
                if (_itemsManager.DataResponseDictionary.TryRemove(new Tuple<SessionType, int, string>(sessionType, batchId, dataResponseDictionary.Key.Item3), out removedItemData))
                {
                    Log(TraceEventType.Information, string.Format("'{0}', '{1}' Returning", dataResponseDictionary.Key.Item2.ToString(), dataResponseDictionary.Key.Item3));
                    result.Add(removedItemData);
                }
                else
                {
                    Log(TraceEventType.Critical, string.Format("'{0}' ItemId, '{1}' NOT Returning", dataResponseDictionary.Key.Item2.ToString(), dataResponseDictionary.Key.Item3));
                }
            }

            //Sort in date scanned order
            return result.OrderBy(c => c.DateScanned).ToList();
        }

        /// <summary>
        /// Method to Set Configured Device List
        /// NOTE: This is used only to fire the "InstalledDevices" event for SignalR, Capture/RDCEmul use the factory directly
        /// </summary>
        public bool SetConfiguredDeviceList(List<string> configuredDeviceList)
        {
            // configuredDeviceList must be non-null, since its Count is read first. The list is
            // stored and the event fired only while no middleware device exists, so an open device
            // keeps the list it was created under. The method returns true on every path.
            Log(TraceEventType.Information, string.Format("Setting Configured Device List...  Count: '{0}'", configuredDeviceList.Count.ToString()));

            // set the static member
            if (MiddlewareDevice == null)
            {
                DeviceFactory.ConfiguredDeviceList = configuredDeviceList;

                // HTTP SignalR endpoint GetDevices() responds with the event				
                // so the test page *always* catches this event, even if it is
                // just before page load where it is initialized

                Log(TraceEventType.Information, "Device List Set.  Firing Installed Devices Event.");
                // MiddlewareDevice is null on this path, so the event carries no device.
                ServiceEvent initEvent = new ServiceEvent(ServiceMessage.ConfiguredDevices, MiddlewareDevice);
                OnServiceControllerEvent(initEvent);
                Log(TraceEventType.Information, "Installed Devices Event Fired.");

            }

            return true;

        }

        /// <summary>
        /// Method to Get Selected Device
        /// NOTE: This is used only to fire the "InstalledDevices" event for SignalR, Capture/RDCEmul use the factory directly
        /// </summary>
        public SelectedDevice GetSelectedDevice()
        {
            var deviceClass = DeviceFactory.SelectedDeviceClass;
           var selectedDevice = new SelectedDevice(deviceClass);

            // The selected class is marked installed only when the factory's installed list
            // contains it.
            selectedDevice.IsApiInstalled = DeviceFactory.InstalledDevicesList.Contains(deviceClass);

            return selectedDevice;
        }

        /// <summary>
        /// Method to Set RDC Device Configuration
        /// </summary> 
        public bool RdcSetDeviceConfig(string securityToken, int entityId, string webServiceUrl)
        {
            Log(TraceEventType.Information, string.Format("Setting Device Config...  Entity: '{0}'", entityId.ToString()));
            // These values go into the items manager's shared service settings and stay there for
            // later calls until overwritten; GetConfig then runs with them. This requires
            // CreateItemsManager to have run. The result is true whenever GetConfig returns
            // without throwing.
            _itemsManager.RdwsController.Rdws.SecurityToken = securityToken;
            _itemsManager.RdwsController.Rdws.EntityId = entityId;
            _itemsManager.RdwsController.Rdws.WebServiceUrl = webServiceUrl;
            _itemsManager.RdwsController.GetConfig();
            Log(TraceEventType.Information, "Device Config Set.");
            return true;
        }

        /// <summary>
        /// Method to See if Device Is Middleware
        /// </summary>  
        public bool IsMiddlewareOpen { get { return MiddlewareDevice != null; } }

        /// <summary>
        /// Method to Middleware
        /// </summary>
        public bool MiddlewareOpen(SessionType sessionType, string deviceClass)
        {
            // Unlike DeviceOpen, a busy device makes this method return false rather than throw.
            if (IsDeviceBusy)
            {
                Log(TraceEventType.Error, "Device Busy during MiddlewareOpen with another request.  Throwing Exception...");
                return false;
            }

            try
            {
                // Busy stays set for the whole open sequence and is cleared in finally on every
                // path, including the early returns for an existing or uncreatable device.
                IsDeviceBusy = true;

                Log(TraceEventType.Information, Resources.Device_DeviceInitializing);

                // An existing device is reused as is. It is not recreated, and its handlers are
                // not attached a second time.
                if (MiddlewareDevice != null)
                {
                    Log(TraceEventType.Information, "MiddlewareDevice already open.  Returning success.");
                    return true;
                }

                Log(TraceEventType.Information, "Middleware Creating Device...");
                {
                    // Assigning a new non-null device where none existed disposes nothing; the
                    // setter disposes only when a device is replaced by null.
                    MiddlewareDevice = DeviceFactory.CreateDevice(deviceClass);
                    if (MiddlewareDevice != null)
                    {
                        Log(TraceEventType.Information, "Middleware Device Created.");
                    }
                    else
                    {
                        Log(TraceEventType.Critical, "Unable to Create Middleware Device.");
                        return false;
                    }
                }


                // Attach Device Events
                AttachScannerEvents(MiddlewareDevice);

                // initialize the hardware
                Log(TraceEventType.Information, "Middleware Inializing Device...");
                // The handlers are attached before Initialize, so device events raised during
                // initialization already reach this controller.
                MiddlewareDevice.DeviceCommon.Initialize();

                Log(TraceEventType.Information, "Middleware Device Initialized.");

                Log(TraceEventType.Information, "Firing Middleware Connected Event.");
                // This event is fired only after Initialize succeeds. An exception from any
                // earlier step skips it and returns false.
                ServiceEvent initEvent = new ServiceEvent(ServiceMessage.MiddlewareConnected, MiddlewareDevice);
                OnServiceControllerEvent(initEvent);

                Log(TraceEventType.Information, "Middleware Initialized.");
                return true;
            }
            catch (Exception ex)
            {
                Log(TraceEventType.Warning, string.Format("MiddlewareOpen Exception - '{0}'", ex.Message));
                return false;
            }
            finally
            {
                IsDeviceBusy = false;
            }
        }

        /// <summary>
        /// Method to See if Device is Open
        /// </summary>  
        public bool IsDeviceOpen { get { return MiddlewareDevice != null && !MiddlewareDevice.DeviceCommon.Closed; } }

        /// <summary>
        /// Method to Open Device
        /// </summary>
        public Device DeviceOpen(SessionType sessionType, string deviceClass, bool bSingleFeedMode, bool bFrankMode, bool bEndorseMode, string strEndorseText, ExitPocket exitPocket)
        {
            // A busy device throws here, outside the try, so this InvalidOperationException
            // reaches the caller. Every later failure is caught and turned into a null result.
            if (IsDeviceBusy)
            {
                Log(TraceEventType.Error, "Device Busy during DeviceOpen with another request.  Throwing Exception...");
                throw new InvalidOperationException(Resources.Device_DeviceBusy);
            }

            try
            {
                IsDeviceBusy = true;
                Device result = null;

                string statusString = SetDeviceStatus(Resources.Device_Connecting);
                Log(TraceEventType.Information, statusString);

                // DeviceOpen depends on MiddlewareOpen having created the device. Without it, the
                // status is set and null is returned rather than an exception thrown.
                if (MiddlewareDevice == null)
                {
                    statusString = SetDeviceStatus(Resources.Device_MiddlewareNotInitialized);
                    Log(TraceEventType.Information, statusString);
                    return null;
                }

                // if the device is already up and running return success
                if (!MiddlewareDevice.DeviceCommon.Closed)
                {
                    // An already connected device is reported as open without applying the options
                    // passed in. A change to the feed, endorse or exit pocket settings therefore
                    // takes effect only after a close and a reopen.
                    Log(TraceEventType.Information, "Device already open.  Returning success.");
                    result = new Device(deviceClass);
                    result.Make = MiddlewareDevice.DeviceCommon.DeviceMake;
                    result.Model = MiddlewareDevice.DeviceCommon.DeviceModel;
                    result.TerminalNumber = MiddlewareDevice.DeviceCommon.TerminalNumber;
                    result.IsOpen = true;

                    statusString = SetDeviceStatus(Resources.Device_Connected);
                    Log(TraceEventType.Information, statusString);

                    return result;
                }

                // Set the ScannerDevice
                if (MiddlewareDevice.ScannerDevice != null)
                {
                    // Scanner options are applied before Connect, so the connection starts with
                    // them. Double-feed detection and its tuning come from ConfigurableFeatures,
                    // not from the caller.
                    MiddlewareDevice.ScannerDevice.SingleFeedMode = bSingleFeedMode;
                    MiddlewareDevice.ScannerDevice.Frank = bFrankMode;
                    MiddlewareDevice.ScannerDevice.Endorse = bEndorseMode;
                    MiddlewareDevice.ScannerDevice.EndorseText = strEndorseText;
                    MiddlewareDevice.ScannerDevice.DetectDoubleFeed = ConfigurableFeatures.PiggyBackDetectionEnable;
                    MiddlewareDevice.ScannerDevice.EndorsementPosition = GetEndorsementPosition(sessionType);

                    //Shared Feature
                    if (MiddlewareDevice.ScannerDevice.ManufacturerFeatures != null)
                    {
                        // Tuning values are pushed only when the scanner exposes manufacturer
                        // features, and each is set as an int.
                        MiddlewareDevice.ScannerDevice.ManufacturerFeatures.SetFeature<int>(ManufacturerFeatureType.DoubleFeedConfidence, ConfigurableFeatures.PiggyBackDetectionConfidence);
                        MiddlewareDevice.ScannerDevice.ManufacturerFeatures.SetFeature<int>(ManufacturerFeatureType.DoubleFeedPhotoCellPower, ConfigurableFeatures.PiggyBackPhotoCellPower);
                        MiddlewareDevice.ScannerDevice.ManufacturerFeatures.SetFeature<int>(ManufacturerFeatureType.DoubleFeedTestPosInMillimeters, ConfigurableFeatures.PiggyBackTestPosInMillimeters);
                    }

                    // Only ExitPocket.Internal keeps documents inside; any other value sends them
                    // to the outside pocket.
                    if (exitPocket == ExitPocket.Internal)
                    {
                        MiddlewareDevice.ScannerDevice.ExitOutsidePocket = false;
                    }
                    else
                    {
                        MiddlewareDevice.ScannerDevice.ExitOutsidePocket = true;
                    }
                }

                // The session type is recorded before Connect, so swipe events raised during or
                // after connecting carry it. _DeviceClose resets it to None.
                _activeSessionType = sessionType;
                MiddlewareDevice.DeviceCommon.Connect();

                result = new Device(deviceClass);
                result.Make = MiddlewareDevice.DeviceCommon.DeviceMake;
                result.Model = MiddlewareDevice.DeviceCommon.DeviceModel;
                result.TerminalNumber = MiddlewareDevice.DeviceCommon.TerminalNumber;

                // The connection counts as open only when the device reports a non-empty terminal
                // number. Otherwise the Device is returned without IsOpen being set, and no
                // Connected status is sent here; a later DEVICE_CONNECTED event can still set that
                // status.
                if (!string.IsNullOrEmpty(MiddlewareDevice.DeviceCommon.TerminalNumber))
                {
                    result.IsOpen = true;

                    statusString = SetDeviceStatus(Resources.Device_Connected);
                    Log(TraceEventType.Information, statusString);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions from configuring or connecting become a null result, and the busy
                // flag is still cleared in finally.
                Log(TraceEventType.Warning, string.Format("DeviceOpen Exception - '{0}'", ex.Message));
                return null;
            }
            finally
            {
                IsDeviceBusy = false;
            }
        }

        /// <summary>
        /// Method to Start Scanning
        /// </summary>
        public bool DeviceStartScanning(string sessionDeviceMake, string sessionTerminalNumber)
        {
            // Start requests are filtered in this order: an active scan returns false quietly, a
            // busy device throws, and a session whose terminal number does not match throws. Only
            // after these checks is the scanning flag set and the scanner started.
            Log(TraceEventType.Information, "Scan starting...");

            string statusString;

            // The device is read once into a local, so the terminal check and the scanner call use
            // the same instance even if MiddlewareDevice is replaced meanwhile.
            var middlewareDevice = MiddlewareDevice;

            if (IsDeviceScanning)
            {
                return false;
            }

            if (IsDeviceBusy)
            {
                Log(TraceEventType.Error, "Device Busy during DeviceStartScanning with another request.  Throwing Exception...");
                statusString = SetDeviceStatus(Resources.Device_DeviceBusy);
                throw new InvalidOperationException(statusString);
            }

            if (!IsInitializedDevice(middlewareDevice, sessionDeviceMake, sessionTerminalNumber))
            {
                Log(TraceEventType.Error, "Device Not Initialized.  Throwing Exception...");
                // The session's make and terminal number fill {3} and {4} of the status template.
                // The same text becomes the exception message.
                statusString = SetDeviceStatus(Resources.Device_DeviceNotInitialized, sessionDeviceMake, sessionTerminalNumber);
                throw new InvalidOperationException(statusString);
            }

            // The scanning flag is set before StartScanning, whose events may already clear it.
            // If StartScanning throws, the flag is cleared again.
            IsDeviceScanning = true;

            // With Rescan false, documents completed by this scan go into the items cache rather
            // than into RescanItem.
            Rescan = false;

            // middlewareDevice.ScannerDevice must be non-null here; a device without a scanner
            // part fails at this call.
            StartScanning(middlewareDevice.ScannerDevice);

            statusString = SetDeviceStatus(Resources.Device_ScanStarted);
            Log(TraceEventType.Information, statusString);

            return true;
        }

        /// <summary>
        /// Method to Start Rescan
        /// </summary>  
        public bool RdcDeviceStartRescan(Rdws rdws, string sessionDeviceMake, string sessionTerminalNumber)
        {
            // Applies the same guards and flag order as DeviceStartScanning; only the routing of
            // the completed document differs.
            Log(TraceEventType.Information, "Rdc Rescan starting...");

            string statusString;

            var middlewareDevice = MiddlewareDevice;

            if (IsDeviceScanning)
            {
                return false;
            }

            if (IsDeviceBusy)
            {
                Log(TraceEventType.Error, "Device Busy during DeviceStartScanning with another request.  Throwing Exception...");
                statusString = SetDeviceStatus(Resources.Device_DeviceBusy);
                throw new InvalidOperationException(statusString);
            }

            if (!IsInitializedDevice(middlewareDevice, sessionDeviceMake, sessionTerminalNumber))
            {
                Log(TraceEventType.Error, "Device Not Initialized.  Throwing Exception...");
                statusString = SetDeviceStatus(Resources.Device_DeviceNotInitialized, sessionDeviceMake, sessionTerminalNumber);
                throw new InvalidOperationException(statusString);
            }

            IsDeviceScanning = true;

            // While Rescan is true, DOC_COMPLETED stores each completed item in RescanItem instead
            // of the cache. It stays true until DeviceStartScanning resets it.
            Rescan = true;

            // RescanItem is cleared so a caller polling it sees only the document from this scan.
            // The DOC_COMPLETED handler fills it in.
            RescanItem = null;

            StartScanning(middlewareDevice.ScannerDevice);

            statusString = SetDeviceStatus(Resources.Device_ScanStarted);
            Log(TraceEventType.Information, statusString);

            return true;
        }

        /// <summary>
        /// Method to Start Scanning
        /// </summary>  
        public bool RdcDeviceStartScanning(Rdws rdws, string sessionDeviceMake, string sessionTerminalNumber)
        {
            Log(TraceEventType.Information, "Setting up RDWS...");

            // Copies the caller's service settings into the items manager's shared settings. The
            // endorsement formatter and later server calls during this scan then use this
            // session's batch, terminal and location values.
            _itemsManager.RdwsController.Rdws.SecurityToken = rdws.SecurityToken;
            _itemsManager.RdwsController.Rdws.TerminalId = rdws.TerminalId;
            _itemsManager.RdwsController.Rdws.EntityId = rdws.EntityId;
            _itemsManager.RdwsController.Rdws.LocationId = rdws.LocationId;
            _itemsManager.RdwsController.Rdws.BatchNumber = rdws.BatchNumber;
            _itemsManager.RdwsController.Rdws.BatchId = rdws.BatchId;
            _itemsManager.RdwsController.Rdws.PaymentOrigin = rdws.PaymentOrigin;
            _itemsManager.RdwsController.Rdws.WebServiceUrl = rdws.WebServiceUrl;
            _itemsManager.RdwsController.Rdws.SessionType = rdws.SessionType;

            // A false result from DeviceStartScanning, meaning a scan is already running, is not
            // passed on; this method still returns true. Exceptions from DeviceStartScanning do
            // propagate.
            DeviceStartScanning(sessionDeviceMake, sessionTerminalNumber);

            return true;
        }

        /// <summary>
        /// Method to Stop Scanning
        /// </summary>      
        public bool DeviceStopScanning(string sessionDeviceMake, string sessionTerminalNumber)
        {
            //first do the state change	
            string statusString = SetDeviceStatus(Resources.Device_ScanStopping);
            Log(TraceEventType.Information, statusString);

            var middlewareDevice = MiddlewareDevice;

            // A terminal mismatch is reported through the status and a false result, not by
            // throwing as the start methods do.
            if (!IsInitializedDevice(middlewareDevice, sessionDeviceMake, sessionTerminalNumber))
            {
                Log(TraceEventType.Error, "Device Not Initialized.  Throwing Exception...");
                SetDeviceStatus(Resources.Device_DeviceNotInitialized, sessionDeviceMake, sessionTerminalNumber);
                return false;
            }

            // Busy and scanning are cleared only after StopScanning returns. If StopScanning
            // throws, both flags keep their values and the exception propagates.
            middlewareDevice.ScannerDevice.StopScanning();

            IsDeviceBusy = false;
            IsDeviceScanning = false;

            // Only single-feed mode gets a Stopped status here. In other modes the Stopping status
            // set above remains until a device event or another call replaces it.
            if (middlewareDevice.ScannerDevice.SingleFeedMode)
            {
                statusString = SetDeviceStatus(Resources.Device_ScanStopped);
                Log(TraceEventType.Information, statusString);
            }

            return true;
        }

        /// <summary>
        /// Method to see if DeviceClose() method is being called async...
        /// </summary>
        public bool IsDeviceClosing { get { return _isDeviceClosing; } }

        /// <summary>
        /// Method to Close Device
        /// </summary>
        public bool DeviceClose(string sessionDeviceMake, string sessionTerminalNumber)
		{
			// if we are in the DeviceClose() more than once (waiting)
			if (_isDeviceClosing)
			{
                //wait until it ceases to be so vs. just return
                for (int ix = 0; _isDeviceClosing && ix < 10; ix++)
                {
                    // A second caller waits while a close is in progress, polling every 500 ms up
                    // to 10 times, about 5 seconds. It then proceeds with its own close whether or
                    // not the first has finished.
                    Thread.Sleep(500);
                }
			}
			// The flag stays set for the whole close, so IsDeviceClosing and any concurrent
			// DeviceClose call can see it.
			_isDeviceClosing = true ;
			bool isClosed = _DeviceClose(sessionDeviceMake, sessionTerminalNumber);
			_isDeviceClosing = false;
            Log(TraceEventType.Information,"DeviceClose() completed");
			return isClosed;
		}

        /// <summary>
        /// Method to Close Device (Private) - actual cleanup code to close the device
        /// </summary>
        private bool _DeviceClose(string sessionDeviceMake, string sessionTerminalNumber)
        {
            //first do the state change	
            string statusString = SetDeviceStatus(Resources.Device_DeviceClosing);
            Log(TraceEventType.Information, statusString);

            try
            {
                // A missing or already closed device counts as success and sets the Closed status,
                // so repeated closes return true. Otherwise the close is refused, returning false,
                // while the device is busy or when the session's terminal number differs.
                var middlewareDevice = MiddlewareDevice;

                // If the middleware device is null
                if (MiddlewareDevice == null || MiddlewareDevice.DeviceCommon.Closed)
                {
                    // then done, already closed successfully
                    Log(TraceEventType.Information, "Device already closed.  Returning success.");

                    //first do the state change	
                    statusString = SetDeviceStatus(Resources.Device_DeviceClosed);
                    Log(TraceEventType.Information, statusString);
                    return true;
                }

                if (IsDeviceBusy)
                {
                    Log(TraceEventType.Error, "Device Busy during DeviceClose with another request.");
                    return false;
                }

                if (!IsInitializedDevice(middlewareDevice, sessionDeviceMake, sessionTerminalNumber))
                {
                    Log(TraceEventType.Error, "Device Not Initialized. Not closing...");
                    SetDeviceStatus(Resources.Device_DeviceNotInitialized, sessionDeviceMake, sessionTerminalNumber);
                    return false;
                }

                // Scanning is stopped before the device is closed. A device without a scanner part
                // skips this step.
                if (middlewareDevice.ScannerDevice != null)
                {
                    middlewareDevice.ScannerDevice.StopScanning();
                }

                // The closed status is not set here. It comes from the DEVICE_DISCONNECTED device event,
                // which also clears the busy flag.
                middlewareDevice.DeviceCommon.Close();

                // Clearing the session type makes any swipe event after the close carry None.
                _activeSessionType = SessionType.None;

                IsDeviceScanning = false;

                return true;
            }

            catch (System.Exception ex)
            {
                Log(TraceEventType.Error, "Exception in DeviceClose(): " + ex.ToString());
            }

            // Reached only after an exception was caught and logged.
            return false;
        }

        /// <summary>
        /// Method to Detect if Device is Closed
        /// </summary>   
        public bool IsDeviceClosed()
        {
            var middlewareDevice = MiddlewareDevice;
            // A missing device counts as closed. When the device is open, the call also refreshes
            // the status to Connected and raises OnDeviceStatusChanged, so polling this method
            // resends that status on every call.
            bool result = middlewareDevice != null ? middlewareDevice.DeviceCommon.Closed : true;

            if (!result)
            {
                string statusString = SetDeviceStatus(Resources.Device_Connected);
                Log(TraceEventType.Information, statusString);
            }

            return result;
        }

        /// <summary>
        /// Null when no middleware device exists.
        /// </summary>
        public string TerminalNumber
        {
            get
            {
                var middlewareDevice = MiddlewareDevice;
                return middlewareDevice != null ? middlewareDevice.DeviceCommon.TerminalNumber : null;
            }
        }

        /// <summary>
        /// Method to Close Middleware
        /// </summary>
        public bool MiddlewareClose()
        {
            // Releases nothing and always returns true; dropping and disposing the device is done
            // by MiddlewareDisconnect.
            Log(TraceEventType.Information, "Middleware closing...");

            if (MiddlewareDevice == null)
            {
                Log(TraceEventType.Information, "MiddlewareDevice already closed.");
            }

            return true;
        }

        /// <summary>
        /// Method to Disconnect Middleware
        /// </summary>
        public void MiddlewareDisconnect()
        {
            // Does nothing when no device exists, so a repeated call only returns.
            if (MiddlewareDevice != null)
            {
                if (MiddlewareDevice.ScannerDevice != null && MiddlewareDevice.ScannerDevice is IDisposable &&
                    !ReferenceEquals(MiddlewareDevice.ScannerDevice, MiddlewareDevice.DeviceCommon))
                {
                    // A scanner part of its own is disposed here; the common part, the scanner
                    // itself when it is both, is disposed by the null assignment below.
                    Task task = Task.Factory.StartNew(() => (object)null).
                        ContinueWith(_ => {
                                             ((IDisposable)MiddlewareDevice.ScannerDevice).Dispose();
                        });
                    task.Wait();
                }

                // Setting the property to null disposes the common part when it is IDisposable,
                // and waits for that, before the reference is cleared. The flags are reset
                // afterwards, so a later MiddlewareOpen starts from idle.
                MiddlewareDevice = null;
                IsDeviceBusy = false;
                IsDeviceScanning = false;

                Log(TraceEventType.Information, "Middleware closed.");

                Log(TraceEventType.Information, "Firing Middleware Disconnected Event.");
                // MiddlewareDevice is already null here, so the disconnected event carries no
                // device.
                ServiceEvent initEvent = new ServiceEvent(ServiceMessage.MiddlewareDisconnected, MiddlewareDevice);
                OnServiceControllerEvent(initEvent);

            }
        }

        /// <summary>
        /// Method to Get Item Image
        /// </summary>    
        public Image GetImageFromMemory(string itemGuid, int imageSide)
        {
            Log(TraceEventType.Information, string.Format("Getting Image for Item '{0}', Side '{1}'", itemGuid, imageSide));

            Image result;

            // Searches a snapshot of the cache linearly by item guid, ignoring batch and item id;
            // if several entries share a guid, the first in the snapshot is used. When nothing
            // matches, Find returns a default pair whose Value is null, and the check below relies
            // on that.
            KeyValuePair<Tuple<int, string, long>, ItemImage> item =
                _itemsManager.ImageResponseDictionary.ToList().Find(imageItem => imageItem.Key.Item2 == itemGuid);

            if (item.Value != null)
            {

                // Side 2 is the back and side 1 the front. Any other side, or a missing image for
                // the requested side, gives null with an error logged.
                if (imageSide == 2)
                {
                    if (item.Value.Back != null)
                    {
                        result = item.Value.Back;
                    }
                    else
                    {
                        Log(TraceEventType.Error, string.Format("Back Image NOT Found for Item - Guid: '{0}'", itemGuid));
                        return null;
                    }
                }
                else if (imageSide == 1)
                {
                    if (item.Value.Front != null)
                    {
                        result = item.Value.Front;
                    }
                    else
                    {
                        Log(TraceEventType.Error, string.Format("Front Image NOT Found for Item - Guid: '{0}'", itemGuid));
                        return null;
                    }
                }
                else
                {
                    Log(TraceEventType.Error, "Invalid Image Side Received.");
                    return null;
                }
            }
            else
            {
                Log(TraceEventType.Error, string.Format("Item Guid NOT Found - Guid: '{0}'", itemGuid));
                return null;
            }

            Log(TraceEventType.Information, string.Format("Returning Image for Item '{0}', Side '{1}'", itemGuid, imageSide));
            return result;
        }

        /// <summary>
        /// Looks in the local cache first. It falls back to the service only when the cache has
        /// nothing and itemServerId is positive; otherwise it returns null.
        /// </summary>
        public Image RdcGetImage(string itemGuid, int imageSide, string securityToken, int entityId, string url, int itemServerId)
        {
            Log(TraceEventType.Information, "Getting RDC Image.");

            // Attempt to get images from memory if possible
            Image result = GetImageFromMemory(itemGuid, imageSide);

            // If nothing was found in memory...
            if (result == null)
            {
                // The assignments below overwrite the shared service settings, and later calls
                // keep seeing these values until they set their own.
                if (itemServerId > 0)
                {
                    // Get images from the RDWS server
                    _itemsManager.RdwsController.Rdws.SecurityToken = securityToken;
                    _itemsManager.RdwsController.Rdws.EntityId = entityId;
                    _itemsManager.RdwsController.Rdws.WebServiceUrl = url;

                    string[] filecollection;

                    IException[] exceptions;
                    if (_itemsManager.RdwsController.GetItemImage(itemServerId, out filecollection, out exceptions))
                    {
                        //array should always be populated
                        if (filecollection != null)
                        {
                            // Index 1 is used for side 2 and index 0 for any other side. Unlike
                            // the memory lookup, an invalid side here yields the front: side 3
                            // gives null from memory and then the server's front image.
                            if (imageSide == 2)
                            {
                                result = new Image(filecollection[1], false);
                            }
                            else
                            {
                                result = new Image(filecollection[0], false);
                            }
                        }
                    }
                    else
                    {
                        Log(TraceEventType.Error, "Unable to retrieve corresponding images from server.");
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Sends a rescanned item to the service with the caller's batch settings, drops the cached
        /// images of the earlier scan, and wraps the service results in an ItemData.
        /// </summary>
        public ItemData RdcRescanItem(Rdws rdws, Item item, bool bGetCustomers, long itemId, string nameOnAccount, string description, string transactionNumber, string field1, string field2, string field3, string itemGuid)
        {
            Log(
                            TraceEventType.Information,
                            string.Format(
                                "Calling Rdc Rescan Item...  Entity: '{0}', BatchNumber: '{1}', BatchId: '{2}', Item: '{3}'",
                                rdws.EntityId.ToString(),
                                rdws.BatchNumber,
                                rdws.BatchId,
                                itemId)
                );

            Log(TraceEventType.Information, "Setting up RDWS...");

            // This is the same copy as in RdcDeviceStartScanning, and the values stay in the
            // shared settings after the call.
            _itemsManager.RdwsController.Rdws.SecurityToken = rdws.SecurityToken;
            _itemsManager.RdwsController.Rdws.TerminalId = rdws.TerminalId;
            _itemsManager.RdwsController.Rdws.EntityId = rdws.EntityId;
            _itemsManager.RdwsController.Rdws.LocationId = rdws.LocationId;
            _itemsManager.RdwsController.Rdws.BatchNumber = rdws.BatchNumber;
            _itemsManager.RdwsController.Rdws.BatchId = rdws.BatchId;
            _itemsManager.RdwsController.Rdws.PaymentOrigin = rdws.PaymentOrigin;
            _itemsManager.RdwsController.Rdws.WebServiceUrl = rdws.WebServiceUrl;
            _itemsManager.RdwsController.Rdws.SessionType = rdws.SessionType;

            WSCustomer[] customers;
            CheckDecision checkDecision;
            ScanState scanState;
            IException[] exceptions;

            // NOTE: When we rescan an item, it needs to use the current BatchNumber, BatchId, TerminalId, and ItemSequence
            _itemsManager.RdwsController.RescanItem(
                item,
                bGetCustomers,
                itemId,
                nameOnAccount,
                description,
                transactionNumber,
                field1,
                field2,
                field3,
                out exceptions,
                out customers,
                out checkDecision,
                out scanState
                );
            // The key must match exactly the one RdcGetItemsInBatch used: batch id, item guid and
            // item id. If any part differs, nothing is removed, and GetImageFromMemory can still
            // find the old images by guid.
            ItemImage removedValue = null;
            //Remove the images from the ImageResponseDictionary to ensure no last minute image selection mix ups
            if (_itemsManager.ImageResponseDictionary.TryRemove(new Tuple<int, string, long>(rdws.BatchId, itemGuid, itemId), out removedValue))
            {
                Log(TraceEventType.Information, "Image Removed from Response Queue.");
            }

            // Service errors are not thrown. They come back in the ItemData together with the
            // customers, the check decision and the scan state.
            ItemData result = new ItemData(item, itemId, exceptions, customers, checkDecision, scanState, false);

            return result;
        }

        /// <summary>
        /// Method to Get Batch Totals
        /// </summary>
        public RdwsRdcBatchTotals RdcGetBatchTotals(int entityId, int batchId, string securityToken, string webServiceUrl)
        {
            Log(TraceEventType.Information, string.Format("Calling RdcGetBatchTotals()...  Entity: '{0}', Batch: '{1}'", entityId, batchId));

            _itemsManager.RdwsController.Rdws.EntityId = entityId;
            _itemsManager.RdwsController.Rdws.BatchId = batchId;
            _itemsManager.RdwsController.Rdws.SecurityToken = securityToken;
            _itemsManager.RdwsController.Rdws.WebServiceUrl = webServiceUrl;

            // Get Batch Info
            WSBatch[] batches;
            IException[] exceptions;
            // The returned exceptions are not inspected; a null or empty batch array simply yields
            // empty totals.
            _itemsManager.RdwsController.GetBatch(batchId, out batches, out exceptions);

            RdwsRdcBatchTotals result;
            if (batches != null && batches.Length >= 1)
            {
                // The service returns an array that contains a single batch
                var batch = batches[0];

                //Format the totals
                result = new RdwsRdcBatchTotals(batch);
            }
            else
            {
                result = new RdwsRdcBatchTotals();
            }

            Log(TraceEventType.Information, string.Format("RdcGetBatchTotals() Complete...  ItemCount: {0}, ItemTotal: {1}", result.ScannedCount, result.ScannedAmount));
            return result;
        }

        /// <summary>
        /// Method to Get Items in Batch
        /// </summary>
        public RdwsScanRecordData RdcGetItemsInBatch(int entityId, int batchId, string securityToken, string webServiceUrl, bool includeImages)
        {
            Log(TraceEventType.Information, string.Format("Getting Items in Batch...  Entity: '{0}', Batch: '{1}'", entityId.ToString(), batchId.ToString()));

            _itemsManager.RdwsController.Rdws.EntityId = entityId;
            _itemsManager.RdwsController.Rdws.BatchId = batchId;
            _itemsManager.RdwsController.Rdws.SecurityToken = securityToken;
            _itemsManager.RdwsController.Rdws.WebServiceUrl = webServiceUrl;

            // Get Items
            ScanRecord[] records;
            IException[] exceptions;
            // Service exceptions are passed through in the result rather than thrown.
            _itemsManager.RdwsController.GetItemsInBatch(includeImages, out records, out exceptions);

            var convertedArray = new List<RdwsScanRecord>();

            // A null record array still produces a result, with an empty list.
            if (records != null)
            {
                foreach (ScanRecord record in records)
                {
                    // create a guid for the item
                    string itemguid = Guid.NewGuid().ToString();

                    // Each call creates new guids, so repeated calls for the same batch give the
                    // client new guids. With images included, they also add new cache entries for
                    // the same items, and CreateItemsManager's cleanup removes those once they are
                    // old and the cache is over 500.
                    convertedArray.Add(new RdwsScanRecord(record, itemguid));

                    // start caching the response for all batch items/items
                    // store the images for the batch items in the cache an image request is made later
                    if (includeImages)
                    {
                        // TryAdd cannot collide on an existing key because the guid in the key is
                        // new, so every record is cached when images are included.
                        _itemsManager.ImageResponseDictionary.TryAdd(
                            new Tuple<int, string, long>(batchId, itemguid, record.ItemId),
                            new ItemImage(record, itemguid, false));
                    }
                }
            }

            // Format the data
            RdwsScanRecordData scanRecordData = new RdwsScanRecordData(convertedArray, exceptions);

            // The count is only used for the log line below.
            int itemCount = 0;
            if (scanRecordData != null) itemCount = scanRecordData.ScanRecords.Count;

            Log(TraceEventType.Information, string.Format("Get Items in Batch Complete...  Item Count: {0}", itemCount.ToString()));
            return scanRecordData;
        }

        /// <summary>
        /// Requests that hosting application shutdown.
        /// </summary>
        public void ShutdownApplication()
        {
            Log(TraceEventType.Information, "Shutting Down Application.");
            // Only raises the event; shutting down is left to whoever handles it.
            ServiceEvent initEvent = new ServiceEvent(ServiceMessage.ShutdownApplication, MiddlewareDevice);
            OnServiceControllerEvent(initEvent);
        }

        // Middleware Events

        /// <summary>
        /// Method to attach device common events.
        /// </summary>
        public void AttachScannerEvents(Abstraction.Library.Device middlewareDevice)
        {
            // Every device gets the error and general handlers. Scanner handlers are added only
            // when a scanner part exists, and the swipe handler only when a swipe part exists.
            // Calling this twice for the same device subscribes each handler twice, so each event
            // would then be handled twice.
            Log(TraceEventType.Information, "Attaching Common Device Events.");
            middlewareDevice.DeviceCommon.OnDeviceErrorEvent += middlewareDevice_DeviceErrorEvent;
            middlewareDevice.DeviceCommon.OnDeviceEvent += middlewareDevice_DeviceEvent;

            if (middlewareDevice.ScannerDevice != null)
            {
                Log(TraceEventType.Information, "Attaching Scanner Events.");
                middlewareDevice.ScannerDevice.OnDeviceImageEvent += middlewareDevice_DeviceImageEvent;
                middlewareDevice.ScannerDevice.OnDeviceFormatEndorseTextEvent +=
                                middlewareDevice_DeviceFormatEndorseTextEvent;
                middlewareDevice.ScannerDevice.OnDeviceMicrEvent += middlewareDevice_DeviceMicrEvent;
            }

            if (middlewareDevice.SwipeDevice != null)
            {
                middlewareDevice.SwipeDevice.OnDeviceSwipeEvent += middlewareDevice_DeviceSwipeEvent;
            }

        }

        /// <summary>
        /// Method to detach device common events.
        /// </summary>
        public void DetachScannerEvents(Abstraction.Library.Device middlewareDevice)
        {
            // Mirrors AttachScannerEvents, so the same checks decide which handlers are removed.
            Log(TraceEventType.Information, "Detaching Common Device Events.");
            middlewareDevice.DeviceCommon.OnDeviceErrorEvent -= middlewareDevice_DeviceErrorEvent;
            middlewareDevice.DeviceCommon.OnDeviceEvent -= middlewareDevice_DeviceEvent;

            if (middlewareDevice.ScannerDevice != null)
            {
                Log(TraceEventType.Information, "Detaching Scanner Events.");
                middlewareDevice.ScannerDevice.OnDeviceImageEvent -= middlewareDevice_DeviceImageEvent;
                middlewareDevice.ScannerDevice.OnDeviceFormatEndorseTextEvent -=
                                middlewareDevice_DeviceFormatEndorseTextEvent;
                middlewareDevice.ScannerDevice.OnDeviceMicrEvent -= middlewareDevice_DeviceMicrEvent;
            }

            if (middlewareDevice.SwipeDevice != null)
            {
                middlewareDevice.SwipeDevice.OnDeviceSwipeEvent -= middlewareDevice_DeviceSwipeEvent;
            }

        }

        /// <summary>
        /// Method to Handle Device Events.
        /// </summary>
        private void middlewareDevice_DeviceEvent(DeviceEvent deviceEvent)
        {
            // Dispatches general device events: connection changes, new documents, completed
            // documents and sorter exceptions. It uses the items manager directly, so
            // CreateItemsManager must have run before the device is connected.
            string statusString;

            // Device Events DO NOT contain any images or MICR (Device Event != Item Event)
            Log(TraceEventType.Information,
                string.Format(
                    "DeviceEvent: {0}, {1}, {2}, {3}, {4}, {5} ",
                    deviceEvent.DocumentId,
                    deviceEvent.Event,
                    deviceEvent.StringData,
                    deviceEvent.LongData,
                    deviceEvent.DeviceModel,
                    deviceEvent.TerminalNumber)
                );

            // Remove any incomplete items being scanned
            if (deviceEvent.Event == DeviceMessage.DEVICE_CONNECTED ||
                deviceEvent.Event == DeviceMessage.DEVICE_DISCONNECTED)
            {
                // Both a connect and a disconnect discard items that started but never completed,
                // so a partly scanned document is not carried across a reconnection.
                _itemsManager.RemoveIncompleteItemsBeingScanned();
            }

            if (deviceEvent.Event == DeviceMessage.DEVICE_CONNECTED)
            {
                statusString = SetDeviceStatus(Resources.Device_Connected);
                Log(TraceEventType.Information, statusString);
            }
            else if (deviceEvent.Event == DeviceMessage.SORTER_NEW_DOCUMENT)
            {
                statusString = SetDeviceStatus(Resources.Device_WaitingNewDocument);
                Log(TraceEventType.Information, statusString);

                // Remote deposit sessions register new documents in single mode; all other session
                // types do not.
                bool isSingleMode = _itemsManager.SessionType == SessionType.RemoteDeposit;
                if (!_itemsManager.AddNewScanningItem(deviceEvent, isSingleMode))
                {
                    Log(TraceEventType.Critical, "Failed to Add Scanning Item");
                }
            }

            // Remove the item from being scanned and cache the document when they are completed
            else if (deviceEvent.Event == DeviceMessage.DOC_COMPLETED)
            {
                // If single mode...
                // Move the check from the scanning queue to the completed queue
                Item item = _itemsManager.RemoveCompletedItemBeingScanned(deviceEvent.DocumentId, true);
                // Null means no item was being scanned under this document id, for example after a
                // reconnect flushed it. The event is then ignored.
                if (item != null)
                {
                    //used to sync front and back images, not end user display id
                    item.ItemGuid = Guid.NewGuid().ToString();

                    Log(TraceEventType.Information, string.Format("Caching Item - Guid: '{0}'", item.ItemGuid));


                    // Rescan decides where the finished item goes: into the completed cache for a
                    // normal scan, or into RescanItem for a rescan.
                    if (!Rescan)
                    {
                        _itemsManager.AddCompletedItem(item);

                        // A single-feed session pulls the item straight back out of the cache and
                        // pushes it to the client, so it is not left queued.
                        if (_itemsManager.SessionType == SessionType.SingleFeed)
                        {
                            ItemData itemData = GetScannedItem(SessionType.SingleFeed);
                            if (itemData != null)
                            {
                                if (OnSingleCheckScanned != null)
                                {
                                    OnSingleCheckScanned(itemData);
                                }
                            }
                            else if (OnDeviceError != null)
                            {
                                OnDeviceError(new ControllerDeviceEvent("Error retrieving scanned check."));
                            }
                        }
                    }
                    else
                    {
                        // A rescanned item never enters the cache, so GetItems and GetScannedItem
                        // do not return it.
                        RescanItem = item;
                    }

                    // ScannerDevice is dereferenced without a check, so this handler expects a
                    // scanner part. In single-feed mode one document ends the scan and clears the
                    // scanning flag; otherwise the scan continues and only the status changes.
                    if (MiddlewareDevice.ScannerDevice.SingleFeedMode)
                    {
                        statusString = SetDeviceStatus("Scanning Complete.");
                        Log(TraceEventType.Information, statusString);

                        IsDeviceScanning = false;
                    }
                    else
                    {
                        statusString = SetDeviceStatus("Document Complete.");
                        Log(TraceEventType.Information, statusString);
                    }
                }
            }
            else if (deviceEvent.Event == DeviceMessage.SORTER_EXCEPTION)
            {
                // A sorter exception changes only the status. Busy and scanning stay as they were
                // until a stop, a close or a disconnect clears them.
                statusString = SetDeviceStatus(Resources.Device_ScanStopped);
                Log(TraceEventType.Information, statusString);
            }
            else if (deviceEvent.Event == DeviceMessage.DEVICE_DISCONNECTED)
            {
                // Both flags are cleared unconditionally, whether or not a close was requested
                // through this controller.
                IsDeviceBusy = false;
                IsDeviceScanning = false;
                statusString = SetDeviceStatus(Resources.Device_DeviceClosed);
                Log(TraceEventType.Information, statusString);
            }
        }

        /// <summary>
        /// Method to Handle Micr Events.
        /// </summary>
        private void middlewareDevice_DeviceMicrEvent(DeviceMicrEvent deviceMicrEvent)
        {
            DeviceStatus = "Micr received from device.";

            Log(TraceEventType.Information,
                string.Format(
                    "DeviceMicrEvent: {0}, {1}, {2}, {3}, {4}, {5} ",
                    deviceMicrEvent.DocumentId,
                    deviceMicrEvent.Event,
                    deviceMicrEvent.StringData,
                    deviceMicrEvent.LongData,
                    deviceMicrEvent.DeviceModel,
                    deviceMicrEvent.TerminalNumber)
                );

            // Only SORTER_MICR_AVAILABLE is acted on. The MICR is converted with the scanner's
            // symbol set and stored on the item still being scanned, matched by document id. If no
            // such item exists, the MICR is dropped without a log entry.
            if (deviceMicrEvent.Event == DeviceMessage.SORTER_MICR_AVAILABLE)
            {
                Item item = _itemsManager.GetItemBeingScanned(deviceMicrEvent.DocumentId, true);
                if (item != null)
                {
                    // This needs a scanner part with a non-null SymbolSet, since ConvertMicr
                    // iterates over it.
                    item.Micr = ConvertMicr(deviceMicrEvent.MICR, MiddlewareDevice.ScannerDevice.SymbolSet);
                }
            }
        }

        /// <summary>
        /// Method to Handle Image Events.
        /// </summary>
        private void middlewareDevice_DeviceImageEvent(DeviceImageEvent deviceImageEvent)
        {
            DeviceStatus = "Images received from device.";

            Log(
                TraceEventType.Information,
                string.Format(
                    "DeviceImageEvent: {0}, {1}, {2}, {3}, {4}, {5} ",
                    deviceImageEvent.DocumentId,
                    deviceImageEvent.Event,
                    deviceImageEvent.StringData,
                    deviceImageEvent.LongData,
                    deviceImageEvent.DeviceModel,
                    deviceImageEvent.TerminalNumber)
                );

            // Only IMAGES_READY stores images; the numbered log lines trace how far the handler
            // got.
            if (deviceImageEvent.Event == DeviceMessage.IMAGES_READY)
            {
                Log(TraceEventType.Information, "Images Ready 1");
                // Looks up the in-progress item by document id, the same lookup the MICR and
                // endorsement handlers use.
                Item item = _itemsManager.GetItemBeingScanned(deviceImageEvent.DocumentId, true);
                Log(TraceEventType.Information, "Images Ready 2");
                if (item != null)
                {
                    Log(TraceEventType.Information, "Images Ready 3");
                    // Images are attached to the item still being scanned. If DOC_COMPLETED has
                    // already removed the item, the images are logged as unmatched and dropped.
                    item.Front = new Image(deviceImageEvent.checkScan.ImageFrontArray, true);
                    Log(TraceEventType.Information, "Images Ready 4");
                    item.Back = new Image(deviceImageEvent.checkScan.ImageBackArray, true);
                    Log(TraceEventType.Information, "Images Ready 5");
                }
                else
                {
                    Log(TraceEventType.Error, "Unable to locate check to store images for docId: " + deviceImageEvent.DocumentId);
                }
                Log(TraceEventType.Information, "Images Ready 6");
            }
            Log(TraceEventType.Information, "Images Ready 7");
        }

        /// <summary>
        /// Method to Handle Format Endorse Text Events.
        /// </summary>
        private void middlewareDevice_DeviceFormatEndorseTextEvent(DeviceFormatEndorseTextEvent deviceFormatEndorseTextEvent)
        {
            // Fills in the device's endorsement template. The formatted text is written back into
            // the event object, which is how the result reaches the device side. A missing item is
            // tolerated in every branch.
            Item item = _itemsManager.GetItemBeingScanned(deviceFormatEndorseTextEvent.DocumentId, true);

            // RDC has very specific Endorsement text
            if (_itemsManager.SessionType == SessionType.RemoteDeposit)
            {
                // A missing item falls back to the static Rdws.NSequence counter, which the
                // constructor resets to 0. When the text is for the next document, one is added:
                // an item with sequence 4 gives 5.
                int itemSequenceNumber = (item == null ? Rdws.NSequence : item.SequenceNumber);
                if (deviceFormatEndorseTextEvent.ForNextDocument) itemSequenceNumber += 1; // for "next" document

                // The template slots for remote deposit are {0} sequence, {1} batch number, {2}
                // batch id, {3} terminal id, {4} the current short time and {5} the current date
                // as MM/dd/yy. A template that uses none of them comes back unchanged.
                deviceFormatEndorseTextEvent.FormattedEndorseText = string.Format(
                    deviceFormatEndorseTextEvent.EndorseText,
                    itemSequenceNumber,
                    _itemsManager.RdwsController.Rdws.BatchNumber,
                    _itemsManager.RdwsController.Rdws.BatchId,
                    _itemsManager.RdwsController.Rdws.TerminalId,
                    DateTime.Now.ToShortTimeString(),
                    DateTime.Now.ToString("MM/dd/yy")
                    );
            }
            else if (_itemsManager.SessionType == SessionType.Cashletting)
            {
                // Endorsement has specific requirements
                // If the item doesn't exist for some reason, then use the current date/time (as a precaution)
                DateTime dateScanned = (item == null ? DateTime.Now : item.DateScanned);
                // The single slot {0} gets a 16-character stamp: two-digit year, month, day,
                // 24-hour hour and minute, then four literal zeros, then seconds. Example: a scan
                // time of 14:05:09 contributes 1405000009 after the six date digits.
                deviceFormatEndorseTextEvent.FormattedEndorseText =
                    string.Format(
                        deviceFormatEndorseTextEvent.EndorseText,
                        dateScanned.ToString("yyMMddHHmm0000ss")
                        );
            }
            else
            {
                // no special handling for endorsement, just return what was requested
                deviceFormatEndorseTextEvent.FormattedEndorseText = deviceFormatEndorseTextEvent.EndorseText;
            }
        }

        /// <summary>
        /// Method to Handle Error Events.
        /// </summary>
        private void middlewareDevice_DeviceErrorEvent(DeviceErrorEvent deviceErrorEvent)
        {
            // The stored status uses the event's StringData, while listeners receive its Message,
            // so the two texts can differ.
            DeviceStatus = string.Format("Error detected from device: {0}", deviceErrorEvent.StringData);

            if (OnDeviceError != null)
            {
                OnDeviceError(new ControllerDeviceEvent(deviceErrorEvent.Message));
            }
            Log(TraceEventType.Error,
                string.Format(
                    "DeviceErrorEvent: {0}, {1}, {2}, {3}, {4}, {5} ",
                    deviceErrorEvent.DocumentId,
                    deviceErrorEvent.Event,
                    deviceErrorEvent.StringData,
                    deviceErrorEvent.LongData,
                    deviceErrorEvent.DeviceModel,
                    deviceErrorEvent.TerminalNumber)
                );
        }

        /// <summary>
        /// Forwards a card swipe only when a handler is attached and the card data is non-empty.
        /// The swipe is tagged with the session type recorded by DeviceOpen, or None after a close.
        /// </summary>
        private void middlewareDevice_DeviceSwipeEvent(DeviceSwipeEvent deviceSwipeEvent)
        {
            string cardData = deviceSwipeEvent.CardData;

            if (OnCardSwiped != null && !string.IsNullOrEmpty(cardData))
            {
                OnCardSwiped(new CardSwipeEvent(_activeSessionType, cardData));
            }
        }

        #endregion
    }
}
