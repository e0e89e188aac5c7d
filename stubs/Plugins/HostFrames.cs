// Stand-in helper for the outside plugins (not a vendor class): native plugins answer
// "later", on a following frame. This queues such answers and runs them from the
// engine stand-in's per-frame hook (UnityEngine.Engine.PerFrame), plus one host-side
// reset for every plugin stand-in's remembered state.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
	static readonly List<Action> pending = new List<Action> ();

	// Runs the action on the next frame (after input is set, before Update).
	public static void Post (Action action)
	{
		pending.Add (action);
		// Hook again each time, in case the engine was reset and dropped its handlers.
		Engine.PerFrame -= Tick;
		Engine.PerFrame += Tick;
	}

	static void Tick ()
	{
		Action[] due = pending.ToArray ();
		pending.Clear ();
		foreach (Action a in due)
			a ();
		if (pending.Count == 0)
			Engine.PerFrame -= Tick;
	}

	public static void Clear ()
	{
		pending.Clear ();
		Engine.PerFrame -= Tick;
	}
}

// Host/test side: puts every plugin stand-in back to its first state (call it beside
// UnityEngine.Engine.Reset()).
public static class PluginStandIns
{
	public static void Reset ()
	{
		NextFrame.Clear ();
		// handlers of the objects of an earlier run
		MoPubManager.ClearHandlers ();
		Prime31.EtceteraAndroidManager.ClearHandlers ();
		Prime31.GoogleIABManager.ClearHandlers ();
		Prime31.GPGManager.ClearHandlers ();
		Prime31.IAP.ResetStandIn ();
		Prime31.EtceteraAndroid.ResetStandIn ();
		Prime31.FlurryAnalytics.ResetStandIn ();
		Prime31.PlayGameServices.ResetStandIn ();
		MoPub.ResetStandIn ();
		Supersonic.Agent.rewardedVideoAvailable = false;
		DisplayMetricsAndroid.ResetStandIn ();
		IT_Gesture.ResetStandIn ();
	}
}
