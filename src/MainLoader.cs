using System;
using UnityEngine;

/// <summary>
/// The boot: creates the dedicated audio channels, subscribes the ad listeners to the ad
/// mediation's events and enters the main menu. Later scene swaps go through here.
/// </summary>
public class MainLoader : MonoBehaviour {

	private static MainLoader instance = null;

	public static MainLoader Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;

		AudioManager audioManager = AudioManager.Instance;
		AudioBank audioBank = audioManager.getAudioBank();
		audioManager.setDedicatedClipChannel(0, AudioType.BGM, audioBank.bgm, 1f, true);
		audioManager.setDedicatedClipChannel(1, AudioType.BGM, audioBank.menuBgm, 1f, true);
		audioManager.setDedicatedClipChannel(11, AudioType.SFX, audioBank.sfxNextStage);
		audioManager.setDedicatedClipChannel(101, AudioType.SFX, firstClip(audioBank.heroAttack));
		// The hero voices; the clip is chosen by character on each play.
		audioManager.setDedicatedClipChannel(102, AudioType.SFX);
		audioManager.setDedicatedClipChannel((int)ClipChannel.SFX_BUTTON_02, AudioType.SFX, audioBank.uiGenericButton);

		AdManager adManager = AdManager.Instance;
		adManager.InterstitialOpened += AdListeners.adListenerInterstitialOpen;
		adManager.InterstitialClosed += AdListeners.adListenerInterstitialClose;
		adManager.RewardedVideoOpened += AdListeners.adListenerRewardedOpen;
		adManager.RewardedVideoSucceeded += AdListeners.adListenerRewardedSuccess;
		adManager.RewardedVideoClosed += AdListeners.adListenerRewardedClose;
	}

	void Start() {
		// Entered once every state has run its own Start, since entering the menu puts the game
		// state to sleep.
		Invoke("enterFirstState", 0f);
	}

	private void enterFirstState() {
		MenuStateManager.Instance.changeState(MenuScene.MAIN);
	}

	public void swapSceneWithTransition(MenuScene scene) {
		MenuStateManager.Instance.changeState(scene);
	}

	public void swapSceneWithTransition(string sceneName) {
		MenuScene scene;
		if (Enum.TryParse(sceneName, true, out scene) && Enum.IsDefined(typeof(MenuScene), scene)) {
			swapSceneWithTransition(scene);
		} else {
			MojoHelper.LogError("Unknown scene: " + sceneName);
		}
	}

	private static AudioClip firstClip(AudioClip[] clips) {
		return (clips != null && clips.Length > 0) ? clips[0] : null;
	}
}
