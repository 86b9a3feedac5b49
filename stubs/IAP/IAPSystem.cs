// Stand-in for the SGBasicIAPSystem billing service: no store here, every product answers unpaid unless a test's own call marks it.
using System.Collections.Generic;

namespace Assets.SGBasicIAPSystem {
	public static class IAPSystem {
		static readonly HashSet<string> purchased = new HashSet<string>();
		public static bool IsPurchased(string productId) { return purchased.Contains(productId); }
		/// <summary>For tests only: marks a product as bought in this run.</summary>
		public static void SetPurchased(string productId, bool value) { if (value) purchased.Add(productId); else purchased.Remove(productId); }
	}
}
