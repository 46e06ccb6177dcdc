// Stand-in for the Dordevel in-app purchasing module (not available here): a product of the shop,
// its id and its price as shown to the player.
namespace Dordevel.Purchasing
{
	public class PurchaseInfo
	{
		internal PurchaseInfo(string id, string priceString)
		{
			Id = id;
			PriceString = priceString;
		}

		public string Id { get; private set; }

		public string PriceString { get; private set; }
	}
}
