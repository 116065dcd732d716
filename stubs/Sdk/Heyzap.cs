// Stand-in for Heyzap (ad service): Fetch makes a rewarded video available, Show plays it at once
// and reports the result to the display listener (skipped while a test sets skip); the banner
// shows nothing.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public static void Start(string publisherId, int options) { }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;
		static bool available;
		public static bool skip;

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		public static void Fetch() { available = true; }
		public static bool IsAvailable() { return available; }

		public static void Show()
		{
			string state = !available ? "failed" : skip ? "incentivized_result_incomplete" : "incentivized_result_complete";
			available = false;
			if (listener != null) listener(state, "default");
		}
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_BOTTOM = "bottom";
		public const string ADMOB_SIZE_SMART_BANNER = "SMART_BANNER";
		public const string FACEBOOK_SIZE_HEIGHT_50_FIT = "BANNER_HEIGHT_50";

		public string Position;
		public string SelectedAdMobSize;
		public string SelectedFacebookSize;
	}

	public static class HZBannerAd
	{
		public static void ShowWithOptions(HZBannerShowOptions options) { }
		public static void Hide() { }
		public static void Destroy() { }
	}
}
