/*
 * Runs the rewarded-video cycle and the bottom banner through Heyzap. Start shows the banner
 * unless anything was bought, registers AdResult as the video display listener and starts
 * WaitForAd. WaitForAd waits a random delay, then waits for a quiet game state, and slides in an
 * offer with a freshly rolled reward. ShowVideoAd plays the video, and AdResult pays out on
 * completion and restarts the wait after every outcome it handles. ResetGame stops the coroutines
 * and clears the flags.
 */
using UnityEngine;
using System.Collections;
using Heyzap;

public class AdController : MonoBehaviour {

	#region Singleton

	/// <summary>
	/// Found lazily in the scene on first access; the ! test also treats a destroyed component as
	/// missing, so it is looked up again.
	/// </summary>
	private static AdController _instance;
	public static AdController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<AdController>();
			}
			return _instance;
		}
	}
	#endregion


	/// <summary>
	/// showingAdOffer is true while the offer panel is up; showingAd is true from the moment a
	/// video is shown until 3 seconds after its result.
	/// </summary>
	public bool showingAdOffer;
	public bool showingAd;
    public float minAdWait;
    public float maxAdWait;

	double adReward;
    /// <summary>
    /// Until the first offer appears, every start except the first game start waits only a third as
    /// long before offering.
    /// </summary>
    private bool showedFirstOffer;

	void Awake()
	{
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
	}

	// Use this for initialization
	void Start () 
    {
        if (!IAPController.Instance.BoughtAnything)
        {
            ShowBannerAd();
        }
        WaitForNewAd();

        HZIncentivizedAd.AdDisplayListener listener = AdResult;

        HZIncentivizedAd.SetDisplayListener(listener);
	}

	void GenerateAdReward()
    {
        // Integer Random.Range excludes its upper bound, so the factor is 130–159 and the
        // multiplier is 15–19. Example: rpps 2, rppt 10, factor 150, multiplier 16 gives 300 +
        // 2400 = 2700.
        int rewardFactor = Random.Range(130, 160);
        adReward = MoneyController.Instance.rpps * rewardFactor + MoneyController.Instance.rppt * Random.Range(15, 20) * rewardFactor;     
	}

	public void WaitForNewAd()
	{
		StartCoroutine(WaitForAd());
	}

	IEnumerator WaitForAd()
	{
        if (!HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Fetch();
        }

        // Example: with minAdWait 60 and maxAdWait 120, the early offer comes after 20–40 seconds
        // instead of 60–120.
        if (StatsController.Instance.Stats.noOfGameStarts == 1 || showedFirstOffer){ 
            yield return new WaitForSeconds(Random.Range(minAdWait, maxAdWait));
        } else {
            yield return new WaitForSeconds(Random.Range(minAdWait/3f, maxAdWait/3f));
        }
        

		// Polls every frame, so an offer never appears during the race sequence or while the
		// tutorial blocks ads.
		while (GameController.Instance.gameState == GameState.DriveToRace
            || GameController.Instance.gameState == GameState.CountdownToRace
                || GameController.Instance.gameState == GameState.Race
                    || GameController.Instance.gameState == GameState.DriveFromRace
            || !TutorialController.Instance.canShowAd)
        {
			yield return null;
		}

        showedFirstOffer = true;
        
        GenerateAdReward();
		UIController.Instance.AdRewardText.text = adReward.ToGoodString(true);
		UIController.Instance.SlideAdOffer(true);

		showingAdOffer = true;
	}
    
	public void ShowVideoAd()
	{
		StartCoroutine(ShowVideoAdCoroutine());
		// The offer flag clears at once, while the coroutine keeps polling every frame until a
		// video is available.
		showingAdOffer = false;
	}
	IEnumerator ShowVideoAdCoroutine()
	{

		while (!HZIncentivizedAd.IsAvailable()){
			yield return null;
		}
		showingAd = true;
		HZIncentivizedAd.Show();
	}

	IEnumerator ClearShowingAdAfterDelay()
	{
		yield return new WaitForSeconds(3);
		showingAd = false;
	}

    void AdResult(string adState, string adTag)
    {
        if (adState.Equals("incentivized_result_complete"))
        {
            // The reward is a double, so it is clamped before the cast because the analytics call
            // takes a float.
            PluginsController.Instance.RegisterCurrencyEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "RP", adReward > float.MaxValue ? float.MaxValue : (float)adReward, "adReward", "offeredAd");
            UIController.Instance.ShowEarnedPoints(adReward, 0, true);
            StatsController.Instance.Stats.RPEarnedFromAds += adReward;
            StartCoroutine(ClearShowingAdAfterDelay());
            WaitForNewAd();
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            StartCoroutine(ClearShowingAdAfterDelay());
            WaitForNewAd();
        }
        if (adState.Equals("failed"))
        {
            StartCoroutine(ClearShowingAdAfterDelay());
            WaitForNewAd();
        }
        if (adState.Equals("fetch_failed"))
        {
            // A failed fetch never set showingAd, so only the wait restarts, and that wait fetches
            // again.
            WaitForNewAd();
        }
    }

    void ShowBannerAd()
    {
        HZBannerShowOptions options = new HZBannerShowOptions();
		options.Position = HZBannerShowOptions.POSITION_BOTTOM;
		options.SelectedAdMobSize = HZBannerShowOptions.ADMOB_SIZE_SMART_BANNER;
		options.SelectedFacebookSize = HZBannerShowOptions.FACEBOOK_SIZE_HEIGHT_50_FIT;
		HZBannerAd.ShowWithOptions(options);
    }

    public void HideBannerAd()
    {
        Debug.Log(string.Format("Hide banner, BP: {0}, BD: {1}, BB: {2}, BD: {3}, BM: {4}", IAPController.Instance.BoughtPaint, IAPController.Instance.BoughtDyno, IAPController.Instance.BoughtEarningsBonus, IAPController.Instance.BoughtDriveForFree, IAPController.Instance.BoughtMoneyEver));

        HZBannerAd.Hide();
		HZBannerAd.Destroy();
    }

    public void ResetGame()
    {
        showingAdOffer = false;
        showingAd = false;
        adReward = 0f;
        // Set to true so the next offer after a reset uses the full delay.
        showedFirstOffer = true;

        // Cancels pending waits and shows. A running 3-second clear is cancelled too, but
        // showingAd has already been set false above.
        StopAllCoroutines();
    }
}
