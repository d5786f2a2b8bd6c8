// Stand-in for Unity IAP's UnityEngine.Purchasing.ProductType: what kind of product a store sells.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
