using UnityEngine;

public class ButtonGoToScene : MonoBehaviour {

	public AudioClip clip;
	public string goToScene;

	// Use this for initialization
	void Start () {
	
	}
 	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The click goes through playOneShot, so the effects setting can mute it.
	/// </summary>
	public virtual void OnClick() {
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);
		MainLoader.Instance.swapSceneWithTransition(goToScene);
	}
}
