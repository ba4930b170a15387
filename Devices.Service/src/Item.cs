/*
 * One scanned check item: the document ID and device taken from the device event, front and back
 * images, MICR line, sequence number and scan time, stamped with local time at construction.
 */
using System;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class Item
    {
        public Item()
        {
            DateScanned = DateTime.Now;
        }

        /// <summary>
        /// Chains to the parameterless constructor for the timestamp; deviceEvent must not be null.
        /// </summary>
        public Item(DeviceEvent deviceEvent) : this()
        {
            DocumentId = deviceEvent.DocumentId;
            Device = new Device(deviceEvent.DeviceModel, deviceEvent.TerminalNumber);
        }

        public int DocumentId { get; set; }

        public string ItemGuid { get; set; }

        public Device Device { get; set; }

        public Image Front { get; set; }

        public Image Back { get; set; }

        public string Micr { get; set; }

        public DateTime DateScanned { get; set; }

        public int SequenceNumber { get; set; }
    }
}
