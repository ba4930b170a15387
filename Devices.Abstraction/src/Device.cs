/*
 * Pairs a device's common interface with its scanner and card-swipe roles; a role not passed to
 * the chosen constructor stays null, so callers must null-check ScannerDevice and SwipeDevice.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	public class Device
	{
		public IDevice DeviceCommon { get; set; }
		public IScanner ScannerDevice { get; set; }
		public ISwipe SwipeDevice { get; set; }

		public Device(IDevice deviceCommon, IScanner scannerDevice)
		{
			DeviceCommon = deviceCommon;
			ScannerDevice = scannerDevice;
		}

		public Device(IDevice deviceCommon, IScanner scannerDevice, ISwipe swipeDevice)
		{
			DeviceCommon = deviceCommon;
			ScannerDevice = scannerDevice;
			SwipeDevice = swipeDevice;
		}

		public Device(IDevice deviceCommon, ISwipe swipeDevice)
		{
			DeviceCommon = deviceCommon;
			SwipeDevice = swipeDevice;
		}
	}
}
