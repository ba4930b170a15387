/*
 * Base record for what a device reports: which document, which DeviceMessage, a numeric payload
 * and optional text, device model and terminal number. Every constructor sets Event, so the
 * DEVICE_DISCONNECTED initializer is always replaced. Fields a constructor does not set keep their
 * defaults of 0 or empty string.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	public class DeviceEvent
	{
		private int _documentId;
		public int DocumentId
		{
			get { return _documentId; }
			set { _documentId = value; }
		}

		private DeviceMessage _event = DeviceMessage.DEVICE_DISCONNECTED;
		public DeviceMessage Event
		{
			get { return _event; }
			set { _event = value; }
		}

		private long _longData;
		public long LongData
		{
			get { return _longData; }
			set { _longData = value; }
		}

		private string _stringData = string.Empty;
		public string StringData
		{
			get { return _stringData; }
			set { _stringData = value; }
		}

		private string _deviceModel = string.Empty;
		public string DeviceModel
		{
			get { return _deviceModel; }
			set { _deviceModel = value; }
		}

		private string _terminalNumber = string.Empty;
		public string TerminalNumber
		{
			get { return _terminalNumber; }
			set { _terminalNumber = value; }
		}

        public DeviceEvent(int documentId, DeviceMessage message, long longData)
        {
            DocumentId = documentId;
            Event = message;
            LongData = longData;
        }

        /// <summary>
        /// Copies model and terminal number from the given device; with null both stay empty
        /// strings.
        /// </summary>
        public DeviceEvent(int documentId, DeviceMessage message, long longData, IDevice deviceCommon)
        {
            DocumentId = documentId;
            Event = message;
            LongData = longData;

            if (deviceCommon != null)
            {
                DeviceModel = deviceCommon.DeviceModel;
                TerminalNumber = deviceCommon.TerminalNumber;
            }
            else
            {
                DeviceModel = string.Empty;
                TerminalNumber = string.Empty;
            }
        }

		/// <summary>
		/// Chains to the three-argument constructor, so DeviceModel and TerminalNumber stay empty.
		/// </summary>
		public DeviceEvent(int documentId, DeviceMessage message, long longData, string stringData)
			: this(documentId, message, longData)
		{
			StringData = stringData;
		}

        /// <summary>
        /// DocumentId and LongData stay 0; DeviceSwipeEvent uses this for events not tied to a
        /// document.
        /// </summary>
        public DeviceEvent(DeviceMessage message)
        {
			Event = message;
		}
	}
}
