/*
 * Pairs a ServiceMessage with the Device it concerns. Both are public fields that the constructor
 * fills and callers may overwrite.
 */
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Common.Library;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR.Events
{
    public class ServiceEvent
    {
        public Abstraction.Library.Device Device;
        public ServiceMessage Event;

        public ServiceEvent(ServiceMessage message, Abstraction.Library.Device device)
        {
            Event = message;
            Device = device;
        }
    }
}
