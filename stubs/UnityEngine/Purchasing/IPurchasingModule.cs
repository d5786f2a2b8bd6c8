// Stand-in for Unity IAP's UnityEngine.Purchasing.IPurchasingModule: a store implementation given to ConfigurationBuilder.
namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}
}
