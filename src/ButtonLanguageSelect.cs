/*
 * One entry in the language popup. It marks itself selected when its languageKey equals the saved
 * language setting. On click it saves that key, switches localization and the DrariVo.Palantir
 * language, tells every content root to reload its text, and closes the enclosing popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;


public class ButtonLanguageSelect : MonoBehaviour {
	public string languageKey;
	public Image buttonImage;
	public Sprite buttonDefault;
	public Sprite buttonSelected;

	private Text label;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
		updateState();
	}

	/// <summary>
	/// Finds the child Text once and caches it; the selected entry gets the selected sprite and
	/// opaque white text, others the default sprite and half-transparent white text.
	/// </summary>
	private void updateState() {
		if (label == null) {
			label = gameObject.GetComponentInChildren<Text>();
		}

		if (PlayerDataManager.Instance.playerData.settingLanguage == languageKey) {
			buttonImage.sprite = buttonSelected;
			label.color = Color.white;
		} else {
			buttonImage.sprite = buttonDefault;
			label.color = new Color(1f, 1f, 1f, 0.5f);
		}
	}

	public void OnClick() {
		updateState();
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);

		// Set Language
		PlayerDataManager.Instance.playerData.settingLanguage = languageKey;
		// Saving right after writing the setting persists the choice; updateState on each entry
		// reads this same setting the next time it is enabled.
		PlayerDataManager.Instance.savePlayerData();
		LocalizationManager.Instance.setLanguage(languageKey);
		setMojoXLanguage(languageKey);

		// Call load text in all scripts
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Content Root");
		for (int i=0; i<objs.Length; i++) {
			// Broadcast reaches each tagged root and its children, so every component with a
			// LoadText method under it refreshes against the new language; DontRequireReceiver
			// keeps objects without LoadText from raising errors.
			objs[i].BroadcastMessage("LoadText", SendMessageOptions.DontRequireReceiver);
		}

		// Close Panel
		PopupPanel popup = gameObject.GetComponentInParent<PopupPanel>();
		if (popup != null) {
			popup.hidePanel();
		}

		#region Analytics
		Analytics.CustomEvent("Language Select", new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "Language", languageKey }
		});
		#endregion

	}

	/// <summary>
	/// Maps the key's position in AppLanguages to a short language code for DrariVo.Palantir; a key
	/// outside the first nine sends nothing.
	/// </summary>
	private void setMojoXLanguage(string langKey) {
		if (langKey == LocalizationManager.Instance.AppLanguages[0]) {
			DrariVo.Palantir.Instance.setLanguage("en");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[1]) {
			DrariVo.Palantir.Instance.setLanguage("zh-cn");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[2]) {
			DrariVo.Palantir.Instance.setLanguage("zh-tw");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[3]) {
			DrariVo.Palantir.Instance.setLanguage("ko");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[4]) {
			DrariVo.Palantir.Instance.setLanguage("ja");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[5]) {
			DrariVo.Palantir.Instance.setLanguage("de");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[6]) {
			DrariVo.Palantir.Instance.setLanguage("es");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[7]) {
			DrariVo.Palantir.Instance.setLanguage("ru");
		} else if (langKey == LocalizationManager.Instance.AppLanguages[8]) {
			DrariVo.Palantir.Instance.setLanguage("fr");
		}
	}
}
