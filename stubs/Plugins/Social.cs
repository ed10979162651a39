// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) backed by the sign-in and achievements
// service: a local user who signs in; reported achievements and scores are kept and printed by the overlay calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool, string> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get { return authenticated ? "Player" : ""; } }
			public void Authenticate(Action<bool, string> callback)
			{
				authenticated = true;
				Debug.Log("social: signed in as " + userName);
				callback?.Invoke(true, "");
			}
		}

		static LocalUser user = new LocalUser();
		static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		static readonly Dictionary<string, int> steps = new Dictionary<string, int>();
		static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

		static Social()
		{
			Host.Resetting += () => { user = new LocalUser(); progress.Clear(); steps.Clear(); scores.Clear(); };
		}

		public static ILocalUser localUser { get { return user; } }

		// Progress never goes down, as on the service.
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Social.progress.TryGetValue(achievementID, out double old);
			Social.progress[achievementID] = Math.Max(old, progress);
			callback?.Invoke(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!scores.TryGetValue(board, out var list)) scores[board] = list = new List<long>();
			list.Add(score);
			callback?.Invoke(true);
		}

		// Incremental achievements reported through Google Play Games (the active social platform on Android).
		internal static int incrementSteps(string achievementID, int count)
		{
			steps.TryGetValue(achievementID, out int old);
			return steps[achievementID] = old + count;
		}

		public static void ShowAchievementsUI()
		{
			var items = progress.Select(p => p.Key + " " + p.Value + "%").Concat(steps.Select(p => p.Key + " " + p.Value + " steps")).ToList();
			Debug.Log("social: achievements: " + (items.Count == 0 ? "none" : string.Join(", ", items)));
		}

		public static void ShowLeaderboardUI()
		{
			var items = scores.Select(p => p.Key + " " + string.Join(" ", p.Value.OrderByDescending(s => s))).ToList();
			Debug.Log("social: leaderboards: " + (items.Count == 0 ? "none" : string.Join(", ", items)));
		}
	}
}
