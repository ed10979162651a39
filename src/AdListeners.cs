/*
 * Static callbacks that run around ads and keep game time, audio and the post-game ad button in
 * step with them. Interstitial open and close only freeze and restore Time.timeScale. A rewarded
 * video goes open, then success, then close: open freezes time, pauses the dedicated audio
 * channels that are playing and disables the button. Success grants the reward and saves. Close
 * shows the reward result only if success ran first, then resumes the paused channels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AdListeners
{
	/// <summary>
	/// Written when a rewarded video opens and read when it closes; if close comes without a prior
	/// open, this list is still null and nothing is resumed.
	/// </summary>
	public static List<int> audioChannelsPaused;
    /// <summary>
    /// Set only by adListenerRewardedSuccess and cleared on every rewarded close, so each reward
    /// result is shown at most once.
    /// </summary>
    public static bool isRewardedSuccess = false;

    public static void adListenerInterstitialOpen()
    {
        Time.timeScale = 0;
    }

    public static void adListenerInterstitialClose()
    {
        Time.timeScale = 1;
    }

    public static void adListenerRewardedOpen()
    {
        Time.timeScale = 0;
        MojoHelper.Log("Incentivized video open.");
        // Each open starts a new list, replacing channels recorded by an earlier open that never
        // got a close.
        audioChannelsPaused = new List<int>();
        if(AudioManager.Instance.isDedicatedClipPlaying(1))
        {
			audioChannelsPaused.Add(1);
            AudioManager.Instance.pauseDedicatedClip(1);
			
        }
        if(AudioManager.Instance.isDedicatedClipPlaying(0))
        {
		    audioChannelsPaused.Add(0);
			AudioManager.Instance.pauseDedicatedClip(0);
			
		}
		if(AudioManager.Instance.isDedicatedClipPlaying(2))
        {
		    audioChannelsPaused.Add(2);
            AudioManager.Instance.pauseDedicatedClip(2);
		}
		if (AudioManager.Instance.isDedicatedClipPlaying(11))
        {
			audioChannelsPaused.Add(11);
			AudioManager.Instance.pauseDedicatedClip(11);
		}
        // The button is re-enabled on close only after a successful view; a closed video without a
        // reward leaves it disabled.
        ButtonPostGameViewAd.Instance.disableButton(true);
    }

    public static void adListenerRewardedClose()
    {
        Time.timeScale = 1;

        if(isRewardedSuccess)
        {
            ButtonPostGameViewAd.Instance.disableButton(false);
            ButtonPostGameViewAd.Instance.showRewardResult();
        }
        isRewardedSuccess = false;

        // Channels resume in the order they were recorded at open: 1, 0, 2, then 11.
        if(audioChannelsPaused != null)
        for(int i=0;i<audioChannelsPaused.Count;i++)
        {
            AudioManager.Instance.playDedicatedClip(audioChannelsPaused[i]);
        }
        
        MojoHelper.Log("Incentivized video close.");
    }

    public static void adListenerRewardedSuccess()
    {
        Time.timeScale = 1;
        isRewardedSuccess = true;

        var pm = PlayerDataManager.Instance;
        // Stored as UTC ticks, so a later comparison with this value must also use UTC.
        pm.playerData.adFreeInitiateTime = DateTime.UtcNow.Ticks;
        pm.playerData.rewardedChestSkipped = 0;
        pm.playerData.trackerLifetimeVidAds += 1;
        pm.securePlayerData.coins += 10;
        Analytics.CustomEvent("View Rewarded Ad Completed",
            new Dictionary<string, object> { { "lifetimeViews", pm.playerData.trackerLifetimeVidAds } });

        ButtonPostGameViewAd.Instance.logOpenedChest();

        // Saved after every reward field is updated, so all the changes above persist together.
        pm.savePlayerData();
        MojoHelper.Log("Incentivized video succeeded.");
    }
}
