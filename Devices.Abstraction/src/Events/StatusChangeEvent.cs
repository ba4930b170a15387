/*
 * Internal event recording a move from one DeviceStates value to another; Event is always STANDBY
 * with DocumentId and LongData 0, so receivers must read OldState and NewState to learn what
 * changed.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	internal class StatusChangeEvent : DeviceEvent
	{
		private DeviceStates _oldState = DeviceStates.Unknown;
		public DeviceStates OldState
		{
			get { return _oldState; }
			set { _oldState = value; }
		}

		private DeviceStates _newState = DeviceStates.Unknown;
		public DeviceStates NewState
		{
			get { return _newState; }
			set { _newState = value; }
		}

		public StatusChangeEvent(DeviceStates oldState, DeviceStates newState)
			: base(0, DeviceMessage.STANDBY, 0)
		{
			OldState = oldState;
			NewState = newState;
		}
	}
}
