/*
 * Asks the player to replay the tutorial; on "YES" (index 1), sets both tutorial trigger flags and
 * moves to the game scene.
 */
using UnityEngine;

public class ButtonTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){
		DialogManager.Instance.showMessageDualButtons("Tutorial", LocalizationManager.Instance.getText("DiagTutGame"), "NO", "YES", onDialogClosed);

	}

	private void onDialogClosed(int buttonIndex, string buttonText){
		if(buttonIndex == 1){
			PlayerDataManager.Instance.tempIsTutorialGamePartOneTriggered = true;
			PlayerDataManager.Instance.tempIsTutorialGamePartTwoTriggered = true;			
			MainLoader.Instance.swapSceneWithTransition(MenuScene.GAME);
		}
	}
}
