// Stand-in for the Unity Analytics service, written only for this project's calls; it writes each event to stderr.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Console.Error.WriteLine("analytics: " + customEventName);
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) {
			Console.Error.WriteLine("analytics: transaction " + productId + " " + amount + " " + currency);
		}
	}
}
