// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): incremental achievements are kept
// (steps summed per id, shown by Social.ShowAchievementsUI) and answered through the callback.
using System;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		static PlayGamesPlatform()
		{
			Host.Resetting += () => instance = null;
		}

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			int total = Social.incrementSteps(achievementID, steps);
			Debug.Log("gpgs: " + achievementID + " +" + steps + " = " + total + " steps");
			callback?.Invoke(true);
		}
	}
}
