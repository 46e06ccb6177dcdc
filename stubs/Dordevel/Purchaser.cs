// Stand-in for the Dordevel in-app purchasing module (not available here): the shop is available
// and lists its products with prices, but the billing answers every purchase unpaid: nothing is
// granted.
using UnityEngine;

namespace Dordevel.Purchasing
{
	public class Purchaser
	{
		private static readonly Purchaser instance = new Purchaser();

		public static Purchaser Instance
		{
			get { return instance; }
		}

		public bool IsShopAvailable()
		{
			return true;
		}

		// The three chests, then the two sale offers; a new array each call.
		public PurchaseInfo[] GetPurchasesInfo()
		{
			return new PurchaseInfo[]
			{
				new PurchaseInfo("chest1", "$0.99"),
				new PurchaseInfo("chest2", "$4.99"),
				new PurchaseInfo("chest3", "$9.99"),
				new PurchaseInfo("sale1", "$2.99"),
				new PurchaseInfo("sale2", "$4.99")
			};
		}

		public void BuyProductWithId(string id)
		{
			Debug.Log("[Store] purchase " + id + ": not paid");
		}
	}
}
