// Stand-in for GooglePlayGames (sign-in service plugin): setting up and activating it does nothing;
// UnityEngine.Social does the signing in.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

		public static void Activate() { }
	}
}
