/*
 * Opens the platform's achievements or leaderboard overlay, chosen by overlay, signing the local
 * user in first when needed.
 */
using UnityEngine;

public class ButtonOSGameOverlay : MonoBehaviour {
	public enum OverlayType {
		ACHIEVEMENTS = 0,
		LEADERBOARDS = 1
	}

	public OverlayType overlay;

	// Use this for initialization
	void Start () {
	
	}
	
	public void OnClick() {
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);

		if (Social.localUser.authenticated) {
			showUiOverlay();
		} else {
			// The overlay opens only after a successful sign-in; the result and message are logged
			// either way.
			Social.localUser.Authenticate((bool isSuccess, string errorMsg) => { 
				if (isSuccess) {
					showUiOverlay();
				}
				Debug.Log(" > Social Login (" + isSuccess + "). Message: " + errorMsg);
			});
		}
	}

	void showUiOverlay() {
		switch (overlay) {
		case OverlayType.ACHIEVEMENTS:
			Social.ShowAchievementsUI();
			break;
		case OverlayType.LEADERBOARDS:
			Social.ShowLeaderboardUI();
			break;
		}
	}
}
