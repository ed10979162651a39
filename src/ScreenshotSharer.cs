using System.Collections;
using UnityEngine;

/// <summary>
/// Renders the capture camera into screenCaptureRenderTex, which ButtonShareScreenshot then reads
/// back and saves.
/// </summary>
public class ScreenshotSharer : MonoBehaviour {

	public Camera captureCamera;
	public RenderTexture screenCaptureRenderTex;

	public IEnumerator captureScreenshot() {
		// The frame is complete only at its end.
		yield return new WaitForEndOfFrame();

		Camera cam = (captureCamera != null) ? captureCamera : Camera.main;
		cam.targetTexture = screenCaptureRenderTex;
		cam.Render();
		cam.targetTexture = null;
	}
}
