/*
 * Reports a device error as a DeviceEvent with Event SORTER_EXCEPTION, the numeric error type in
 * LongData and the message in StringData, and also keeps both in typed properties.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	public class DeviceErrorEvent : DeviceEvent
	{
		private Error_DEVICE _errorType;
		public Error_DEVICE ErrorType
		{
			get { return _errorType; }
			set { _errorType = value; }
		}

		private string _message = string.Empty;
		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		public DeviceErrorEvent(int documentId, Error_DEVICE errorType, string message)
			: base(documentId, DeviceMessage.SORTER_EXCEPTION, (int)errorType, message)
		{
			ErrorType = errorType;
			Message = message;
		}
	}
}
