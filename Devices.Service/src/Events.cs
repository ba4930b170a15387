/*
 * Declares the event payload classes and the delegate signatures for device and service
 * notifications: controller status text, card swipe data tagged with a session type, single
 * scanned items, and service events carrying a ServiceMessage.
 */
using System;
using GARDAREN.ZALVATIA.Devices.Common.Library;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class ControllerDeviceEvent : EventArgs
    {
        public string DeviceStatus { get; set; }
        /// <summary>
        /// Keeps the status string exactly as given, with no null or empty check.
        /// </summary>
        public ControllerDeviceEvent(string deviceStatus)
        {
            this.DeviceStatus = deviceStatus;
        }
    }
    public class CardSwipeEvent : EventArgs
    {
        public SessionType SessionType { get; set; }
        public string CardSwipeData { get; set; }
        /// <summary>
        /// Both values are stored as passed; the swipe data string is not parsed or validated here.
        /// </summary>
        public CardSwipeEvent(
            SessionType sessionType,
            string cardSwipeData)
        {
            this.SessionType = sessionType;
            this.CardSwipeData = cardSwipeData;
        }
    }

    public delegate void ServiceControllerEventDelegate(Events.ServiceEvent serviceEvent);

    public delegate void ControllerEventDelegate(ControllerDeviceEvent controllerDeviceEvent);

    public delegate void SingleScanEventDelegate(ItemData itemData);

    public delegate void CardSwipeEventDelegate(CardSwipeEvent cardSwipeEvent);

    /// <summary>
    /// What a ServiceEvent tells the clients and the host program.
    /// </summary>
    public enum ServiceMessage
    {
        /// <summary>
        /// Members take numbers from zero in declaration order, so inserting one shifts the numbers
        /// of those after it.
        /// </summary>
        ConfiguredDevices,
        MiddlewareConnected,
        MiddlewareDisconnected,
        ShutdownApplication,
        BillAcceptorInitializeAndSignalR
    }
}
