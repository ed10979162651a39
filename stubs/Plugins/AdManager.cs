// Stand-in for the ad mediation plugin's AdManager (global namespace, the plugin's PascalCase API): Fetch* loads that kind of
// ad; Show* of a loaded ad prints it, unloads it and raises the plugin's events; an unloaded ad shows nothing.
// Nothing is loaded at start: the game fetches whenever it finds no ad loaded (GameManager.showPostGameAd fetches both
// interstitials, ButtonPostGameViewAd.showRewardedAd fetches a rewarded video after its "Oops" dialog), so a later slot shows one.
using System;
using UnityEngine;

public class AdManager
{
	static AdManager instance;

	static AdManager()
	{
		Host.Resetting += () => instance = null;
	}

	public static AdManager Instance { get { return instance ?? (instance = new AdManager()); } }

	public event Action InterstitialOpened, InterstitialClosed, RewardedVideoOpened, RewardedVideoSucceeded, RewardedVideoClosed;

	bool rewardedLoaded, staticLoaded, videoLoaded;

	public void FetchRewardedVideoAds() { fetch(ref rewardedLoaded, "rewarded video"); }
	public void FetchStaticInterstitial() { fetch(ref staticLoaded, "static interstitial"); }
	public void FetchVideoInterstitial() { fetch(ref videoLoaded, "video interstitial"); }

	public bool IsRewardedVideoLoaded() { return rewardedLoaded; }
	public bool IsStaticInterstitialLoaded() { return staticLoaded; }
	public bool IsVideoInterstitialLoaded() { return videoLoaded; }

	public void ShowRewardedVideo()
	{
		if (show(ref rewardedLoaded, "rewarded video")) {
			RewardedVideoOpened?.Invoke();
			RewardedVideoSucceeded?.Invoke();
			RewardedVideoClosed?.Invoke();
		}
	}

	public void ShowStaticInterstitial() { showInterstitial(ref staticLoaded, "static interstitial"); }
	public void ShowVideoInterstitial() { showInterstitial(ref videoLoaded, "video interstitial"); }

	void showInterstitial(ref bool loaded, string kind)
	{
		if (show(ref loaded, kind)) {
			InterstitialOpened?.Invoke();
			InterstitialClosed?.Invoke();
		}
	}

	static void fetch(ref bool loaded, string kind)
	{
		loaded = true;
		Debug.Log("ads: fetched " + kind);
	}

	static bool show(ref bool loaded, string kind)
	{
		Debug.Log(loaded ? "ads: showing " + kind : "ads: no " + kind + " loaded");
		bool was = loaded;
		loaded = false;
		return was;
	}
}
