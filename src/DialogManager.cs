using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows message dialogs from their prefabs under this object, and keeps the open secondary
/// panels so the Android back key closes the newest one.
/// </summary>
public class DialogManager : MonoBehaviour {

	private static DialogManager instance = null;

	public static DialogManager Instance {
		get {
			return instance;
		}
	}

	// Newest last.
	private static List<SecondaryDialog> secondaryDialogs = new List<SecondaryDialog>();

	void Awake() {
		instance = this;
		secondaryDialogs.Clear();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) && secondaryDialogs.Count > 0) {
			SecondaryDialog dialog = secondaryDialogs[secondaryDialogs.Count - 1];
			secondaryDialogs.RemoveAt(secondaryDialogs.Count - 1);
			dialog.closeDialog();
		}
	}

	public static void registerSecondaryDialog(SecondaryDialog dialog) {
		// A panel shown again moves to the top instead of being listed twice.
		secondaryDialogs.Remove(dialog);
		secondaryDialogs.Add(dialog);
	}

	public static void unregisterSecondaryDialog(SecondaryDialog dialog) {
		secondaryDialogs.Remove(dialog);
	}

	public void showMessage(string title, string body) {
		showDialog("Prefabs/UI/DialogSingle", title, body, null, "OK");
	}

	public void showMessageDualButtons(string title, string body, string button0Text, string button1Text, onDialogButtonClick callback) {
		showDialog("Prefabs/UI/DialogDual", title, body, callback, button0Text, button1Text);
	}

	// Button 1 accepts watching the video, button 0 declines.
	public void showMessageViewAd(string title, string body, onDialogButtonClick callback) {
		showDialog("Prefabs/UI/DialogViewAd", title, body, callback, "NO", "YES");
	}

	private void showDialog(string prefabPath, string title, string body, onDialogButtonClick callback, params string[] buttonTexts) {
		GameObject dialogObj = MojoHelper.Instance.createGameObjectPrefab(prefabPath, transform);
		DialogBox dialogBox = dialogObj.GetComponent<DialogBox>();
		dialogBox.updateInfo(title, body);

		for (int i = 0; i < dialogBox.button.Length && i < buttonTexts.Length; i++) {
			DialogButton button = dialogBox.button[i];
			button.buttonIndex = i;
			button.buttonText = buttonTexts[i];
			button.buttonLabel.text = buttonTexts[i];
			// Any button closes the dialog, then the caller hears which one it was.
			button.callback = delegate (int buttonIdx, string buttonText) {
				Destroy(dialogObj);
				if (callback != null) {
					callback(buttonIdx, buttonText);
				}
			};
		}
	}
}
