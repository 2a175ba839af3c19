// Stand-in for the Prime31 Google in-app billing plugin: billing answers unpaid unless a test sets GoogleIAB.AnswerPaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; set; }
		public string orderId { get; set; }
		public string purchaseToken { get; set; }

		public override string ToString()
		{
			return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseToken: " + purchaseToken;
		}
	}

	public class GoogleSkuInfo
	{
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		// Events can only be raised from here; GoogleIAB calls these. Each raises only when subscribed.
		internal static void RaiseBillingSupported()
		{
			if (billingSupportedEvent != null) billingSupportedEvent();
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
		}

		internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
		{
			if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
		}

		internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
		{
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
		}

		internal static void RaisePurchaseFailed(string error)
		{
			if (purchaseFailedEvent != null) purchaseFailedEvent(error);
		}

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
		}
	}

	public static class GoogleIAB
	{
		// Off by default: purchases fail. Only tests turn it on to get a paid purchase.
		public static bool AnswerPaid = false;

		private static int orderCount;

		public static void init(string publicKey)
		{
			Debug.Log("Billing: init");
			// Raises billingSupportedEvent at once, inside init, for any key; the real plugin
			// reports support only after it connects to Google Play.
			GoogleIABManager.RaiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			Debug.Log("Billing: queryInventory " + string.Join(",", skus) + " -> no purchases");
			// A fixed answer, whatever skus holds: no purchases and no SKU details, where the real
			// plugin queries Google Play.
			GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
		}

		public static void purchaseProduct(string sku)
		{
			if (!AnswerPaid)
			{
				Debug.Log("Billing: purchaseProduct " + sku + " -> unpaid");
				GoogleIABManager.RaisePurchaseFailed("Purchase failed: billing stand-in answers unpaid for " + sku);
				return;
			}
			orderCount++;
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = "STANDIN.ORDER." + orderCount.ToString("D4");
			purchase.purchaseToken = "standin-token-" + orderCount;
			string purchaseData = "{\"productId\":\"" + Escape(sku) + "\",\"orderId\":\"" + purchase.orderId
				+ "\",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
			// Not a Google Play signature but a Base64 SHA-1 hash of purchaseData, so an RSA check
			// against the app's public key rejects it.
			string signature = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(purchaseData)));
			Debug.Log("Billing: purchaseProduct " + sku + " -> paid, order " + purchase.orderId);
			GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchaseData, signature);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}

		public static void consumeProduct(string sku)
		{
			Debug.Log("Billing: consumeProduct " + sku);
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}
	}

	public static class Utils
	{
		// Logs the object; a list (any enumerable but a string) is logged item by item.
		public static void logObject(object obj)
		{
			IEnumerable items = obj as IEnumerable;
			if (items == null || obj is string)
			{
				Debug.Log(obj == null ? "null" : obj.ToString());
				return;
			}
			int count = 0;
			foreach (object item in items)
			{
				Debug.Log(item == null ? "null" : item.ToString());
				count++;
			}
			if (count == 0)
				Debug.Log("(empty " + obj.GetType().Name + ")");
		}
	}
}
