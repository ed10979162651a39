using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu state: the title, or after a round the results with its score, the best score and
/// the chest button when a chest is due. Menu music plays on dedicated channel 1.
/// </summary>
public class MenuStateMainMenu : IMenuState
{
	public enum MainMenuSubState {
		MenuTitle,
		MenuResults
	}

	private static MenuStateMainMenu instance = null;

	public static MenuStateMainMenu Instance {
		get {
			return instance;
		}
	}

	public static MainMenuSubState menuState;

	public MenuButtons menuButtons;
	public GameObject titleNode;
	public GameObject resultsNode;
	public Text resultsScoreLabel;
	public Text resultsBestLabel;
	public ButtonPostGameViewAd chestButton;
	public ParticleSystem rewardedChestFxLinger;

	void Awake() {
		instance = this;
		menuState = MainMenuSubState.MenuTitle;
	}

	public override void onStateEntered() {
		gameObject.SetActive(true);
		showState(MainMenuSubState.MenuTitle);
		AudioManager.Instance.playDedicatedClip(1);
	}

	public override void onStateExit() {
		AudioManager.Instance.stopDedicatedClip(1);
		gameObject.SetActive(false);
	}

	public void showState(MainMenuSubState state) {
		menuState = state;
		bool isResults = (state == MainMenuSubState.MenuResults);
		titleNode.SetActive(!isResults);
		resultsNode.SetActive(isResults);

		if (!isResults) {
			return;
		}

		PlayerDataManager pdm = PlayerDataManager.Instance;
		resultsScoreLabel.text = GameManager.Instance.gameStats.score.ToString();
		resultsBestLabel.text = pdm.securePlayerData.highscore.ToString();

		if (pdm.isRewardedChestDue()) {
			chestButton.resetState();
			rewardedChestFxLinger.Play();

			// The first chest is free, and a tutorial walks the player to it. It waits for part two,
			// since ending a tutorial marks the next unfinished part done (TutorialManager.endTutorial).
			if (!pdm.securePlayerData.freeChestClaimed && pdm.playerData.isPartTwoTutorialComplete && TutorialManager.Instance == null) {
				GameManager.Instance.createTutorialManager("TutorialFlowPartThree");
			}
		} else {
			chestButton.gameObject.SetActive(false);
			rewardedChestFxLinger.Stop();
		}
	}
}
