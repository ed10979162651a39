using UnityEngine;
using UnityEngine.UI;

public class PalantirAppWallNode : MonoBehaviour {

    public Text appTitle;
    public Text appDesc;
    public RawImage appIcon;
    public Image badgeIcon;
    public RectTransform badgeContainer;

    /// <summary>
    /// Filled in by the app wall when the entry is created; opened as-is when clicked.
    /// </summary>
    public string url;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnClick()
    {
        Application.OpenURL(url);
    }
}
