/*
 * Holds identifying and status properties of one physical device, filled through chained
 * constructors.
 */
namespace GARDAREN.ZALVATIA.Devices.Service.SignalR {
    //
    // Properties of a ZALVATIA Physical Device
    //
    public class Device
    {
        public Device()
        {
        }
        public Device(string device):this()
        {
            // One string fills both class and model; e.g. new Device("X") gives DeviceClass and
            // Model both "X".
            DeviceClass = device;
            Model = device;
        }
        /// <summary>
        /// Runs the one-string constructor first, then adds the terminal number.
        /// </summary>
        public Device(string device, string terminalNumber):this(device)
        {
            TerminalNumber = terminalNumber;
        }
        public string Model { get; set;}
        public string Make { get; set; }
        public string TerminalNumber { get; set; }
        public string DeviceClass { get; set; }
        public bool IsAPIInstalled { get; set; }
        public bool IsOpen { get; set; }
    }
}
