/*
 * Holds font choices, defaulting to Arial size 11 with no styling, and converts them into the
 * native MvxFont shape.
 */
namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
	public class FontSettings
	{
		public FontSettings()
			: this("Arial", 11)
		{}

		public FontSettings(string familyName, int size)
		{
			FontFamilyName = familyName;
			Size = size;
			Italic = false;
			Underline = false;
			Bold = false;
		}

		public string FontFamilyName { get; set; }

		public int Size { get; set; }

		public bool Italic { get; set; }

		public bool Underline { get; set; }

		public bool Bold { get; set; }

		/// <summary>
		/// Bold picks between bold and normal weight; charset and family are fixed, and a null
		/// FontFamilyName throws on ToCharArray.
		/// </summary>
		public MvxFont ToMvxFont()
		{
			return new MvxFont
			{
				faceName = FontFamilyName.ToCharArray(),
				characterSet = VxCharSet.VAPI_ANSI_CHARSET,
				height = Size,
				italic = Italic,
				underline = Underline,
				characterFamily = FontFamily.VAPI_FAMILY_NONE,
				weight = Bold ? FontWeight.VAPI_BOLD_WEIGHT : FontWeight.VAPI_NORMAL_WEIGHT
			};
		}
	}
}
