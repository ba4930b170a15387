/*
 * Exposes the device controller to SignalR clients and pushes the controller's events back to
 * every connected client. All hub methods share one static controller. InitializeController must
 * run before the first client call, because every method reaches the controller through that
 * field. Each method hands its work to Run, which executes it on the controller's scheduler and
 * turns any exception into a HubException for the caller. Controller and ItemsManager events are
 * forwarded through AllClients as dynamic client callbacks, and service events are also re-raised
 * on OnServiceEvent for in-process listeners.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;
using Microsoft.AspNet.SignalR;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    /// <summary>
    /// The SignalR hub of the device service. Each call runs on the controller's UI thread
    /// scheduler; the controller's events go to every client.
    /// </summary>
    public class DeviceHub : Hub
    {
        /// <summary>
        /// Passed as the source argument of every AppLog entry this hub writes.
        /// </summary>
        private const string LogMessagePrefix = "DeviceHub";
        /// <summary>
        /// Static because SignalR creates a new hub instance for each call, so state kept on an
        /// instance would be lost between calls.
        /// </summary>
        private static DeviceController _controller;

        /// <summary>
        /// Raised for each service event of the controller, after it went to the clients.
        /// </summary>
        public static event ServiceControllerEventDelegate OnServiceEvent;

        /// <summary>
        /// The scheduler is replaced on every call, but the controller is created and its events
        /// are wired only on the first call, so a second call never adds duplicate handlers.
        /// </summary>
        public static void InitializeController(TaskScheduler uiThreadContext)
        {
            // Set before the null check so that a later call can swap the scheduler even after the
            // controller exists.
            DeviceController.UiThreadContext = uiThreadContext;
            if (_controller != null)
            {
                return;
            }

            AppLog.Log(TraceEventType.Information, LogMessagePrefix, "Initializing Device Controller...");
            _controller = new DeviceController();
            _controller.OnServiceControllerEvent += serviceEvent =>
            {
                // Clients receive the event's name as a string together with the device that is
                // selected at the moment the event fires.
                AllClients.serviceEvent(serviceEvent.Event.ToString(), _controller.GetSelectedDevice());
                // Copied to a local so that a handler removed between the null check and the call
                // cannot leave the delegate null.
                var handler = OnServiceEvent;
                if (handler != null)
                {
                    handler(serviceEvent);
                }
            };
            _controller.OnDeviceStatusChanged += deviceEvent => AllClients.deviceStatusChanged(deviceEvent.DeviceStatus);
            _controller.OnDeviceError += deviceEvent => AllClients.deviceError(deviceEvent.DeviceStatus);
            _controller.OnSingleCheckScanned += itemData => AllClients.singleCheckScanned(itemData);
            _controller.OnCardSwiped += cardSwipeEvent => AllClients.cardSwiped(cardSwipeEvent);
            // ItemsManager's event is static, so it is wired here, once, alongside the
            // controller's events rather than per items manager.
            ItemsManager.OnRdcSingleCheckScanned += itemData => AllClients.rdcSingleCheckScanned(itemData);
        }

        /// <summary>
        /// Looked up at each push, so that the serializer the host's startup registers is used.
        /// </summary>
        private static dynamic AllClients
        {
            // Clients.All is dynamic, so names such as serviceEvent or cardSwiped are only
            // resolved when the call runs; a misspelt name fails at runtime, not at compile time.
            get { return GlobalHost.ConnectionManager.GetHubContext<DeviceHub>().Clients.All; }
        }

        #region Devices and middleware

        public Task<List<string>> GetDevices()
        {
            return Run(() =>
            {
                // Besides answering, this pushes the factory's configured device list into the
                // controller each time the installed devices are requested.
                _controller.SetConfiguredDeviceList(DeviceFactory.ConfiguredDeviceList);
                return DeviceFactory.InstalledDevicesList;
            });
        }

        public Task<bool> SetConfiguredDeviceList(List<string> configuredDeviceList)
        {
            return Run(() => _controller.SetConfiguredDeviceList(configuredDeviceList));
        }

        public Task<SelectedDevice> GetSelectedDevice()
        {
            return Run(() => _controller.GetSelectedDevice());
        }

        public Task<bool> MiddlewareOpen(SessionType sessionType, string deviceClass)
        {
            return Run(() =>
            {
                // The items manager for the session is created and the factory's device class is
                // set before the middleware opens, since opening follows that order.
                _controller.CreateItemsManager(sessionType);
                DeviceFactory.SelectedDeviceClass = deviceClass;
                return _controller.MiddlewareOpen(sessionType, deviceClass);
            });
        }

        public Task<bool> IsMiddlewareOpen()
        {
            return Run(() => _controller.IsMiddlewareOpen);
        }

        public Task<bool> MiddlewareClose()
        {
            return Run(() => _controller.MiddlewareClose());
        }

        public Task<bool> MiddlewareDisconnect()
        {
            return Run(() =>
            {
                // Always answers true; a failure only reaches the client as the exception that Run
                // converts.
                _controller.MiddlewareDisconnect();
                return true;
            });
        }

        public Task ShutdownApplication()
        {
            return Run(() =>
            {
                // The result is discarded by the untyped Task this method returns; true only
                // satisfies Run's generic Func.
                _controller.ShutdownApplication();
                return true;
            });
        }

        #endregion

        #region Device

        public Task<Device> DeviceOpen(SessionType sessionType, string deviceClass, bool singleFeedMode, bool frankMode, bool endorseMode,
            string endorseText, ExitPocket exitPocket)
        {
            return Run(() => _controller.DeviceOpen(sessionType, deviceClass, singleFeedMode, frankMode, endorseMode, endorseText, exitPocket));
        }

        public Task<bool> IsDeviceOpen()
        {
            return Run(() => _controller.IsDeviceOpen);
        }

        public Task<bool> IsDeviceClosed()
        {
            return Run(() => _controller.IsDeviceClosed());
        }

        public Task<string> GetDeviceStatus()
        {
            return Run(() => _controller.DeviceStatus);
        }

        public Task<bool> DeviceStartScanning(string sessionDeviceMake, string sessionTerminalNumber)
        {
            return Run(() => _controller.DeviceStartScanning(sessionDeviceMake, sessionTerminalNumber));
        }

        public Task<bool> DeviceStopScanning(string sessionDeviceMake, string sessionTerminalNumber)
        {
            return Run(() => _controller.DeviceStopScanning(sessionDeviceMake, sessionTerminalNumber));
        }

        public Task<bool> DeviceClose(string sessionDeviceMake, string sessionTerminalNumber)
        {
            return Run(() => _controller.DeviceClose(sessionDeviceMake, sessionTerminalNumber));
        }

        #endregion

        #region Items and images

        public Task<ItemData> GetScannedItem(SessionType sessionType)
        {
            return Run(() => _controller.GetScannedItem(sessionType));
        }

        public Task<List<ItemData>> GetItems(SessionType sessionType, int batchId)
        {
            return Run(() => _controller.GetItems(sessionType, batchId));
        }

        public Task<Image> GetImage(string itemGuid, int imageSide)
        {
            // Reads the image the controller holds in memory, whereas RdcGetImage takes the
            // service credentials and the server's item id.
            return Run(() => _controller.GetImageFromMemory(itemGuid, imageSide));
        }

        #endregion

        #region Remote deposit

        public Task<bool> RdcSetDeviceConfig(string securityToken, int entityId, string webServiceUrl)
        {
            return Run(() => _controller.RdcSetDeviceConfig(securityToken, entityId, webServiceUrl));
        }

        public Task<bool> RdcDeviceStartScanning(Rdws rdws, string sessionDeviceMake, string sessionTerminalNumber)
        {
            return Run(() => _controller.RdcDeviceStartScanning(rdws, sessionDeviceMake, sessionTerminalNumber));
        }

        public Task<bool> RdcDeviceStartRescan(Rdws rdws, string sessionDeviceMake, string sessionTerminalNumber)
        {
            return Run(() => _controller.RdcDeviceStartRescan(rdws, sessionDeviceMake, sessionTerminalNumber));
        }

        public Task<ItemData> RdcRescanItem(Rdws rdws, bool bGetCustomers, long itemId, string nameOnAccount, string description,
            string transactionNumber, string field1, string field2, string field3, string itemGuid)
        {
            // The controller's own RescanItem member is passed in along with the client's
            // arguments.
            return Run(() => _controller.RdcRescanItem(rdws, _controller.RescanItem, bGetCustomers, itemId, nameOnAccount, description,
                transactionNumber, field1, field2, field3, itemGuid));
        }

        public Task<Image> RdcGetImage(string itemGuid, int imageSide, string securityToken, int entityId, string url, int itemServerId)
        {
            return Run(() => _controller.RdcGetImage(itemGuid, imageSide, securityToken, entityId, url, itemServerId));
        }

        public Task<RdwsRdcBatchTotals> RdcGetBatchTotals(int entityId, int batchId, string securityToken, string webServiceUrl)
        {
            return Run(() => _controller.RdcGetBatchTotals(entityId, batchId, securityToken, webServiceUrl));
        }

        public Task<RdwsScanRecordData> RdcGetItemsInBatch(int entityId, int batchId, string securityToken, string webServiceUrl, bool includeImages)
        {
            return Run(() => _controller.RdcGetItemsInBatch(entityId, batchId, securityToken, webServiceUrl, includeImages));
        }

        #endregion

        /// <summary>
        /// Runs the controller call on the UI thread scheduler; tasks it starts don't inherit that
        /// scheduler, so its long-running workers get threads of their own. An exception reaches
        /// the caller as a hub error carrying a WebFaultDetail.
        /// </summary>
        private static async Task<T> Run<T>(Func<T> call)
        {
            try
            {
                // HideScheduler keeps tasks started inside call from inheriting this scheduler.
                // Without a scheduler set, the call runs on the default thread pool scheduler.
                return await Task.Factory.StartNew(call, CancellationToken.None, TaskCreationOptions.HideScheduler,
                    DeviceController.UiThreadContext ?? TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                // The whole exception, stack trace included, is written to the log; the client
                // only gets the message and the detail object.
                AppLog.Log(TraceEventType.Error, LogMessagePrefix, "Hub call failed: " + ex);
                // SignalR delivers the HubException's message and its error data (here a
                // WebFaultDetail carrying the device status and whether the device service is
                // "Started" or "Stopped") to the calling client.
                throw new HubException(ex.Message, new WebFaultDetail(ex, _controller.DeviceStatus,
                    HubHost.Instance.IsDeviceServiceStarted ? "Started" : "Stopped"));
            }
        }
    }
}
