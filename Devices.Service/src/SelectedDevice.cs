/*
 * Captures the selected device class with its make, the current middleware device's model and
 * terminal number, and whether an API for that class is installed.
 */
using GARDAREN.ZALVATIA.Devices.Abstraction.Library;
using System;
using System.Linq;

namespace GARDAREN.ZALVATIA.Devices.Service.SignalR
{
    public class SelectedDevice
    {
        public SelectedDevice()
        {
            Class = Model = Make = TerminalNumber = string.Empty;
            IsApiInstalled = false;
        }

        public SelectedDevice(string selectedDeviceClass)
        {
            // A class of "-1" becomes empty, but the install check below still looks up the raw
            // argument.
            Class = (selectedDeviceClass == "-1") ? string.Empty : selectedDeviceClass;

            GetDeviceMake();

            // Without a middleware device, model and terminal number are empty rather than null.
            if(DeviceController.MiddlewareDevice != null)
            {
                Model = DeviceController.MiddlewareDevice.DeviceCommon.DeviceModel;
                TerminalNumber = DeviceController.MiddlewareDevice.DeviceCommon.TerminalNumber;
            }
            else
            {
                Model = TerminalNumber = string.Empty;
            }

            IsApiInstalled = DeviceFactory.InstalledDevicesList.Contains(selectedDeviceClass);
        }

        public string Class { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string TerminalNumber { get; set; }

        public bool IsApiInstalled { get; set; }

        /// <summary>
        /// A null make from DeviceFactory is replaced by an empty string.
        /// </summary>
        public void GetDeviceMake()
        {
            Make = DeviceFactory.GetDeviceMakeFromClassName(Class);

            if (Make == null)
                Make = string.Empty;

        }
    }
}
