using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A blocking panel with a line of text, shown while the system works (e.g. the share sheet).
/// </summary>
public class SystemModalManager : MonoBehaviour {

	public GameObject modalPanel;
	public Text messageLabel;

	private static SystemModalManager instance = null;

	public static SystemModalManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	public void showMessage(string msg) {
		if(messageLabel != null) messageLabel.text = msg;
		modalPanel.SetActive(true);
	}

	public void deleteMessage() {
		modalPanel.SetActive(false);
	}
}
