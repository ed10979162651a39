using UnityEngine;
using UnityEngine.Analytics;

public class ButtonInviteFriends : MonoBehaviour {
	public Sprite inviteImage;
	public bool isMainLBFooterButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Awake() {
		#if UNITY_ANDROID
		Prime31.EtceteraAndroidManager.onRequestPermissionsResultEvent += onPermissionRequestEvent;
		#endif
	}

	void OnDestroy() {
		#if UNITY_ANDROID
		Prime31.EtceteraAndroidManager.onRequestPermissionsResultEvent -= onPermissionRequestEvent;
		#endif
	}
	
	public void OnClick() {
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);
		share();
	}

	#region Share Function (iOS and Android)

	private void share() {
		#if UNITY_IPHONE			
		shareIOS();
		#elif UNITY_ANDROID
		bool hasPermission = Prime31.EtceteraAndroid.checkSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE");
		if (hasPermission) {
			shareAndroid();
		} else {
			bool shouldShowRationale = Prime31.EtceteraAndroid.shouldShowRequestPermissionRationale("android.permission.WRITE_EXTERNAL_STORAGE");
			if (shouldShowRationale) {
				Prime31.EtceteraAndroid.requestPermissions(new string[1]{
					"android.permission.WRITE_EXTERNAL_STORAGE"
				}, 575758);
			} else {
				string title = LocalizationManager.Instance.getText("PermPromptHeader");
				string body = LocalizationManager.Instance.getText("PermPromptBody");
				DialogManager.Instance.showMessageDualButtons(title, body, "No", "Sure", onPermissionReminderClicked);
			}
		}
		#endif
	}

	private void shareIOS() {
		
	}

	private void shareAndroid() {
		string imagePath = getImagePath();
		Prime31.EtceteraAndroid.shareWithNativeShareIntent(getShareText(), Application.productName, "Share!", imagePath);

		string location = (isMainLBFooterButton) ? "Main LB Footer" : "Main LB Entry";
		Analytics.CustomEvent("Share Success", new System.Collections.Generic.Dictionary<string, object>()
		{
			{ "Location", location }
		});
	}

	private string getShareText() {
		string text = LocalizationManager.Instance.getText("LabelShareBody2");
		text = text.Replace("<url>", MojoHelper.Instance.getSharingLink());
		return text;
	}

	private string getImagePath() {
		byte[] bytes = inviteImage.texture.EncodeToPNG();
		string filePath = System.IO.Path.Combine(Application.persistentDataPath, "shareimg.png");
		System.IO.File.WriteAllBytes(filePath, bytes);
		return filePath;
	}

	#endregion

	#region Native Callback and Dialog Methods

	private void onPermissionRequestEvent(Prime31.EtceteraAndroidManager.PermissionsResult result) {
		if (result.requestCode == 575758) {
			// create a simple dictionary though because the grantResults[] array has to line up with the permissions[] array
			var dic = new System.Collections.Generic.Dictionary<string, bool>();
			for (var i = 0; i < result.permissions.Length; i++)
			{
				// check to see if the permission dictionary already has our key and, if not, add it
				if (!dic.ContainsKey(result.permissions[i]))
					dic.Add(result.permissions[i], result.grantResults[i]);
				else
					dic[result.permissions[i]] = result.grantResults[i];
			}
			
			if (dic.ContainsKey("android.permission.WRITE_EXTERNAL_STORAGE")) {
				if (dic["android.permission.WRITE_EXTERNAL_STORAGE"]) {
					shareAndroid();
				} else {
					string header = LocalizationManager.Instance.getText("ShareFailHeader");
					string body = LocalizationManager.Instance.getText("ShareFailBody");
					body = body.Replace("<appname>", Application.productName);
					DialogManager.Instance.showMessage(header, body);
				}
			}
		}
	}

	private void onPermissionReminderClicked(int buttonIndex, string buttonText) {
		if (buttonIndex == 1) {
			Prime31.EtceteraAndroid.requestPermissions(new string[1]{
				"android.permission.WRITE_EXTERNAL_STORAGE"
			}, 575758);
		} else {
			
		}
	}

	#endregion
}
