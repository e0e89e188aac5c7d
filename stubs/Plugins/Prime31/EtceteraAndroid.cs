// Stand-in for the Prime31 Etcetera plugin (native Android dialogs, review prompt, e-mail
// composer, runtime permissions, never granted): nothing is shown; alerts, review requests
// and e-mails are remembered so that the host can read them and press an alert's button.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;

		internal static void ClearHandlers () { alertButtonClickedEvent = null; }

		internal static void RaiseAlertButtonClicked (string text)
		{
			if (alertButtonClickedEvent != null)
				alertButtonClickedEvent (text);
		}
	}

	public static class EtceteraAndroid
	{
		// Host-readable records of what the game asked for.
		public class Alert
		{
			public string title, message, positiveButton, negativeButton;
		}

		public class ReviewRequest
		{
			public int launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts;
			public string title, message;
			public bool isAmazonAppStore;
		}

		public class Email
		{
			public string toAddress, subject, text;
			public bool isHTML;
		}

		// Host/test side -------------------------------------------------------------
		public static Alert lastAlert;                 // the open alert (null when none or after a press)
		public static List<Alert> alerts = new List<Alert> ();   // every alert shown
		public static ReviewRequest lastReviewRequest;
		public static List<Email> emails = new List<Email> ();

		// Presses a button of the open alert: closes it and raises alertButtonClickedEvent(text).
		// Returns false when no open alert has a button with that text.
		public static bool pressAlertButton (string text)
		{
			Alert a = lastAlert;
			if (a == null || (text != a.positiveButton && text != a.negativeButton))
				return false;
			lastAlert = null;
			EtceteraAndroidManager.RaiseAlertButtonClicked (text);
			return true;
		}
		// ------------------------------------------------------------------------------

		public static void showAlert (string title, string message, string positiveButton)
		{
			showAlert (title, message, positiveButton, null);
		}

		public static void showAlert (string title, string message, string positiveButton, string negativeButton)
		{
			lastAlert = new Alert { title = title, message = message, positiveButton = positiveButton, negativeButton = negativeButton };
			alerts.Add (lastAlert);
		}

		public static void askForReview (int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
		{
			lastReviewRequest = new ReviewRequest {
				launchesUntilPrompt = launchesUntilPrompt, hoursUntilFirstPrompt = hoursUntilFirstPrompt,
				hoursBetweenPrompts = hoursBetweenPrompts, title = title, message = message, isAmazonAppStore = isAmazonAppStore
			};
		}

		public static void showEmailComposer (string toAddress, string subject, string text, bool isHTML)
		{
			emails.Add (new Email { toAddress = toAddress, subject = subject, text = text, isHTML = isHTML });
		}

		// The device's user grants nothing and is never shown a rationale.
		public static bool checkSelfPermission (string permission)
		{
			return false;
		}

		public static bool shouldShowRequestPermissionRationale (string permission)
		{
			return false;
		}

		/// <summary>
		/// The body is empty: no request is made and no answer comes back, unlike Android, which
		/// shows the user a permission dialog.
		/// </summary>
		public static void requestPermissions (string[] permissions, int requestCode)
		{
		}

		internal static void ResetStandIn ()
		{
			lastAlert = null;
			alerts.Clear ();
			lastReviewRequest = null;
			emails.Clear ();
		}
	}
}
