/*
 * Tracks check items from the start of a scan to completion, then hands completed ones on for
 * remote deposit or straight to the response stores. AddNewScanningItem keys each new item by
 * device document ID, GetItemBeingScanned and RemoveCompletedItemBeingScanned read it or take it
 * back, and AddCompletedItem routes it by session type. For Rdc sessions, items go into a blocking
 * queue drained by a background worker, which sends each item to RdwsController and stores the
 * results in the data and image dictionaries. Other sessions write those dictionaries directly.
 * The worker flags are static and so shared by all instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;
using GARDAREN.ZALVATIA.Devices.Common.Library;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class ItemsManager
    {
        /// <summary>
        /// Created only for Rdc sessions, so it is null otherwise.
        /// </summary>
        private readonly BlockingCollection<Item> _itemRequestQueue;
        /// <summary>
        /// The most recently started item, read through ActiveItem and written under
        /// _lastNewItemLock.
        /// </summary>
        private Item _lastNewItem;
        private static void Log(TraceEventType entryType, string message)
        {
            AppLog.Log(entryType, "ItemsManager", message);
        }
        /// <summary>
        /// Items still being scanned, keyed by document ID; a later scan with the same ID replaces
        /// the earlier entry.
        /// </summary>
        private ConcurrentDictionary<int, Item> _itemsBeingScanned;

        /// <summary>
        /// Static, so subscribers receive items from every Rdc manager's worker. It is raised once
        /// for each item whose data entry was stored.
        /// </summary>
        public static event SingleScanEventDelegate OnRdcSingleCheckScanned;

        /// <summary>
        /// Keyed by session type, batch ID and item GUID; non-Rdc sessions use -1 as the batch ID.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<SessionType, int, string>, ItemData> _dataResponseDictionary = new ConcurrentDictionary<Tuple<SessionType, int, string>, ItemData>();
        public ConcurrentDictionary<Tuple<SessionType, int, string>, ItemData> DataResponseDictionary 
        {
            get { return _dataResponseDictionary; }
        }

        /// <summary>
        /// Keyed by batch ID, item GUID and server item ID; non-Rdc sessions use -1 for both the
        /// batch ID and the server ID.
        /// </summary>
        private readonly ConcurrentDictionary<Tuple<int, string, long>, ItemImage> _imageResponseDictionary = new ConcurrentDictionary<Tuple<int, string, long>, ItemImage>();
        public ConcurrentDictionary<Tuple<int, string, long>, ItemImage> ImageResponseDictionary
        {
            get { return _imageResponseDictionary; }
        }

        /// <summary>
        /// Every new instance resets the static worker flags. Only an Rdc session gets a
        /// controller, a queue and a worker count of 1.
        /// </summary>
        public ItemsManager(SessionType sessionType)
        {
            Worker1Started = false;
            Worker2Started = false;
            Worker3Started = false;
            Log(TraceEventType.Information, "Creating _itemsBeingScanned");
            _itemsBeingScanned = new ConcurrentDictionary<int, Item>();
            Log(TraceEventType.Information, "_itemsBeingScanned Created");

            SessionType = sessionType;

            if (sessionType == SessionType.Rdc)
            {
                RdwsController = new RdwsController();
                _itemRequestQueue = new BlockingCollection<Item>();
                NumberOfWorkers = 1;
            }
        }

        public BlockingCollection<Item> ItemRequestQueue { get { return _itemRequestQueue; } }

        private static bool Worker1Started { get; set; }
        private static bool Worker2Started { get; set; }
        private static bool Worker3Started { get; set; }
        /// <summary>
        /// Only the constructor sets this, and it sets it to 1, so the branch in StartWorker that
        /// would start workers 2 and 3 does not run.
        /// </summary>
        private static int NumberOfWorkers { get; set; }

        /// <summary>
        /// Returns right after scheduling a long-running task. That task blocks on the queue and
        /// handles items one at a time until the queue is marked complete for adding.
        /// </summary>
        public static void StartWorker(int workerNumber, BlockingCollection<Item> itemRequestQueue, ConcurrentDictionary<Tuple<SessionType, int, string>, ItemData> dataResponseDictionary, ConcurrentDictionary<Tuple<int, string, long>, ItemImage> imageResponseDictionary, RdwsController rdwsController)
        {
            Log(TraceEventType.Information, "Starting Worker" + workerNumber.ToString() );

            Task.Factory.StartNew(() =>
            {
                foreach (var item in itemRequestQueue.GetConsumingEnumerable())
                {
                    try
                    {
                        Log(TraceEventType.Information, string.Format("ItemsManager: '{0}' Item In Route", item.DocumentId.ToString()));
                        long itemServerId;
                        IException[] itemExceptions;
                        WSCustomer[] wsCustomers;
                        CheckDecision checkDecision;
                        ScanState status;

                        // Sends the item with true as the second argument and receives the server
                        // ID, exceptions, customers, check decision and scan state through out
                        // parameters.
                        rdwsController.SendItem(item, true, out itemServerId, out itemExceptions, out wsCustomers,
                            out checkDecision, out status);

                        Log(TraceEventType.Information, "Try to add to data response dictionary.");
                        // TryAdd returns false when an entry with the same batch ID and GUID
                        // already exists. The first entry is then kept, the event is not raised,
                        // and a Critical entry is logged.
                        if (dataResponseDictionary.TryAdd(
                            new Tuple<SessionType, int, string>(SessionType.Rdc, rdwsController.Rdws.BatchId, item.ItemGuid),
                            new ItemData(item, itemServerId, itemExceptions, wsCustomers, checkDecision, status, false)))
                        {
                            Log(TraceEventType.Information,
                                string.Format("'{0}' ItemId, '{1}' DocId Added", itemServerId.ToString(), item.DocumentId.ToString()));

                           // Copying the delegate to a local keeps it from turning null between
                           // the check and the call. Subscribers get their own ItemData, separate
                           // from the stored one.
                           var handler = OnRdcSingleCheckScanned;
                           if (handler != null)
                           {
                               handler(new ItemData(item, itemServerId, itemExceptions, wsCustomers, checkDecision, status, false));
                           }
                       
                        }
                        else
                        {
                            Log(TraceEventType.Critical,
                                string.Format("'{0}' ItemId, '{1}' DocId NOT Added", itemServerId.ToString(),
                                    item.DocumentId.ToString()));
                        }

                        Log(TraceEventType.Information, "Try to add to image response dictionary.");
                        // Passing false blanks TiffEncoded on the item's shared Image objects,
                        // which the stored ItemData also references.
                        if (imageResponseDictionary.TryAdd(
                            new Tuple<int, string, long>(rdwsController.Rdws.BatchId, item.ItemGuid, itemServerId),
                            new ItemImage(item, false)))
                        {
                            Log(TraceEventType.Information,
                                string.Format("'{0}' Image Added", itemServerId.ToString()));
                        }
                        else
                        {
                            Log(TraceEventType.Critical,
                                string.Format("'{0}' Image NOT Added", itemServerId.ToString()));
                        }

                        // Worker 1 would start the extra workers after handling its first item, so
                        // all of them would share the same queue and dictionaries.
                        if (workerNumber == 1 && NumberOfWorkers > 1)
                        {
                            if (!Worker2Started)
                            {
                                Worker2Started = true;
                                StartWorker(2, itemRequestQueue, dataResponseDictionary, imageResponseDictionary, rdwsController);
                            }

                            if (!Worker3Started && NumberOfWorkers > 2)
                            {
                                Worker3Started = true;
                                StartWorker(3, itemRequestQueue, dataResponseDictionary, imageResponseDictionary, rdwsController);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An item that fails on its way is logged and left; the worker goes on
                        // with the next ones.
                        Log(TraceEventType.Critical, string.Format("'{0}' DocId NOT handled: {1}", item.DocumentId.ToString(), ex));
                    }
                }
            }, TaskCreationOptions.LongRunning);

            

            // Logged once the task is scheduled, not once it has begun taking items.
            Log(TraceEventType.Information, "Worker " + workerNumber.ToString() + " Started.");
        }

        public Item ActiveItem
        {
            get { return _lastNewItem; }
        }

        private object _lastNewItemLock = new object();

        /// <summary>
        /// Creates an item from the event, makes it the active item and records it by document ID.
        /// It returns false only when a duplicate ID could not be replaced, and the new item is
        /// still the active one in that case.
        /// </summary>
        public bool AddNewScanningItem(DeviceEvent deviceEvent, bool incrementSequence)
        {
            var result = true;
            var docId = deviceEvent.DocumentId;
            var scannedItem = new Item(deviceEvent);
            if (incrementSequence)
            {
                // Sequence numbers come from a static counter shared by all managers: if it stands
                // at 4, this item gets 5.
                scannedItem.SequenceNumber = Rdws.GetNextSequenceNumber();
            }

            lock (_lastNewItemLock)
            {
                _lastNewItem = scannedItem;
            }

            // For a duplicate ID, the read, remove and re-add are separate steps. If another
            // thread changes the same key between them, the repair fails and the method returns
            // false.
            if (!_itemsBeingScanned.TryAdd(docId, scannedItem))
            {
                var repairSucceeded = false;
                Item existingScannedItem = null;
                if (_itemsBeingScanned.TryGetValue(docId, out existingScannedItem))
                {
                    Log(TraceEventType.Error,
                        string.Format("Duplicate scanned document ID {0}. Deleting/replacing item scanned on {1} with new item",
                            docId, scannedItem.DateScanned));

                    if (_itemsBeingScanned.TryRemove(docId, out existingScannedItem))
                    {
                        if (_itemsBeingScanned.TryAdd(docId, scannedItem))
                        {
                            repairSucceeded = true;
                        }
                    }
                }
                if (!repairSucceeded)
                {
                    Log(TraceEventType.Critical,
                        "Unable to delete/replace existing scanned document after failing to add new item to ConcurrentDictionary");
                }
                result = repairSucceeded;
            }

            return result;
        }

        /// <summary>
        /// Looks the item up without removing it. Returns null when the ID is unknown, and logs
        /// that only if asked to.
        /// </summary>
        public Item GetItemBeingScanned(int documentId, bool logErrorIfNotFound = true)
        {
            Log(TraceEventType.Information, "GetItemBeingScanned 1");
            Item scannedItem = null;
            Log(TraceEventType.Information, "GetItemBeingScanned 2");
            if (!_itemsBeingScanned.TryGetValue(documentId, out scannedItem) && logErrorIfNotFound)
            {
                Log(TraceEventType.Error, "Failed to locate item being scanned with document Id " + documentId);
            }
            Log(TraceEventType.Information, "GetItemBeingScanned 3");
            return scannedItem;
        }

        /// <summary>
        /// Takes the item out of the scanning set; returns null when the ID is absent.
        /// </summary>
        public Item RemoveCompletedItemBeingScanned(int documentId, bool logErrorIfNotFound = true)
        {
            Item scannedItem = null;
            if (!_itemsBeingScanned.TryRemove(documentId, out scannedItem) && logErrorIfNotFound)
            {
                Log(TraceEventType.Error, "Failed to locate/remove item being scanned with document Id " + documentId);
            }
            return scannedItem;
        }

        public void AddCompletedItem(Item scannedItem)
        {
            if (SessionType == SessionType.Rdc)
            {
                // The first Rdc call starts worker 1. Because the flag is static, later managers
                // in the same process do not start another worker unless a new instance resets the
                // flag.
                if (!Worker1Started)
                {
                    Worker1Started = true;
                    StartWorker(1, _itemRequestQueue, _dataResponseDictionary, _imageResponseDictionary, RdwsController);
                }

                // The Add runs on its own task, so the caller does not wait on it, and two items
                // completed close together may enter the queue in either order.
                Task.Factory.StartNew(() =>
                {
                    ItemRequestQueue.Add(scannedItem);
                }, TaskCreationOptions.LongRunning);
                    
            }
            else
            {
                // Non-Rdc results use server ID 0 and state SsGood, and they keep TiffEncoded. A
                // repeated GUID leaves the first entries in place, since the TryAdd results are
                // ignored.
                DataResponseDictionary.TryAdd(
                    new Tuple<SessionType, int, string>(SessionType, -1, scannedItem.ItemGuid),
                    new ItemData(scannedItem, 0, null, null, null, ScanState.SsGood, true));
                ImageResponseDictionary.TryAdd(new Tuple<int, string, long>(-1, scannedItem.ItemGuid, -1),
                    new ItemImage(scannedItem, true));
            }
        }

        public int RemoveIncompleteItemsBeingScanned()
        {
            // The count is read before the loop, so items added meanwhile may be cleared without
            // being counted or logged.
            var count = _itemsBeingScanned.Count;
            Log(TraceEventType.Information, string.Format("Removing {0} incomplete scanned items from ConcurrentDictionary...", count));
            foreach (KeyValuePair<int, Item> keyValue in _itemsBeingScanned)
            {
                var documentId = keyValue.Key;
                var scannedItem = keyValue.Value;
                Log(TraceEventType.Information, string.Format("Removing incomplete scanned item. DocId: {0}, DateTime: {1}, Sequence: {2}",
                    documentId, scannedItem.DateScanned, scannedItem.SequenceNumber));
            }
            _itemsBeingScanned.Clear();

            return count;
        }

        public RdwsController RdwsController { get; set; }

        public SessionType SessionType { get; set; }
    }
}
