// Stand-in for Heyzap (ad service): Fetch makes a rewarded video available, Show plays it at once
// and reports the result to the display listener; the banner keeps its shown/created state.
namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public static string PublisherId { get; private set; }

		public static void Start(string publisherId, int options) { PublisherId = publisherId; }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;
		static bool available;
		public static int ShownCount { get; private set; }

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		public static void Fetch() { available = true; }
		public static bool IsAvailable() { return available; }

		public static void Show()
		{
			string state = available ? "incentivized_result_complete" : "failed";
			if (available) ShownCount++;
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
		public static bool Created { get; private set; }
		public static bool Showing { get; private set; }
		public static HZBannerShowOptions Options { get; private set; }

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Options = options;
			Created = true;
			Showing = true;
		}

		public static void Hide() { Showing = false; }

		public static void Destroy()
		{
			Showing = false;
			Created = false;
		}
	}
}
