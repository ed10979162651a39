/*
 * Handles a share button that captures the screen and shares it through the Android native share
 * sheet. OnClick starts the screenshotSharer capture coroutine and calls share after a fixed
 * 0.25-second wait. share goes straight to shareAndroid when write-storage permission is held;
 * otherwise it requests the permission, or first shows a dialog whose second button requests it.
 * The permission answer arrives through an event subscribed in Awake and removed in OnDestroy, and
 * either shares or shows a failure dialog. Start separately loops a punch-scale animation on the
 * button image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics;

public class ButtonShareScreenshot : MonoBehaviour {

	/// <summary>
	/// Used for every permission check and request, and as the key read from the permission result.
	/// </summary>
	private const string WriteExternalStoragePermission = "android.permission.WRITE_EXTERNAL_STORAGE";

	public ScreenshotSharer screenshotSharer;
	private Vector2 tapVec;
	private Image buttonImage;

	private string shareText;
	private Sequence seq;


	void Start() {
		buttonImage = GetComponentInChildren<Image>();
		if(buttonImage != null){
			// One cycle is a 1 s pause, a 1 s punch and a 3 s pause, so the button pulses every 5
			// s. SetLoops(-1) repeats it without end and SetAutoKill(false) keeps it from being
			// killed. It is built only when a child Image exists.
			seq = DOTween.Sequence();
			seq.AppendInterval(1f);
			seq.Append(buttonImage.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.0f), 1f,5,1f));
			seq.AppendInterval(3f);
			seq.SetLoops(-1);
			seq.SetAutoKill(false);
		}
	}
	
	void Update() {
	}

	
	protected virtual void Awake() {
		EtceteraAndroidManager.onRequestPermissionsResultEvent += onPermissionRequestEvent;
	}


	protected virtual void OnDestroy() {
		// Unsubscribing stops the static event from calling into a destroyed button.
		EtceteraAndroidManager.onRequestPermissionsResultEvent -= onPermissionRequestEvent;
	}

	/// <summary>
	/// Shows the system modal and removes it again after one second.
	/// </summary>
	private void showTimedSystemModal(){
		SystemModalManager.Instance.showMessage(string.Empty);
		// The modal is shown with an empty message and closed one second later through
		// onSharingCancelled, which only deletes the message.
		DOVirtual.DelayedCall(1f, onSharingCancelled);
	}

	
	
	public virtual void OnClick()
	{
		if(Input.touches !=null && Input.touches.Length >0 ){
			// Touch input halves the position and measures Y from the top edge, e.g. a touch at
			// (400, 300) on a 1920-pixel-high screen gives (200, 810); mouse input is used
			// unchanged.
			tapVec = new Vector2((Input.touches[0].position.x) / 2f, ((Screen.height - Input.touches[0].position.y)) / 2f);
		}else{
			tapVec = (Vector2) Input.mousePosition;
		}

		StartCoroutine (shareCoroutine ());
	}
	
	public IEnumerator shareCoroutine(){
		// The capture runs as its own coroutine while this one waits a fixed 0.25 s, rather than
		// waiting for the capture to end.
		StartCoroutine (screenshotSharer.captureScreenshot ());
		yield return new WaitForSeconds (0.25f);
		share ();
	}

	protected virtual void onSharingFinished(string activityType) {
		SystemModalManager.Instance.deleteMessage();
	}

	protected virtual void onSharingCancelled() {
		SystemModalManager.Instance.deleteMessage();
	}
		

	public virtual void share() {
		
		bool hasPermission = EtceteraAndroid.checkSelfPermission (WriteExternalStoragePermission);
		if (hasPermission) {
			shareAndroid();
			return;
		}else{

			bool shouldShowRationale = EtceteraAndroid.shouldShowRequestPermissionRationale(WriteExternalStoragePermission);
			if(shouldShowRationale){
				String[] permissions = new String[]{WriteExternalStoragePermission};
				// The request code 575757 must match the one checked in onPermissionRequestEvent,
				// or the answer is ignored.
				EtceteraAndroid.requestPermissions(permissions, 575757);
			}else{
				string title = LocalizationManager.Instance.getText("PermPromptHeader");
				string body = LocalizationManager.Instance.getText("PermPromptBody"); 
				// "Sure" is button index 1, which onPermissionReminderClicked treats as consent.
				DialogManager.Instance.showMessageDualButtons(title, body, "No", "Sure", onPermissionReminderClicked);
			}
		}

	}
	
	protected  void shareIOS(){
		
	}
	
	protected  void shareAndroid(){

		showTimedSystemModal();
		// Reads screenshotSharer.screenCaptureRenderTex, so the capture must already have drawn
		// into it.
		string capturedScoreFilePath = captureAndSaveScreenshot();
		EtceteraAndroid.shareWithNativeShareIntent(getShareText(), Application.productName, "Share!", capturedScoreFilePath);
		Analytics.CustomEvent("Share Success", new Dictionary<string, object>() { { "Location", "Results" } });

	}

	private string getShareText(){
		// Chooses between the two bodies with equal chance, then fills in the current score and
		// the sharing link.
		string body = UnityEngine.Random.value >= 0.5f ? LocalizationManager.Instance.getText("LabelShareBody1") : LocalizationManager.Instance.getText("LabelShareBody2");	
		body = body.Replace("<score>", PlayerDataManager.Instance.tempGameStats.score.ToString());
		body = body.Replace("<url>", MojoHelper.Instance.getSharingLink());
		return body;
	}
	
	// capture and return path
	private string captureAndSaveScreenshot(){
		RenderTexture renderTex = screenshotSharer.screenCaptureRenderTex;
		
		// ReadPixels copies from the active render texture, so the capture texture is made active
		// first and cleared afterwards.
		RenderTexture.active = renderTex;
		Texture2D screenshotTexture = new Texture2D(RenderTexture.active.width, RenderTexture.active.height, TextureFormat.RGB24, false);
		screenshotTexture.ReadPixels(new Rect(0, 0, RenderTexture.active.width, RenderTexture.active.height), 0, 0, false);
		screenshotTexture.Apply();
		RenderTexture.active = null; //Clear active render texture
		
		//Encode to png bytes
		byte[] bytes = screenshotTexture.EncodeToPNG();
		UnityEngine.Object.Destroy(screenshotTexture);
		
		//Save png file
		string path = Path.Combine(Application.persistentDataPath, "scoreshare.png");
		// Always writes the same file name, so each share overwrites the previous image.
		File.WriteAllBytes(path, bytes);
		
		
		return path;
	}
	
	protected void onPermissionRequestEvent( EtceteraAndroidManager.PermissionsResult result )
	{
		// Results for other request codes are ignored.
		if( result.requestCode == 575757 )
		{
			Dictionary<string,bool> permissions = new Dictionary<string, bool>();
			for( var i = 0; i < result.permissions.Length; i++ )
			{
				// A permission listed twice keeps the grant result of its last entry.
				if( !permissions.ContainsKey( result.permissions[i] ) )
				{
					permissions.Add( result.permissions[i], result.grantResults[i] );
				}
				else
				{
					permissions[result.permissions[i]] = result.grantResults[i];
				}
			}
		
			// If the write permission is missing from the results, nothing happens.
			if(permissions.ContainsKey(WriteExternalStoragePermission)){
				if(permissions[WriteExternalStoragePermission]){
					shareAndroid();
				}else{
					string header = LocalizationManager.Instance.getText("ShareFailHeader"); 
					string body = LocalizationManager.Instance.getText("ShareFailBody");
					body = body.Replace("<appname>", Application.productName);
					DialogManager.Instance.showMessage(header, body);
				}
			}
		}
	}


	protected void onPermissionReminderClicked(int buttonIndex, string buttonText){
		// Only the second button requests the permission; any other index closes without action.
		if(buttonIndex == 1){
			String [] permissions = new String[]{WriteExternalStoragePermission};
			EtceteraAndroid.requestPermissions(permissions, 575757);
		}else{

		}
		
	}
	
	
}
