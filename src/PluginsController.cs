/*
 * Connects the game to the Facebook SDK and GameAnalytics. On Awake it starts or reactivates
 * Facebook and pauses game time while the SDK hides the game. Its Register methods turn game
 * values into GameAnalytics design, resource and business events. The purchase cart type set
 * through SetCartType is sent with each business event. The leaderboard and achievement IDs are
 * serialized strings, so values set in the Inspector replace these initializers.
 */
using UnityEngine;
using Facebook.Unity;
using GameAnalyticsSDK;

public class PluginsController : MonoBehaviour
{
	private static PluginsController _instance;
	public static PluginsController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<PluginsController>();
			}
			return _instance;
		}
	}

	public CartType CartType;

	// https://developers.google.com/games/services/common/concepts/leaderboardIDs

	public string lapRecordsLeadID = "LEADERBOARD_ID_LAP_RECORDS";
	public string totalRPLeadID = "LEADERBOARD_ID_TOTAL_RP";
	public string totalMoneyLeadID = "LEADERBOARD_ID_TOTAL_MONEY";

	public string acheivOneTimeID = "ACHIEVEMENT_ID_ONE_TIME";
	public string acheiv10KTimesID = "ACHIEVEMENT_ID_10K_TIMES";
	public string acheiv100KTimesID = "ACHIEVEMENT_ID_100K_TIMES";
	public string acheivMillionID = "ACHIEVEMENT_ID_MILLION";
	public string acheivBillionID = "ACHIEVEMENT_ID_BILLION";
	public string acheivTillionID = "ACHIEVEMENT_ID_TRILLION";
	public string acheivRichieID = "ACHIEVEMENT_ID_RICHIE";
	public string acheivRichestID = "ACHIEVEMENT_ID_RICHEST";

	/// <summary>
	/// If the SDK is not yet initialized, it is initialized first and ActivateApp runs in
	/// InitCallback. Otherwise ActivateApp is called at once.
	/// </summary>
	private void Awake()
	{
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(InitCallback, OnHideUnity);
		}
		else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}

	private void InitCallback()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
		}
		else
		{
			Debug.Log("Failed to Initialize Facebook SDK");
		}
	}

	/// <summary>
	/// A time scale of 0 freezes everything driven by scaled time while the SDK covers the game,
	/// and 1 resumes it.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Casts the raw int to the enum with no range check, so callers must pass a defined value.
	/// </summary>
	public void SetCartType(int no)
	{
		CartType = (CartType) no;
	}

	/// <summary>
	/// GameAnalytics takes float values, so doubles above float.MaxValue are clamped. For example,
	/// 1e40 is sent as float.MaxValue instead of overflowing to infinity.
	/// </summary>
	public void RegisterRPValue(bool start, double rpValue, double moneyValue)
	{
		float rp = rpValue > float.MaxValue ? float.MaxValue : (float)rpValue;
		float money = moneyValue > float.MaxValue ? float.MaxValue : (float)moneyValue;
		GameAnalytics.NewDesignEvent(start ? "Start RP Value" : "End RP Value", rp);
		GameAnalytics.NewDesignEvent(start ? "Start Money Value" : "End Money Value", money);
	}

	public void RegisterCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType flowType, string currency, float amount, string type, string id)
	{
		GameAnalytics.NewResourceEvent(flowType, currency, amount, type, id);
	}

	public void RegisterBuy(string currency, int cost, string type, string id, string receipt = null, string signature = "")
	{
		GameAnalytics.NewBusinessEventGooglePlay(currency, cost, type, id, CartType.ToString(), receipt, signature);
	}

	/// <summary>
	/// The event name carries the reset count. The value is timeSpentInGame divided by 3600, for
	/// example 7200 becomes 2.
	/// </summary>
	public void RegisterReset()
	{
		GameAnalytics.NewDesignEvent("Reset number " + GameController.Instance.noOfResets, StatsController.Instance.Stats.timeSpentInGame / 3600f);
	}

	/// <summary>
	/// Opens the game's store listing through a market URL.
	/// </summary>
	public void RateGame()
	{
		Application.OpenURL("market://details?id=com.zalroto.FormulaClicker");
	}

}
