// Stand-in for the Prime31 Etcetera Android plugin (Prime31.EtceteraAndroid, EtceteraAndroidManager): the device's runtime
// permissions (ungranted at start; a request is granted and answered through onRequestPermissionsResultEvent), the native
// share sheet, and the review and alert dialogs, which print what they would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroidManager
	{
		public class PermissionsResult
		{
			public int requestCode;
			public string[] permissions;
			public bool[] grantResults;
		}

		public static event Action<PermissionsResult> onRequestPermissionsResultEvent;

		static EtceteraAndroidManager()
		{
			Host.Resetting += () => onRequestPermissionsResultEvent = null;
		}

		internal static void raisePermissionsResult(PermissionsResult result)
		{
			onRequestPermissionsResultEvent?.Invoke(result);
		}
	}

	public static class EtceteraAndroid
	{
		static readonly HashSet<string> granted = new HashSet<string>();
		static readonly HashSet<string> requested = new HashSet<string>();
		static string[] reviewButtonTitles = { "Remind me later", "No, thanks", "Rate it!" };

		static EtceteraAndroid()
		{
			Host.Resetting += () => { granted.Clear(); requested.Clear(); };
		}

		public static bool checkSelfPermission(string permission)
		{
			return granted.Contains(permission);
		}

		// As Android: false before the first request, true only after a request was denied.
		public static bool shouldShowRequestPermissionRationale(string permission)
		{
			return requested.Contains(permission) && !granted.Contains(permission);
		}

		// The user allows every requested permission; the result arrives through the manager's event.
		public static void requestPermissions(string[] permissions, int requestCode)
		{
			foreach (var p in permissions) { requested.Add(p); granted.Add(p); }
			Debug.Log("android: permissions granted: " + string.Join(", ", permissions));
			EtceteraAndroidManager.raisePermissionsResult(new EtceteraAndroidManager.PermissionsResult {
				requestCode = requestCode, permissions = permissions.ToArray(), grantResults = permissions.Select(p => true).ToArray() });
		}

		public static void shareWithNativeShareIntent(string text, string subject, string chooserTitle, string pathToImage)
		{
			Debug.Log("android share \"" + chooserTitle + "\": subject \"" + subject + "\", text \"" + text + "\", image " + pathToImage);
		}

		public static void resetAskForReview()
		{
			reviewButtonTitles = new[] { "Remind me later", "No, thanks", "Rate it!" };
		}

		public static void askForReviewSetButtonTitles(string remindMeLaterTitle, string dontAskAgainTitle, string rateItTitle)
		{
			reviewButtonTitles = new[] { remindMeLaterTitle, dontAskAgainTitle, rateItTitle };
		}

		public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
		{
			Debug.Log("android review dialog: \"" + title + "\" \"" + message + "\" [" + string.Join("] [", reviewButtonTitles) + "]"
				+ (isAmazonAppStore ? " (Amazon Appstore)" : ""));
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Debug.Log("android alert: \"" + title + "\" \"" + message + "\" [" + positiveButton + "] [" + negativeButton + "]");
		}
	}
}
