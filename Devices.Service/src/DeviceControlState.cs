/*
 * Holds three connection flags for a device: session established, middleware open and device open.
 * All start false, and callers set them as the connection changes.
 */
using System.Collections.Concurrent;
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using GARDAREN.ZALVATIA.Devices.Common.Library;
using GARDAREN.ZALVATIA.Devices.Tracing.Library;
using GARDAREN.ZALVATIA.Devices.Service.SignalR.Events;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class DeviceControlState
    {
        public DeviceControlState()
        {
            IsDeviceOpen = IsMiddlewareOpen = IsSessionEstablished = false;
        }

        public bool IsSessionEstablished { get; set; }

        public bool IsMiddlewareOpen { get; set; }

        public bool IsDeviceOpen { get; set; }

    }
}
