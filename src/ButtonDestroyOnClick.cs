using UnityEngine;

public class ButtonDestroyOnClick : MonoBehaviour {
	public GameObject obj;
	public bool isDisableInstead;

	// Use this for initialization
	void Start () {
		// With no target set, the button acts on its own GameObject.
		if (obj == null) {
			obj = gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick() {
		if (obj != null) {
			// Destroying cannot be undone; disabling lets the object be shown again later.
			if (!isDisableInstead)
				Destroy(obj);
			else
				obj.SetActive(false);
		}
	}
}
