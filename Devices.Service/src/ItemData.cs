/*
 * Result record for one item as returned to clients. It holds the item's fields, the server ID and
 * scan state from remote deposit, and exceptions, customers and a check decision wrapped in the
 * service's own Rdws types. The constructors build it from a device event, from a scanned Item
 * with a server reply, or from a ScanRecord.
 */
using System;
using System.Collections.Generic;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.RemoteDeposit;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class ItemData
    {
        public ItemData()
        {
            DateScanned = DateTime.Now;
        }

        /// <summary>
        /// Unlike Item's constructor, this accepts a null event, in which case the document ID
        /// stays at zero and Device stays null.
        /// </summary>
        public ItemData(DeviceEvent deviceEvent) : this()
        {
            if (deviceEvent != null)
            {
                DocumentId = deviceEvent.DocumentId;
                Device = new Device(deviceEvent.DeviceModel, deviceEvent.TerminalNumber);
            }
        }

        /// <summary>
        /// Front and Back are the item's own Image objects, not copies. Clearing TiffEncoded below
        /// therefore also clears it on the Item and on any ItemImage built from the same item.
        /// </summary>
        public ItemData(Item item, long itemServerId, IException[] itemExceptions, WSCustomer[] wsCustomers,
            CheckDecision checkDecision, ScanState serverResponse, bool returnTiff)
        {
            DocumentId = item.DocumentId;
            ItemGuid = item.ItemGuid;
            ItemServerId = itemServerId;
            Device = item.Device;
            Front = item.Front;
            Back = item.Back;

            if (!returnTiff)
            {
                Front.TiffEncoded = String.Empty;
                Back.TiffEncoded = String.Empty;
            }
            
            Micr = item.Micr;
            DateScanned = item.DateScanned;
            SequenceNumber = item.SequenceNumber;
            ServerResponse = serverResponse;

            // A null array leaves the list null rather than empty, so consumers must tell "none
            // given" apart from an empty list.
            if (itemExceptions != null)
            {
                ItemExceptions = new List<RdwsException>();

                foreach (IException ie in itemExceptions)
                {
                    ItemExceptions.Add(new RdwsException(ie));
                }
            }

            if (wsCustomers != null)
            {
                Customers = new List<RdwsCustomer>();

                foreach (WSCustomer wsCustomer in wsCustomers)
                {
                    Customers.Add(new RdwsCustomer(wsCustomer));
                }
            }

            // CheckDecision stays null when none is given.
            if (checkDecision != null)
            {
                CheckDecision = new RdwsCheckDecision(checkDecision);
            }

        }

        /// <summary>
        /// Built from a stored scan record. Device is set to null, and Front, Back, Customers and
        /// ServerResponse are not filled, so they keep their defaults.
        /// </summary>
        public ItemData(ScanRecord scanRecord, IException[] itemExceptions, CheckDecision checkDecision, string itemGuid)
        {
            // Zero stands for a record without scan data.
            DocumentId = scanRecord.ScanData != null ? scanRecord.ScanData.scannerDocIdNumber : 0;
            ItemGuid = itemGuid;
            ItemServerId = scanRecord.ItemId;
            Device = null;
            Micr = scanRecord.DecryptedMICR;
            DateScanned = scanRecord.ItemDateTime;

            SequenceNumber = scanRecord.SequenceNumber;

            if (itemExceptions != null)
            {
                ItemExceptions = new List<RdwsException>();

                foreach (IException ie in itemExceptions)
                {
                    ItemExceptions.Add(new RdwsException(ie));
                }
            }

            if (checkDecision != null)
            {
                CheckDecision = new RdwsCheckDecision(checkDecision);
            }
        }

        public int DocumentId { get; set; }

        public string ItemGuid { get; set; }

        public long ItemServerId { get; set; }

        public Device Device { get; set; }

        public Image Front { get; set; }

        public Image Back { get; set; }

        public string Micr { get; set; }

        public DateTime DateScanned { get; set; }

        public int SequenceNumber { get; set; }

        public ScanState ServerResponse { get; set; }

        public List<RdwsException> ItemExceptions { get; set; }

        public List<RdwsCustomer> Customers { get; set; }

        public RdwsCheckDecision CheckDecision { get; set; }
    }
}
