/*
 * Shows the current language's name on the settings button and opens the language popup when
 * clicked; LoadText runs on Start and again whenever a language selection broadcasts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLanguage : MonoBehaviour, ILocalizable {
	public PopupPanel languagePanel;
	public Text buttonLabel;

	// Use this for initialization
	void Start () {
		LoadText();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick() {
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);
		languagePanel.showPanel();
	}

	/// <summary>
	/// Matches the current language against the first nine AppLanguages entries in order and writes
	/// a fixed native-script name; any other language leaves the label as it was.
	/// </summary>
	public void LoadText() {
		if (buttonLabel != null) {
			LocalizationManager locMgr = LocalizationManager.Instance;
			string currLang = locMgr.getLanguage();

			if (currLang == locMgr.AppLanguages[0]) {
				buttonLabel.text = "English";
			} else if (currLang == locMgr.AppLanguages[1]) {
				buttonLabel.text = "简体中文";
			} else if (currLang == locMgr.AppLanguages[2]) {
				buttonLabel.text = "繁體中文";
			} else if (currLang == locMgr.AppLanguages[3]) {
				buttonLabel.text = "한국어";
			} else if (currLang == locMgr.AppLanguages[4]) {
				buttonLabel.text = "日本語";
			} else if (currLang == locMgr.AppLanguages[5]) {
				buttonLabel.text = "Deutsch";
			} else if (currLang == locMgr.AppLanguages[6]) {
				buttonLabel.text = "Español";
			} else if (currLang == locMgr.AppLanguages[7]) {
				buttonLabel.text = "русский язык";
			} else if (currLang == locMgr.AppLanguages[8]) {
				buttonLabel.text = "français";
			}
		}
	}
}
