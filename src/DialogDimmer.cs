/*
 * Lets input pass through a dimming overlay while it is nearly transparent and blocks input
 * otherwise, checking the image alpha on every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogDimmer : MonoBehaviour {

	public Image image;
	public CanvasGroup canvasGroup;

	// Use this for initialization
	void Start () {
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		image = gameObject.GetComponent<Image>();
	}

	void FixedUpdate() {
		// Both components are looked up in Start, and if either one is missing the raycast setting
		// is never changed.
		if (image != null && canvasGroup != null) {
			// Dimming Layer is not visible, then remove blocks Raycasts too (input passes though)
			if (image.color.a <= 0.1f) {
				canvasGroup.blocksRaycasts = false;
			} else {
				canvasGroup.blocksRaycasts = true;
			}
		}
	}
}
