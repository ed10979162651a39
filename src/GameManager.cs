/*
 * Runs one round of play as a scene singleton. newGame resets the score, stats, player and stages,
 * startGame unpauses and marks the round Playing, and other code reports stage clears, combos and
 * deaths back here. The shared GameStats object holds the round state (Idle, Playing, Ended),
 * which stops onStageClear and onGameOver from acting twice and gates the delayed stage advance.
 * DOTween sequences time each visual step. The game-over sequence runs its animation, then the
 * post-game ad, then the results menu, after highscore, counters and analytics are written to
 * PlayerDataManager and saved.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

using UnityEngine.UI;

using DG.Tweening;

using UnityEngine.Analytics;


using DrariVo;

public class GameManager : MonoBehaviour {
	public TextMeshPro scoreLabel;
	public TextMeshProUGUI comboLabel;
	public CoinWalletPanel coinWalletPanel;
	public TextMeshProUGUI enemyCounterLabel;
	public TextMeshPro stageLabel;
	public CanvasGroup revivePanel;
	public PlayerObject playerObject;
	public Transform gameStageTransform;
	public PopupPanel optionsPanel;
	public CanvasGroup comboPanel;
	/// <summary>
	/// Kept so that a new combo or a hide can kill the tween still running before it starts its
	/// own.
	/// </summary>
	private Sequence comboPanelSequence;
	public SpriteRenderer errorLine;
	public CanvasGroup nextStageNotificationPanel;
	public Text nextStageHeader;
	/// <summary>
	/// Kept so the pause popup can pause or resume it and a later stage clear can kill it; its
	/// completion is what advances the stage.
	/// </summary>
	private Sequence nextStageNotificationSequence;
	public CanvasGroup mainUiCanvas;
	public Transform cameraTransform;
	
	
	
	/// <summary>
	/// True from the start of the game-over sequence until its final callback, roughly 3 seconds
	/// later.
	/// </summary>
	public bool isGameOverAnimationPlaying
    {
		get;
		private set;
	}
	/// <summary>
	/// Set true by newGame and cleared only by startGame, so a fresh round waits until startGame is
	/// called.
	/// </summary>
	public bool isGamePaused {
		get;
		private set;
	}
	public bool isGameOver {
		get;
		private set;
	}
	public bool isTutorialGame
    {
		get;
		set;
	}

	private PlayerDataManager pdm;
	public AudioManager audioManager;
	public AudioBank audioBank;
	public GameStats gameStats;
	public ErrorHighlighter[] errorHighlighter;

	private StageManager stageManager;

	// Singleton
	public static GameManager Instance {
		get {
			return instance;
		}
	}

	private static GameManager instance = null;

	void Awake()
	{
		// Assigned in Awake so other components can reach the instance from their own Start.
		instance = this;
	}
	// Use this for initialization
	void Start () {
		// These lookups happen in Start, after every Awake in the scene has run, so the other
		// singletons already exist.
		pdm = PlayerDataManager.Instance;
		audioManager = AudioManager.Instance;
		audioBank = audioManager.getAudioBank();
		stageManager = StageManager.Instance;
    }

	void OnDestroy()
	{
		instance = null;
	}
    #region GAMESTART

    // Used when a new game (first time start or restart) is triggered
    // Initialise game based on previous saved settings
    // Ready player object
    public void newGame(bool _isTutorialGame = false)
    {
        isTutorialGame = _isTutorialGame;

		scoreLabel.text = "0";
		stageLabel.text = "Stage 1";

		// Both labels fade to half alpha over one second, undoing the fade to zero alpha that
		// gameOverAnimation applies.
		DOTween.To(() => scoreLabel.color, c => scoreLabel.color = c, new Color (1f,1f,1f,0.5f), 1f);
		DOTween.To(() => stageLabel.color, c => stageLabel.color = c, new Color (1f,1f,1f,0.5f), 1f);

        // A new GameStats object replaces the last one. Callbacks that read gameStats later see
        // this new object, not the old round's.
        gameStats = new GameStats();

        playerObject.init();

        isGameOver = false;
        isGamePaused = true;

		StageManager.Instance.init(true);

		if (isTutorialGame)
        {
			createTutorialManager("TutorialFlowBasic");
		}
	}

	public void createTutorialManager(string flowPrefabName)
    {
        // The manager is parented under the main UI canvas, and the flow prefab is parented under
        // the manager. TutorialManager.Instance is then initialised with the TutorialFlow found on
        // the flow's children.
        GameObject tutorialManagerObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Tutorial/TutorialManager", mainUiCanvas.gameObject.transform);
        tutorialManagerObj.transform.localPosition = Vector3.zero;

        GameObject tutorialFlowObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Tutorial/" + flowPrefabName, tutorialManagerObj.gameObject.transform);
        tutorialFlowObj.transform.localPosition = Vector3.zero;
        TutorialFlow tutorialFlow = tutorialFlowObj.GetComponentInChildren<TutorialFlow>();


        TutorialManager.Instance.init(tutorialFlow);
	}

	public void startGame()
    {
		isGamePaused = false;
		gameStats.gameState = GameState.Playing;

		Analytics.CustomEvent("Game Start");
	}
	
	#endregion

	public void onPauseGameFromPausePopup(bool isPause)
    {
		if (isPause)
        {
			// Only the next-stage banner sequence is paused, and its OnComplete advances the
			// stage. Pausing it therefore also holds the stage change until the popup resumes
			// play.
			if (nextStageNotificationSequence != null) nextStageNotificationSequence.Pause();
		}
		else
        {
            if (nextStageNotificationSequence != null) nextStageNotificationSequence.Play();
        }
	}

	#region IN GAME FLOW
	// Triggered when stage has been cleared
	// Queues the nexr stage to be spawn
	public void onStageClear()
    {
        // Idle means a clear is already queued and Ended means game over, so repeat calls are
        // ignored until the queued advance sets Playing again.
        if (gameStats.gameState == GameState.Idle || gameStats.gameState == GameState.Ended) return;

		gameStats.gameState = GameState.Idle;

        if (nextStageNotificationSequence != null) nextStageNotificationSequence.Kill();

        // The header names the stage after the current one: with stageId 0 it reads "Stage 2",
        // while analytics records the same round as Stage_1.
        nextStageHeader.text = "Stage " + (stageManager.stageId + 2);
		nextStageNotificationPanel.alpha = 0f;
		nextStageNotificationPanel.gameObject.transform.localScale = Vector3.one;
        nextStageNotificationPanel.gameObject.SetActive(true);

        nextStageNotificationSequence = DOTween.Sequence();

        nextStageNotificationSequence.InsertCallback(0, delegate () {
			audioManager.playDedicatedClip(11, 1f, audioBank.sfxNextStage, 1f);
		});

		// Timeline: the banner fades in over 0.05 s and grows to 1.1 scale over 1.1 s. At 2 s it
		// grows to 1.5 and fades out over 0.2 s, so OnComplete fires at about 2.2 s.
		nextStageNotificationSequence.Insert(0, nextStageNotificationPanel.DOFade(1f, 0.05f));
		nextStageNotificationSequence.Insert(0, nextStageNotificationPanel.gameObject.transform.DOScale(1.1f, 1.1f).SetEase(Ease.OutExpo));
		nextStageNotificationSequence.Insert(2, nextStageNotificationPanel.gameObject.transform.DOScale(1.5f, 0.2f).SetEase(Ease.OutExpo));
		nextStageNotificationSequence.Insert(2, nextStageNotificationPanel.DOFade(0f, 0.2f));
		nextStageNotificationSequence.OnComplete(delegate () {
			// A round that ended or restarted meanwhile keeps its stage.
			if (gameStats.gameState != GameState.Idle) return;
			// Power skill state is reset before the next stage spawns. The state then goes back to
			// Playing, which lets onStageClear accept the next clear.
			PowerSkill.Instance.reset();
			StageManager.Instance.nextStage();
			gameStats.gameState = GameState.Playing;
		});
		nextStageNotificationSequence.Play();
	}

    // Shows revive label on screen
    public void showReviveLabel()
    {
		revivePanel.gameObject.SetActive(true);
		revivePanel.alpha = 1f;
		// Fades out over 3 seconds. The panel stays active at zero alpha afterwards, and the next
		// call sets alpha back to 1 first.
		revivePanel.DOFade(0, 3f);
    }
	
	// SHows Combo on screen
	public void showComboLabel(int comboCount)
    {
		// No combo banner appears in tutorial games, and no combo sound plays.
		if (isTutorialGame) return;

        if (comboPanelSequence != null)
        {
            comboPanelSequence.Kill();
        }

        comboLabel.text = "COMBO " + comboCount;
		RectTransform comboRect = (RectTransform)comboPanel.gameObject.transform;

		comboPanelSequence = DOTween.Sequence();
		comboPanelSequence.SetAutoKill();

		// The first show slides in to x 0, kicks out to 30 and returns, taking 0.45 s. A combo
		// that arrives while the panel is shown only plays the shorter 0.25 s bounce.
		if (!isComboLabelAnimating)
		{
			isComboLabelAnimating = true;

			comboPanelSequence.Insert(0f, comboRect.DOAnchorPosX(0,0.15f).SetEase(Ease.Linear));
			comboPanelSequence.Insert(0.15f, comboRect.DOAnchorPosX(30, 0.15f).SetEase(Ease.OutExpo));
			comboPanelSequence.Insert(0.3f, comboRect.DOAnchorPosX(0, 0.15f).SetEase(Ease.Linear));
		}
		else
		{
			isComboLabelAnimating = true;
            
			comboPanelSequence.Insert(0, comboRect.DOAnchorPosX(30, 0.1f).SetEase(Ease.OutBack));
			comboPanelSequence.Insert(0.1f, comboRect.DOAnchorPosX(0, 0.15f).SetEase(Ease.Linear));
		}

		comboPanelSequence.Play();

		AudioManager.playOneShot(audioBank.sfxCombo);
	}

	/// <summary>
	/// Cleared only when hideComboLabel's slide-out completes. A DOTween Kill does not run
	/// OnComplete, so a combo that interrupts the hide leaves this true and takes the bounce
	/// branch.
	/// </summary>
	private bool isComboLabelAnimating = false;

	public void hideComboLabel() {

        if (comboPanelSequence != null)
        {
            comboPanelSequence.Kill();
        }
        
		RectTransform comboRect = (RectTransform)comboPanel.gameObject.transform;
		comboPanelSequence = DOTween.Sequence();
        comboPanelSequence.SetAutoKill();

		// Slides the panel off to x -468 over 0.35 s. When this finishes, the next combo plays the
		// full slide-in again.
		comboPanelSequence.Insert(0, comboRect.DOAnchorPosX(-468, 0.35f).SetEase(Ease.InSine));
		comboPanelSequence.OnComplete(delegate () {
			isComboLabelAnimating = false;
		});

        comboPanelSequence.Play();
    }

	// Set enemy counter label to correct value starting the stage
	public void setEnemyCounterLabel(int currKillCount)
    {
		// Shows progress as "kills / max". For example, 3 kills with 20 max enemies reads "3 /
		// 20".
		enemyCounterLabel.text = currKillCount + " / " + stageManager.getMaxEnemies();
	}
    #endregion

    #region CURRENCY MANAGEMENT
	public void creditCoins(int amt)
    {
		SecurePlayerData pdata = pdm.securePlayerData;
		// The added coins are not saved here; the wallet label is refreshed with the new total.
		pdata.coins += amt;

		coinWalletPanel.updateLabel(true);
	}
	/// <summary>
	/// Buckets a value into a ten-wide range label. For example, 37 gives interval 3 and calc 30,
	/// so the result is "30-40"; 0 to 9 gives "0-10".
	/// </summary>
	private string getAnalyticsStringPrefix(int value)
    {
		int interval = value / 10;	// integer division
		int calc = (interval * 10);
		int nextCalc = calc + 10;
		string prefix = calc +"-" + nextCalc;

		return prefix;
	}
	#endregion

	#region GAME OVER
	// Triggered on Game Over
	// Does the following:
	// # Update Highscore
	// # Update game metrics (game style)
	// # Save player data
	// # Play post game animation
	// # Show results menu
	public void onGameOver()
    {
        // Guards against repeat game-over calls, because the counters, save and analytics below
        // must run once per round.
        if (gameStats.gameState == GameState.Ended) return;

        gameStats.gameState = GameState.Ended;

		// Minimise distraction (we want the last thing Bu & Ma did to be ignored really)
		StageManager.Instance.enemyTimeScale = 0f;

        if (gameStats.score > pdm.securePlayerData.highscore)
        {
			pdm.securePlayerData.highscore = gameStats.score;
		}

        #region Achievement Unlocks
        // Each threshold is checked on its own, so a score of 12000 reports all three
        // achievements.
        if (gameStats.score >= 10000)
        {
			string achievementId = "YOUR_ACHIEVEMENT_10000_ID";
			Social.ReportProgress(achievementId, 100.0d, delegate (bool isSuccess) {
				string successMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
				MojoHelper.Log(successMsg);
			});
		}
		
		if (gameStats.score >= 5000)
        {
			string achievementId = "YOUR_ACHIEVEMENT_5000_ID";
			Social.ReportProgress(achievementId, 100.0d, delegate (bool isSuccess) {
				string successMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
				MojoHelper.Log(successMsg);
			});
		}
		
		if (gameStats.score >= 1000)
        {
			string achievementId = "YOUR_ACHIEVEMENT_1000_ID";
			Social.ReportProgress(achievementId, 100.0d, delegate (bool isSuccess) {
				string successMsg = isSuccess ? "Achievement Success!" : "Achievement Failed.";
				MojoHelper.Log(successMsg);
			});
		}
		#endregion

		// Social score sub
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.Android)
        {
			string leaderboardId = "YOUR_LEADERBOARD_HIGHSCORES_ID";
			Social.ReportScore(gameStats.score, leaderboardId, delegate (bool success) {
				if (success)
                {
					MojoHelper.Log("Score submit success!");
				}
                else
                {
					MojoHelper.Log("Score submit failed.");
				}
			});
		}

        // The counters are incremented before the save, so the saved data already includes this
        // round.
        pdm.tempSessionGameRounds++;
        pdm.securePlayerData.roundsPlayed += 1;
        pdm.playerData.rewardedChestSkipped++;

        // Force early save just to store useful GameData
        pdm.savePlayerData();

        #region Analytics
        Dictionary<string, object> analSegment = new Dictionary<string, object>();

        analSegment.Add("Stage", "Stage_" + (stageManager.stageId + 1));
        analSegment.Add("Score", "Score_" + getAnalyticsStringPrefix(gameStats.score));
        analSegment.Add("ChestlingSlained", "Chestling_" + getAnalyticsStringPrefix(gameStats.chestlingSlained));
        analSegment.Add("BombEnemySlained", "Bomb_" + getAnalyticsStringPrefix(gameStats.bombEnemySlained));
        analSegment.Add("WhiteEnemySlained", "White_" + getAnalyticsStringPrefix(gameStats.whiteEnemySlained));
        analSegment.Add("HighestCombo", "CombCount_" + getAnalyticsStringPrefix(gameStats.highestCombo));

        Analytics.CustomEvent("GameOverV2", analSegment);
        
        // Checked after the increment above, so it fires on the first finished round.
        if (pdm.securePlayerData.roundsPlayed == 1)
        {
			Analytics.CustomEvent("First Game Complete");
        }
        #endregion

        audioManager.stopDedicatedClip(0);
		this.isGameOverAnimationPlaying = true;

		// The round's stats are handed to PlayerDataManager for the results menu shown at the end
		// of this sequence.
		pdm.tempGameStats = gameStats;
		Sequence sequence = DOTween.Sequence();
		// Order: start the animation, wait 3 s for it to finish (it ends near 1.65 s), try the
		// post-game ad, wait 0.01 s, check the secret unlock, then switch to the results menu.
		sequence.AppendCallback(delegate ()
		{
			this.gameOverAnimation();
		});
		sequence.AppendInterval(3f);
        sequence.AppendCallback(() => showPostGameAd());
        sequence.AppendInterval(0.01f);
		sequence.AppendCallback(delegate ()
		{
			// Character 25 unlocks once, only when the red, green and blue slots hold those exact
			// character uids at game over.
			if (!pdm.isCharacterUnlocked(25)
				&& playerObject.characterRed.characterData.uid == 9
				&& playerObject.characterGreen.characterData.uid == 7
				&& playerObject.characterBlue.characterData.uid == 17)
			{
				pdm.unlockCharacter(25, GameElement.GREEN, false);
				DialogManager.Instance.showMessage(string.Empty, LocalizationManager.Instance.getText("DiagSecretCharUnlocked"));
			}

			this.isGameOverAnimationPlaying = false;

			MenuStateManager.Instance.changeState(MenuScene.MAIN);
			MenuStateMainMenu.Instance.showState(MenuStateMainMenu.MainMenuSubState.MenuResults);
		});
		sequence.Play();
	}

	private void gameOverAnimation()
    {
		Sequence sequence = DOTween.Sequence();
		// The stage drops over 0.75 s while enemies strike their victory pose. At 1.25 s it shoots
		// up, the score and stage labels fade out, and the enemies are pushed back.
		sequence.Insert(0, gameStageTransform.DOLocalMoveY(-0.9f, 0.75f).SetEase(Ease.OutQuart));
		sequence.InsertCallback(0, delegate ()
		{
			StageManager.Instance.doEnemyVictoryPose();
		});
		sequence.Insert(1.25f, gameStageTransform.DOLocalMoveY(2.4f, 0.35f).SetEase(Ease.OutBack));
		sequence.Insert(1.25f, DOTween.To(() => scoreLabel.color, c => scoreLabel.color = c, new Color(1f, 1f, 1f, 0f), 0.4f));
		sequence.Insert(1.25f, DOTween.To(() => stageLabel.color, c => stageLabel.color = c, new Color(1f, 1f, 1f, 0f), 0.4f));
        sequence.InsertCallback(1.25f, delegate () {
            StageManager.Instance.pushBackEnemies();
            playerObject.setCharactersColor(Color.white, 1.25f);
            playerObject.playParticleEffectPlayerFaint(false);
        });
	}

    /// <summary>
    /// The checks run in order, and the first that applies decides: a golden pass owner sees
    /// nothing, a due rewarded chest shows nothing, and otherwise only a due non-rewarded ad goes
    /// ahead.
    /// </summary>
    private void showPostGameAd()
    {
        // Conditions where player does not see the ad
        if (pdm.isGameShopItemOwned("dobu.goldenpass"))
        {
            return;
        }

        // Don't play it when rewarded chest is due
        if (pdm.isRewardedChestDue())
        {
            return;
        }

        // Show ad (if not watching ads for rewarded)
        if (pdm.isNonRewardedAdsDue())
        {
            // Check if power ad is enabled and ready, and run that instead
            if (Palantir.Instance.isEligibleToShowInterstitial() && Palantir.Instance.isAdReady())
            {
                Palantir.Instance.showInterstitial();
            }
            else
            {
                // PLay video ad first
                if (AdManager.Instance.IsVideoInterstitialLoaded())
                {
                    MojoHelper.Log("-> [Show Ad] Video can be shown. Showing Video.");
                    // Pause the game
                    Time.timeScale = 0f;

                    AdManager.Instance.ShowVideoInterstitial();
                }
                else if (AdManager.Instance.IsStaticInterstitialLoaded())
                {
                    MojoHelper.Log("-> [Show Ad] Entering static slot. (Video load status: " + AdManager.Instance.IsVideoInterstitialLoaded() + ")");

                    // Pause the game
                    Time.timeScale = 0f;

                    AdManager.Instance.ShowStaticInterstitial();
                }
                else
                {
                    // If neither ad type is loaded, none is shown this round. Both types are
                    // fetched again so the next game over can use them.
                    MojoHelper.Log("-> [Show Ad] No static or vids yet. (Video load status: " + AdManager.Instance.IsVideoInterstitialLoaded() + ")(Static Load status: " + AdManager.Instance.IsStaticInterstitialLoaded() + ")");

                    // Load the post game add up again
                    AdManager.Instance.FetchStaticInterstitial();

                    if (!AdManager.Instance.IsVideoInterstitialLoaded())
                    {
                        AdManager.Instance.FetchVideoInterstitial();
                    }
                }
            }
        }
    }
	#endregion 
}
