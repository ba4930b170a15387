using System;
using System.Runtime.InteropServices;


namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	/// <summary>
	/// Retrieves information about Vision devices.
	/// </summary>
	public struct VxDeviceList
	{
		/// <summary>
		/// Device type id.
		/// </summary>
		 public int DeviceType;
		
		/// <summary>
		/// Device serial number
		/// </summary>	 
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 11, ArraySubType = UnmanagedType.I1)]
		 public char[] DeviceSerialNumber;
		
		/// <summary>
		/// Device id.
		/// </summary>
		public UInt32 DeviceID;
		
		/// <summary>
		///  External id for possible use in diagnostics.
		/// </summary>
		public UInt32 InternalDeviceID;
		
		/// <summary>
		/// True if the device is connected to a port.
		/// </summary>
		public bool Connected;

		/// <summary>
		/// Override ToString
		/// </summary>
		/// <returns>Serial number and device type.</returns>
		public override string ToString()
		{
			// Trailing null characters in the fixed serial array are kept in the text, so the
			// result can contain embedded nulls before the colon.
			return string.Format("{0}:{1}", new string(DeviceSerialNumber), DeviceType.ToString());
		}
	}
}
