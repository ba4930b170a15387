/*
 * Signals DEVICE_SWIPE_DETECTED with the card data through the one-argument base constructor, so
 * DocumentId is 0.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	public class DeviceSwipeEvent : DeviceEvent
	{
		private string _cardData = string.Empty;
		public string CardData
		{
			get { return _cardData; }
			set { _cardData = value; }
		}

		public DeviceSwipeEvent(string cardData)
			: base(DeviceMessage.DEVICE_SWIPE_DETECTED)
		{
			CardData = cardData;
		}
	}
}
