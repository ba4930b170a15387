/*
 * Copies one native VxDeviceList entry into a class with a string serial number; only DeviceType
 * stays publicly settable afterwards.
 */
using System;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	public class VxDevice
	{
		public VxDevice(VxDeviceList deviceList)
		{
			DeviceType = deviceList.DeviceType;
			// Every char of the array is kept, so any trailing NUL padding remains in the string.
			DeviceSerialNumber = new String(deviceList.DeviceSerialNumber);
			DeviceID = deviceList.DeviceID;
			InternalDeviceID = deviceList.InternalDeviceID;
			Connected = deviceList.Connected;
		}

		public int DeviceType { get; set; }
		public string DeviceSerialNumber { get; private set; }
		public uint DeviceID { get; private set; }
		public uint InternalDeviceID { get; private set; }
		public bool Connected { get; private set; }
	}
}
