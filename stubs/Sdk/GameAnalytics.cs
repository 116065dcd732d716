// Stand-in for GameAnalyticsSDK (analytics service): the events it is told go nowhere.
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }

	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName, float eventValue) { }

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) { }

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) { }
	}
}
