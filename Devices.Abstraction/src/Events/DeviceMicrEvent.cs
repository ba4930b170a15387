/*
 * Signals SORTER_MICR_AVAILABLE for a document with its raw MICR line, leaving LongData at 0.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	public class DeviceMicrEvent : DeviceEvent
	{
		private string _micr = string.Empty;
		public string MICR
		{
			get { return _micr; }
			set { _micr = value; }
		}

		public DeviceMicrEvent(int documentId, string rawMicr)
			: base(documentId, DeviceMessage.SORTER_MICR_AVAILABLE, 0)
		{
			MICR = rawMicr;
		}
	}
}
