/*
 * Toggles the persisted music and sound-effect settings in PlayerDataManager, following audioType,
 * then updates the button sprite and saves. OnEnable caches the manager and refreshes the sprite,
 * so the cache is set before OnClick runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggleAudio : MonoBehaviour {

	public AudioType audioType;
	public Image buttonImage;
	public Sprite imageOn;
	public Sprite imageOff;

	private PlayerDataManager pdm;

	void OnEnable(){
		pdm = PlayerDataManager.Instance;
		refreshButtonImage ();
	}

	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){

		// The BGM check stands apart from the SFX/ALL chain; ALL flips both settings.
		if (audioType == AudioType.BGM) {
			toggleBGM();
		}

		if (audioType == AudioType.SFX) {
			toggleSFX();
		} else if (audioType == AudioType.ALL){
			toggleBGM();
			toggleSFX();
		}

		refreshButtonImage ();
		pdm.savePlayerData ();
	}

	private void toggleBGM(){
		pdm.playerData.settingBGM = !pdm.playerData.settingBGM;
		if (pdm.playerData.settingBGM) {
			// Dedicated clip 1 starts when music is switched on and stops when it is switched off.
			AudioManager.Instance.playDedicatedClip(1, -1f, null, 1f);
		} else {
			AudioManager.Instance.stopDedicatedClip(1);
		} 
	}

	private void toggleSFX(){
		pdm.playerData.settingSFX = !pdm.playerData.settingSFX;
		// The click sound plays after the flip, whatever the new value is.
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);
	}

	private void refreshButtonImage(){
		if (audioType == AudioType.BGM) {
			if (pdm.playerData.settingBGM) {
				buttonImage.sprite = imageOn;
			} else {
				buttonImage.sprite = imageOff;
			}
		} else if (audioType == AudioType.SFX) {
			if (pdm.playerData.settingSFX) {
				buttonImage.sprite = imageOn;
			} else {
				buttonImage.sprite = imageOff;
			}
		} else if (audioType == AudioType.ALL) {
			// For ALL, the sprite follows only the SFX setting.
			if(pdm.playerData.settingSFX ){
				if(buttonImage != null){
					buttonImage.sprite = imageOn;
				}
			}else{
				if(buttonImage != null){
					buttonImage.sprite = imageOff;
				}
			}
		}
	}
}
