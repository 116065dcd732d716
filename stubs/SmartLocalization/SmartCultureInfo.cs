// Stand-in for SmartLocalization's SmartCultureInfo: the language code of the device culture,
// null when the culture is unsupported.
namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}
}
