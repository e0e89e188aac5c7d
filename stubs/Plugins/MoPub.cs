// Stand-in for the MoPub ads plugin: no ad network is reached. A created banner
// "loads" on a following frame while the device is online and then raises
// MoPubManager.onAdLoadedEvent(height); banner visibility and interstitials are kept
// for the host to read.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MoPubManager
{
	public static event Action<float> onAdLoadedEvent;

	internal static void ClearHandlers () { onAdLoadedEvent = null; }

	internal static void RaiseAdLoaded (float height)
	{
		if (onAdLoadedEvent != null)
			onAdLoadedEvent (height);
	}
}

public static class MoPub
{
	public class Banner
	{
		public string adUnitId;
		public bool loaded;
		public bool visible;
	}

	const float bannerHeight = 150f;      // pixels reported when a banner loads (50dp at 3x)

	// Host/test side ---------------------------------------------------------------
	public static Dictionary<string, Banner> banners = new Dictionary<string, Banner> ();
	public static HashSet<string> interstitialsReady = new HashSet<string> ();
	public static List<string> interstitialsShown = new List<string> ();
	public static bool isBannerVisible (string adUnitId)
	{
		Banner b;
		return banners.TryGetValue (adUnitId, out b) && b.loaded && b.visible;
	}
	// --------------------------------------------------------------------------------

	public static void createBanner (string adUnitId)
	{
		if (banners.ContainsKey (adUnitId))
			return;
		var banner = new Banner { adUnitId = adUnitId, visible = true };
		banners [adUnitId] = banner;
		NextFrame.Post (() => LoadBanner (banner));
	}

	static void LoadBanner (Banner banner)
	{
		Banner current;
		if (!banners.TryGetValue (banner.adUnitId, out current) || current != banner)
			return;   // the stand-in was reset meanwhile
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			NextFrame.Post (() => LoadBanner (banner));   // try again while offline
			return;
		}
		banner.loaded = true;
		MoPubManager.RaiseAdLoaded (bannerHeight);
	}

	public static void showBanner (string adUnitId, bool shouldShow)
	{
		Banner b;
		if (banners.TryGetValue (adUnitId, out b))
			b.visible = shouldShow;
	}

	public static void requestInterstitialAd (string adUnitId)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
			interstitialsReady.Add (adUnitId);
	}

	public static void showInterstitialAd (string adUnitId)
	{
		if (interstitialsReady.Remove (adUnitId))
			interstitialsShown.Add (adUnitId);
	}

	internal static void ResetStandIn ()
	{
		banners.Clear ();
		interstitialsReady.Clear ();
		interstitialsShown.Clear ();
	}
}
