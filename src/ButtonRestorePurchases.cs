/*
 * Restores store purchases and then refreshes the character select buttons, whether or not the
 * restore succeeded, before showing a localized success or failure message with no title.
 */
using UnityEngine;

public class ButtonRestorePurchases : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick() {
		CashShopManager.Instance.restorePurchases(onRestoreComplete);
	}

	private void onRestoreComplete(bool isSuccess, string msg) {
		CharacterSelectPanel.Instance.refreshCharacterSelectButtonsInActivePanel();
		if (isSuccess) {
			DialogManager.Instance.showMessage(string.Empty, LocalizationManager.Instance.getText("DiagRestoreSuccess"));
		} else {
			DialogManager.Instance.showMessage(string.Empty, LocalizationManager.Instance.getText("DiagRestoreFail"));
		}
	}
}
