using UnityEngine;

public class ButtonOpenCharacterSelect : MonoBehaviour {

	public GameElement element;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Dims the menu to 0.3 while the panel is open; closing the panel restores it to 1.
	/// </summary>
	public void OnClick() {
		AudioManager.Instance.playButtonSfx();

		CharacterSelectPanel.Instance.showPanel(element);
		// ButtonCloseCharacterSelect and ButtonRestartGame reset this alpha to 1.
		MenuStateMainMenu.Instance.menuButtons.setGroupCanvasAlpha(0.3f);
	}
}
