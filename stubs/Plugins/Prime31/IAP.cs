// Stand-in for the Prime31 in-app billing plugin (IAP / GoogleIAB): no store is reached.
// Billing answers "not paid" unless a test itself says the next purchase succeeds.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;
		public string price;
		public string currencyCode;
		public string description;
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Refunded }

		public string productId;
		public GooglePurchaseState purchaseState;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;

		internal static void ClearHandlers () { billingSupportedEvent = null; }

		internal static void RaiseBillingSupported ()
		{
			if (billingSupportedEvent != null)
				billingSupportedEvent ();
		}
	}

	public static class IAP
	{
		// Purchases the store reports as owned (empty unless a test adds one or a purchase succeeds).
		public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase> ();

		// Host/test side -------------------------------------------------------------
		// The next purchase is paid (then it goes back to false). Only a test sets it.
		public static bool nextPurchaseSucceeds;
		// Price shown for a product: prices[id] when the host set one, else defaultPrice.
		public static Dictionary<string, string> prices = new Dictionary<string, string> ();
		public static string defaultPrice = "$0.99";
		public static string currencyCode = "USD";
		// What the game did: each product id it tried to buy.
		public static List<string> purchaseRequests = new List<string> ();
		// ------------------------------------------------------------------------------

		// Billing is supported: billingSupportedEvent is raised a frame later.
		public static void init (string androidPublicKey)
		{
			NextFrame.Post (GoogleIABManager.RaiseBillingSupported);
		}

		/// <summary>
		/// The handler runs before this returns, while with the plugin it comes later, once the
		/// store answers.
		/// </summary>
		public static void requestProductData (string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			var products = new List<IAPProduct> ();
			foreach (string id in androidSkus ?? new string[0]) {
				string price;
				if (!prices.TryGetValue (id, out price))
					price = defaultPrice;
				products.Add (new IAPProduct { productId = id, price = price, currencyCode = currencyCode, description = id });
			}
			completionHandler (products);
		}

		/// <summary>
		/// The handler runs before this returns, while with the plugin it comes after the store
		/// answers.
		/// </summary>
		public static void purchaseNonconsumableProduct (string productId, Action<bool, string> completionHandler)
		{
			purchaseRequests.Add (productId);
			bool paid = nextPurchaseSucceeds;
			nextPurchaseSucceeds = false;
			if (paid) {
				androidPurchasedItems.Add (new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
				completionHandler (true, null);
			} else {
				completionHandler (false, "not paid: the billing stand-in has no store");
			}
		}

		internal static void ResetStandIn ()
		{
			androidPurchasedItems.Clear ();
			nextPurchaseSucceeds = false;
			prices.Clear ();
			defaultPrice = "$0.99";
			currencyCode = "USD";
			purchaseRequests.Clear ();
		}
	}
}
