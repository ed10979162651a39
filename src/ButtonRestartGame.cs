/*
 * Restarts play from the menu, closing the character panel instead if it is open, and otherwise
 * asking for confirmation unless suppressConfirmationDialog is set.
 */
using UnityEngine;

public class ButtonRestartGame : MonoBehaviour {
	public bool suppressConfirmationDialog = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick() {
		if (CharacterSelectPanel.Instance.isOpened) {
			CharacterSelectPanel.Instance.hidePanel();
			MenuStateMainMenu.Instance.menuButtons.setGroupCanvasAlpha(1f);
		} else if (suppressConfirmationDialog) {
			restartGame();
		} else {
			DialogManager.Instance.showMessageDualButtons("Restart Game?", LocalizationManager.Instance.getText("DiagRestart"), "NO", "YES", onDialogClose);
		}
	}

	private void onDialogClose(int buttonIndex, string buttonStr) {
		if (buttonIndex == 1) {
			restartGame();
		}
	}

	public void restartGame() {
		PlayerDataManager.Instance.tempIsTutorialGamePartOneTriggered = false;

		// Leaving the results screen, a roll between 0 and 100 of 20 or more changes scenery, so
		// about four restarts in five get new scenery.
		if (MenuStateMainMenu.menuState == MenuStateMainMenu.MainMenuSubState.MenuResults && Random.Range(0f, 100f) >= 20f) {
			SceneryManager.Instance.changeScenery();
		}

		MenuStateManager.Instance.changeState(MenuScene.GAME);
	}
}
