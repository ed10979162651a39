using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the current language, read from Resources/Localization/&lt;language&gt;.txt as
/// key=value lines. The language starts as the saved setting; English when none is known.
/// </summary>
public class LocalizationManager : MonoBehaviour {

	private static LocalizationManager instance = null;

	public static LocalizationManager Instance {
		get {
			return instance;
		}
	}

	// Language keys in the order the language buttons list them; each also names its text file.
	public string[] AppLanguages = { "English", "ChineseSimplified", "ChineseTraditional", "Korean", "Japanese", "German", "Spanish", "Russian", "French" };

	// DialogBox.checkFont gives German, Spanish, French and Russian the secondary font, the others the primary one.
	public Font primaryFont;
	public Font secondaryFont;

	private string language;
	private Dictionary<string, string> texts;

	void Awake() {
		instance = this;
	}

	public string getLanguage() {
		if (language == null) {
			setLanguage(PlayerDataManager.Instance.playerData.settingLanguage);
		}
		return language;
	}

	public void setLanguage(string key) {
		language = System.Array.IndexOf(AppLanguages, key) >= 0 ? key : AppLanguages[0];
		texts = new Dictionary<string, string>();

		TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
		if (asset == null) {
			MojoHelper.LogError("Missing texts for " + language);
			return;
		}
		foreach (string line in asset.text.Split('\n')) {
			int sep = line.IndexOf('=');
			if (sep > 0) {
				texts[line.Substring(0, sep).Trim()] = line.Substring(sep + 1).Trim().Replace("\\n", "\n");
			}
		}
	}

	// An unknown key comes back as itself.
	public string getText(string key) {
		getLanguage();
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
