using UnityEngine;

/// <summary>
/// Scene singleton with small shared helpers: prefab creation from Resources, logging and the
/// store link used when sharing.
/// </summary>
public class MojoHelper : MonoBehaviour {

	// Store page of this app, named by its package id.
	public string appPackageId = "com.example.monstertap";

	private static MojoHelper instance = null;

	public static MojoHelper Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Instantiates the prefab at resourcePath under parent, keeping the prefab's local position
	/// and scale, and returns it active.
	/// </summary>
	public GameObject createGameObjectPrefab(string resourcePath, Transform parent) {
		GameObject prefab = (GameObject)Resources.Load(resourcePath);
		if(prefab == null) {
			LogError("Missing prefab: " + resourcePath);
			return null;
		}

		GameObject go = Instantiate(prefab);
		go.transform.SetParent(parent);
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localScale = prefab.transform.localScale;
		go.SetActive(true);
		return go;
	}

	public string getSharingLink() {
		return "https://play.google.com/store/apps/details?id=" + appPackageId;
	}

	public static void Log(string s) {
		Debug.Log(s);
	}

	public static void LogError(string s) {
		Debug.LogError(s);
	}
}
