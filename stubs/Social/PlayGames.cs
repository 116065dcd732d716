// Stand-in for GooglePlayGames (sign-in service plugin): records that it was set up and
// activated; UnityEngine.Social does the signing in.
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
		public static bool Initialized { get; private set; }
		public static bool Activated { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Initialized = true; }

		public static void Activate() { Activated = true; }
	}
}
