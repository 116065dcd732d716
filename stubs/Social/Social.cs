// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (the sign-in service): the local
// user signs in at once; reported scores and achievement progress are kept in Scores / Progress;
// the Show*UI calls print what is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}

	public class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; private set; } = new SocialPlatforms.Impl.LocalUser();
		// Last score reported to each leaderboard, and highest progress reported for each achievement.
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Scores[board] = score;
			if (callback != null) callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			double old;
			if (!Progress.TryGetValue(achievementID, out old) || progress > old)
				Progress[achievementID] = progress;
			if (callback != null) callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(Progress.Select(p => (IAchievement)new SocialPlatforms.Impl.Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("Achievements: " + string.Join(", ", Progress.Select(p => p.Key + " " + p.Value + "%")));
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards: " + string.Join(", ", Scores.Select(s => s.Key + " " + s.Value)));
		}

		// Signs the user out and forgets every report (a fresh device, for tests).
		public static void Clear()
		{
			localUser = new SocialPlatforms.Impl.LocalUser();
			Scores.Clear();
			Progress.Clear();
		}
	}
}
