// Stand-in for SmartLocalization's SmartCultureInfo: the language code of a supported device
// culture.
namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}
}
