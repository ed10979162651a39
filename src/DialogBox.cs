/*
 * Shows a dialog's title, body and buttons, copying the Inspector text or text passed in into its
 * labels. It picks the font for those labels from the current localization language.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button callbacks receive the clicked button's index and its text.
/// </summary>
public delegate void onDialogButtonClick(int buttonIdx, string buttonText);

public class DialogBox : MonoBehaviour {

	[TextArea(1,10)]
	public string title;
	[TextArea(1,10)]
	public string body;

	public Text titleLabel;
	public Text bodyLabel;
	public Image background;

	public DialogButton[] button;

	// Use this for initialization
	void Start () {
		updateInfo(title, body);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected void checkFont() {
		string lang = LocalizationManager.Instance.getLanguage();
		// These four languages use the secondary font on the title, the body and every button
		// label; all other languages use the primary font.
		if (lang == "German" || lang == "Spanish" || lang == "French" || lang == "Russian") {
			titleLabel.font = LocalizationManager.Instance.secondaryFont;
			bodyLabel.font = LocalizationManager.Instance.secondaryFont;

			for (int i = 0; i < button.Length; i++) {
				button[i].buttonLabel.font = LocalizationManager.Instance.secondaryFont;
			}
		} else {
			titleLabel.font = LocalizationManager.Instance.primaryFont;
			bodyLabel.font = LocalizationManager.Instance.primaryFont;
			
			for (int i = 0; i < button.Length; i++) {
				button[i].buttonLabel.font = LocalizationManager.Instance.primaryFont;
			}
		}
	}
	
	public void updateInfo (string titleStr, string bodyStr) 
	{	
		// The font is chosen again on every update, so a language change takes effect the next
		// time the text is set.
		checkFont();

		title = titleStr;
		body = bodyStr;
		titleLabel.text = titleStr;
		bodyLabel.text = bodyStr;
	}
}
