// Stand-in for GameAnalyticsSDK (analytics service): every event it is told is recorded as one
// line in GameAnalytics.Events, e.g. "resource Sink RP 450 ingame FrontTires".
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }

	public static class GameAnalytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Events.Add(FormattableString.Invariant($"design {eventName} {eventValue}"));
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Events.Add(FormattableString.Invariant($"resource {flowType} {currency} {amount} {itemType} {itemId}"));
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Events.Add(FormattableString.Invariant($"business {currency} {amount} {itemType} {itemId} {cartType}"));
		}
	}
}
