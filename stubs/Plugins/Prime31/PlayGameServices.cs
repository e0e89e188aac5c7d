// Stand-in for the Prime31 Google Play Game Services plugin (sign-in and achievements):
// sign-in never succeeds by itself; a test may sign the player in. Achievements
// unlocked are kept.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;

		internal static void ClearHandlers () { authenticationSucceededEvent = null; }

		// Host/test side: the player signs in; raises authenticationSucceededEvent(playerId).
		public static void signInSucceeds (string playerId)
		{
			PlayGameServices.isSignedIn = true;
			if (authenticationSucceededEvent != null)
				authenticationSucceededEvent (playerId);
		}
	}

	public static class PlayGameServices
	{
		// Host/test side (read) ------------------------------------------------------
		public static bool isSignedIn;
		public static int authenticateCalls;          // times the game asked to sign in
		public static int achievementsShown;          // times the achievements screen was opened
		public static HashSet<string> unlockedAchievements = new HashSet<string> ();
		// ------------------------------------------------------------------------------

		public static void authenticate ()
		{
			authenticateCalls++;
		}

		public static void showAchievements ()
		{
			achievementsShown++;
		}

		/// <summary>
		/// The notification flag is ignored here, while the plugin passes it to Google Play Games.
		/// </summary>
		public static void unlockAchievement (string achievementId, bool showsCompletionNotification)
		{
			unlockedAchievements.Add (achievementId);
		}

		internal static void ResetStandIn ()
		{
			isSignedIn = false;
			authenticateCalls = 0;
			achievementsShown = 0;
			unlockedAchievements.Clear ();
		}
	}
}
