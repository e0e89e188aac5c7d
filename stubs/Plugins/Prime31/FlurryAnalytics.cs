// Stand-in for the Prime31 Flurry Analytics plugin: nothing is sent; every logged event is
// kept for the host to read.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public class LoggedEvent
		{
			public string name;
			public Dictionary<string, string> parameters;   // null when logged without
		}

		// Host/test side (read) ------------------------------------------------------
		public static List<LoggedEvent> events = new List<LoggedEvent> ();
		// ------------------------------------------------------------------------------

		public static void startSession (string apiKey, bool enableCrashReporting)
		{
		}

		/// <summary>
		/// Ignored in this stub, while the plugin hands the id to Flurry.
		/// </summary>
		public static void setUserID (string userId)
		{
		}

		public static void logEvent (string eventName)
		{
			events.Add (new LoggedEvent { name = eventName });
		}

		public static void logEvent (string eventName, Dictionary<string, string> parameters)
		{
			// A copy: callers may reuse and change their dictionary afterwards.
			events.Add (new LoggedEvent { name = eventName, parameters = parameters == null ? null : new Dictionary<string, string> (parameters) });
		}

		internal static void ResetStandIn ()
		{
			events.Clear ();
		}
	}
}
