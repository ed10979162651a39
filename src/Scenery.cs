using UnityEngine;

/// <summary>
/// One backdrop; SceneryManager cross-fades two of them through alpha.
/// </summary>
public class Scenery : MonoBehaviour {

	// Every sprite of this backdrop; found among the children when left empty.
	public SpriteRenderer[] sRenderers;

	private float currentAlpha = 1f;

	public float alpha {
		get {
			return currentAlpha;
		}
		set {
			currentAlpha = value;
			if(sRenderers == null || sRenderers.Length == 0) {
				sRenderers = GetComponentsInChildren<SpriteRenderer>();
			}
			for(int i = 0; i < sRenderers.Length; i++) {
				Color c = sRenderers[i].color;
				c.a = value;
				sRenderers[i].color = c;
			}
		}
	}
}
