/*
 * Event arguments that carry the SelectedDevice for a device-open event; the constructor sets it,
 * and it can still be changed afterwards.
 */
using System;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class DeviceOpenEventArgs : EventArgs
    {
        public DeviceOpenEventArgs(SelectedDevice selectedDevice)
        {
            SelectedDevice = selectedDevice;
        }

        public SelectedDevice SelectedDevice { get; set; }
    }
}
