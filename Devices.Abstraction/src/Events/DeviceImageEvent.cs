/*
 * Signals IMAGES_READY for a document and carries its CheckScan; the constructor replaces the
 * default CheckScan, even with null.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	public class DeviceImageEvent : DeviceEvent
	{
		private CheckScan _checkScan = new CheckScan();
		public CheckScan checkScan
		{
			get { return _checkScan; }
			set { _checkScan = value; }
		}

		public DeviceImageEvent(int documentId, CheckScan scan)
			: base(documentId, DeviceMessage.IMAGES_READY, 0)
		{
			checkScan = scan;
		}
	}
}
