/*
 * Carries endorsement text for a document; FormattedEndorseText starts as a copy of the input, so
 * if nothing rewrites it, reading it gives the original text, and ForNextDocument defaults to
 * false.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library.Events
{
	public class DeviceFormatEndorseTextEvent
	{
		public int DocumentId { get; set; }
		public string EndorseText { get; set; }
		public string FormattedEndorseText { get; set; }
		public bool ForNextDocument { get; set; }

		public DeviceFormatEndorseTextEvent(int documentId, string endorseText, bool forNextDocument = false)
		{
			DocumentId = documentId;
			EndorseText = endorseText;
			FormattedEndorseText = endorseText;
			ForNextDocument = forNextDocument;
		}
	}
}
