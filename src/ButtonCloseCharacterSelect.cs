/*
 * Closes the character select panel and restores the main menu buttons to full opacity.
 */
using UnityEngine;

public class ButtonCloseCharacterSelect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void OnClick() {
		CharacterSelectPanel.Instance.hidePanel();
		MenuStateMainMenu.Instance.menuButtons.setGroupCanvasAlpha(1f);
	}
}
