/*
 * Shows an XP button with a badge tied to the "progressPanelBadge" misc flag. On enable, the label
 * turns white and the badge is shown when getMiscMetaDataFlag returns false. Opening the panel
 * writes false for the flag and hides the badge, while resetProgressPanelIndicator removes the
 * flag and shows the badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonXpMeter : MonoBehaviour {

	public PopupPanel progressInfoPanel;
	public Image progressPanelBadge;
	public Text doubleIndicatorLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable(){
		if(doubleIndicatorLabel != null){
			doubleIndicatorLabel.color = Color.white;
		}
		// The badge is updated only when a progress panel is assigned.
		if(progressInfoPanel != null){
			if(!PlayerDataManager.Instance.getMiscMetaDataFlag("progressPanelBadge")){
				progressPanelBadge.gameObject.SetActive(true);
			}else{
				progressPanelBadge.gameObject.SetActive(false);
			}
		}
	}

	public void onXpProgressInfoClick(){
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);
		progressInfoPanel.showPanel();
		PlayerDataManager.Instance.setMiscMetaDataFlag("progressPanelBadge", false);
		progressPanelBadge.gameObject.SetActive(false);
	}

	public void resetProgressPanelIndicator(){
		PlayerDataManager.Instance.removeMiscMetaDataFlag("progressPanelBadge", false);
		if(progressPanelBadge != null){
			progressPanelBadge.gameObject.SetActive(true);
		}
	}

	public void onDoubleXpInfoClick(){
		
	}
}
