/*
 * Connects to Google Play Games through Unity's Social API: it activates the platform, signs in,
 * then every five seconds reports the achievements the stats have reached and every ten seconds
 * posts research-point and money leaderboard scores. The race time leaderboard is posted when
 * GameController calls ReportTimeScore. A cache of completed achievements, refreshed after sign-in
 * and after each score post, keeps finished achievements from being reported again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System.Linq;

public class GameServicesController : MonoBehaviour {

	private static GameServicesController _instance;
	public static GameServicesController Instance {
		get {
			if (!_instance) {
				_instance = FindObjectOfType <GameServicesController> ();
			}
			return _instance;
		}
	}
	bool authenticated {
		get {
			return Social.localUser.authenticated;
		}
	}

	/// <summary>
	/// Completed achievements from the last load; GetAchievementsIds drops these from each report.
	/// </summary>
	List <IAchievement> reportedAchievements = new List <IAchievement> ();

	void Start () {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
		Debug.Log ("GPS Start()");
		Authenticate ();
		StartCoroutine (ReportAchievements ());
		StartCoroutine (ReportScores ());
	}

	IEnumerator ReportAchievements () {
		while (true) {
			yield return new WaitForSeconds (5f);
			ReportAchievement (AchievementType.Score, StatsController.Instance.Stats.totalRPEarned);
			ReportAchievement (AchievementType.Click, StatsController.Instance.Stats.tapsOnCar);
		}
	}

	IEnumerator ReportScores () {
		while (true) {
			yield return new WaitForSeconds(10);
			ReportRPScore();
			ReportMoneyScore();
		}
	}

	void Authenticate () {
		// The achievement cache is loaded after every sign-in attempt; LoadAchievements checks
		// whether sign-in succeeded.
		Social.localUser.Authenticate ((bool success) => {
			LoadAchievements ();
		});
	}

	public void ReportAchievement (AchievementType achievementType, double value = 0) {
		if (authenticated) {
			List <string> achievementsIds = GetAchievementsIds (achievementType, value);
			foreach (string achievementId in achievementsIds) {
				// Every id returned is reported as fully complete, at 100 percent.
				Social.ReportProgress(achievementId, 100.0, (bool success) => {
				});
			}
		}
	}
	/// <summary>
	/// Thresholds are cumulative, so 50,000 taps returns both the first and second tap ids; ids
	/// already in the completed cache are then removed.
	/// </summary>
	List <string> GetAchievementsIds (AchievementType achievementType, double value) {
		List <string> achievementIds = new List <string> ();
		switch (achievementType) {
		case AchievementType.Click:
			if (value >=  1) {
				achievementIds.Add("ACHIEVEMENT_BABY_STEPS_ID");
			}
			if (value >=  10000) {
				achievementIds.Add("ACHIEVEMENT_MONKEY_CLICK_ID");
			}
			if (value >=  100000) {
				achievementIds.Add("ACHIEVEMENT_ATTENTION_DEFICIT_ID");
			}
			break;
		case AchievementType.Score:
			if (value >= 1000000) {
				achievementIds.Add("ACHIEVEMENT_SPROUT_ID");
			}
			if (value >= 1000000000) {
				achievementIds.Add("ACHIEVEMENT_AMBITIOUS_ID");
			}
			if (value >= 1000000000000) {
				achievementIds.Add("ACHIEVEMENT_MILLIONAIRE_ID");
			}
			if (value >= 1000000000000000) {
				achievementIds.Add("ACHIEVEMENT_REALLY_BUSY_ID");
			}
			if (value >= 1E+27) {
				achievementIds.Add("ACHIEVEMENT_SCIENCE_PIRATE_ID");
			}
			break;
		default:
			break;
		}
		if (reportedAchievements != null) {
			foreach (IAchievement achievement in reportedAchievements) {
				if (achievementIds.Contains(achievement.id)) {
					achievementIds.Remove(achievement.id);
				}
			}
		}
		return achievementIds;
	}

	public void ReportRPScore () {
		// Posted as a cube root truncated to a whole number, so 1e9 RP gives a score of about
		// 1000.
		double score = System.Math.Pow(StatsController.Instance.Stats.totalRPEarned , 0.33333334f);
		if (authenticated) {
			Social.ReportScore ((long)score, "LEADERBOARD_RESEARCH_POINTS_ID", (bool success) => {
				LoadAchievements ();
			});
		}
	}

	public void ReportMoneyScore ()
	{
		double score = System.Math.Pow(StatsController.Instance.Stats.totalMoneyEarned , 0.33333334f);
		if (authenticated) {
			Social.ReportScore ((long)score, "LEADERBOARD_MONEY_ID", (bool success) => {
				LoadAchievements ();
			});
		}
	}

	public void ReportTimeScore () {
		// Seconds converted to whole milliseconds, so a record of about 45.7 s posts as about
		// 45700.
		long time = (long)(GameController.Instance.trackRecord * 1000);
		if (authenticated) {
			Social.ReportScore (time, "LEADERBOARD_DRIVE_TIME_ID", (bool success) => {
				LoadAchievements ();
			});
		}
	}

	public void ShowAchievements () {
		// When not signed in, it attempts sign-in instead of opening the screen.
		if(authenticated) {
			Social.ShowAchievementsUI();
		} else {
			Authenticate ();
		}
	}

	public void ShowLeaderboards () {
		if (authenticated) {
			Social.ShowLeaderboardUI ();
		} else {
			Authenticate ();
		}
	}

	void LoadAchievements () {
		Debug.Log (string.Format ("authenticated: {0}", authenticated));
		if (authenticated) {
			Social.LoadAchievements (LoadSuccesfull);
		}
	}

	void LoadSuccesfull (IAchievement[] achievements) {
		// Cleared first so an empty or missing result leaves the cache empty; only completed
		// achievements are kept.
		reportedAchievements.Clear ();
		if (achievements != null && achievements.Length > 0) {
			reportedAchievements = achievements.Where (a => {
				return a.completed;
			}).ToList ();
		}
	}

	void OnApplicationPause (bool pause) {
		if (pause) {

		}
	}
}
