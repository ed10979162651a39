/*
 * Shows its configured text and, when clicked, plays the generic UI sound and passes its index and
 * text to the assigned callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogButton : MonoBehaviour {

	public int buttonIndex = 0;
	public DialogBox parent;
	public string buttonText;
	public onDialogButtonClick callback;

	public Text buttonLabel;

	// Use this for initialization
	void Start () {
		buttonLabel.text = buttonText;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick() {
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);

		// With no callback assigned, a click only plays the sound.
		if (callback != null) {
			callback(buttonIndex, buttonText);
		}
	}
}
