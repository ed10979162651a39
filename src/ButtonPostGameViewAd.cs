/*
 * Runs the post-game reward chest button. Golden pass owners, and players who have not yet claimed
 * the free first chest, open it at once for 10 coins, while others are offered a rewarded video ad
 * through a dialog. The static Instance is the most recently awakened copy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using DG.Tweening;

public class ButtonPostGameViewAd : MonoBehaviour {
	private static ButtonPostGameViewAd instance = null;

	public static ButtonPostGameViewAd Instance {
		get {
			return instance;
		}
	}

	public Button button;
	public Image spiral;
	public CanvasGroup rewardResult;
	public RectTransform rewardTextTransform;

	/// <summary>
	/// Set by disableButton and cleared by resetState; while set, OnClick does nothing, which stops
	/// a double tap from opening the chest twice.
	/// </summary>
	private bool isClicked = false;

	public ParticleSystem rewardResultEfx;

	// Use this for initialization
	void Awake() {
		instance = this;
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void resetState() {
		isClicked = false;
		button.interactable = true;
		gameObject.SetActive(true);
		spiral.gameObject.SetActive(true);
	}

	public void OnClick() {
		if (isClicked) {
			return;
		}

		if (PlayerDataManager.Instance.isGameShopItemOwned("dobu.goldenpass") || !PlayerDataManager.Instance.securePlayerData.freeChestClaimed) {
			disableButton();
			openChestWithGoldenPass();

		} else {
			// Call dialog manager to show Video Ad
			string diagTitle = LocalizationManager.Instance.getText("DiagViewVidAd");
			string diagDesc = "[coin] 10";
			DialogManager.Instance.showMessageViewAd(diagTitle, diagDesc, onDialogClose);
		}
	}

	private void onDialogClose(int buttonIndex, string buttonStr) {
		// Only button index 1 leads to the ad; any other index does nothing.
		if (buttonIndex == 1) {
			// Show Rewarded Video Ad
			showRewardedAd();
		}
	}

	private void showRewardedAd() {
		if (AdManager.Instance.IsRewardedVideoLoaded()) {
			Analytics.CustomEvent("View Rewarded Ad Begin");

			AdManager.Instance.ShowRewardedVideo();

		} else {
			// With no ad loaded the player is told so and a new fetch starts, so a later tap may
			// find one ready.
			DialogManager.Instance.showMessage("Oops!", LocalizationManager.Instance.getText("DiagNoAdFill"));
			AdManager.Instance.FetchRewardedVideoAds();
		}
	}

	public void disableButton(bool showButton = false) {
		isClicked = true;

		button.interactable = false;
		gameObject.SetActive(showButton);
		spiral.gameObject.SetActive(false);

		// Destroy glow fx
		MenuStateMainMenu.Instance.rewardedChestFxLinger.Stop();
	}

	public void showRewardResult() {
		rewardResult.alpha = 1f;
		rewardResult.gameObject.SetActive(true);
		rewardTextTransform.localScale = Vector3.zero;

		// Text grows from zero to full size over 0.35 s after a 0.3 s delay, so the particles,
		// wallet label refresh and coin sound land at about 0.65 s.
		rewardTextTransform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBounce).SetDelay(0.3f).OnComplete(() => {
			rewardResultEfx.Stop();
			rewardResultEfx.Play();

			CoinWalletPanel.Instance.updateLabel(true);
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().coinChestOpen);
		});

		// The whole banner fades out over 0.2 s starting at 3.25 s.
		rewardResult.DOFade(0f, 0.2f).SetDelay(3.25f);
	}

	private void openChestWithGoldenPass() {
		// Restores normal time so the scaled-time tweens in showRewardResult advance.
		Time.timeScale = 1;

		PlayerDataManager playerDataMgr = PlayerDataManager.Instance;
		playerDataMgr.playerData.adFreeInitiateTime = System.DateTime.UtcNow.Ticks;
		playerDataMgr.playerData.rewardedChestSkipped = 0;
		playerDataMgr.securePlayerData.coins += 10;

		// The first chest opened while freeChestClaimed is false marks it claimed, so later taps
		// without the golden pass go to the ad dialog.
		if (!playerDataMgr.securePlayerData.freeChestClaimed) {
			playerDataMgr.securePlayerData.freeChestClaimed = true;
			Analytics.CustomEvent("Free Initial Chest Opened");
		} else {
			Analytics.CustomEvent("Royal Pass Chest Opened");
		}
		logOpenedChest();

		playerDataMgr.savePlayerData();
		showRewardResult();
	}

	/// <summary>
	/// Counts the opened chest, then reports 100% progress on the first-chest achievement and, from
	/// the twentieth chest on, the twenty-chest one; results are only logged.
	/// </summary>
	public void logOpenedChest() {
		PlayerDataManager playerDataMgr = PlayerDataManager.Instance;
		playerDataMgr.securePlayerData.chestClaimed++;

		if (playerDataMgr.securePlayerData.chestClaimed >= 1) {
			string achievementId = "ACHIEVEMENT_ID_CHEST_FIRST"; // Chesty 1st Time
			Social.ReportProgress(achievementId, 100, (bool isSuccess) => { 
				string debugStr = (isSuccess) ? "Achievement Success!" : "Achievement Failed.";
				MojoHelper.Log(debugStr);
			});
		}

		if (playerDataMgr.securePlayerData.chestClaimed >= 20) {
			string achievementId = "ACHIEVEMENT_ID_CHEST_20"; // Chesty 20 times
			Social.ReportProgress(achievementId, 100, (bool isSuccess) => { 
				string debugStr = (isSuccess) ? "Achievement Success!" : "Achievement Failed.";
				MojoHelper.Log(debugStr);
			});
		}
	}
}
