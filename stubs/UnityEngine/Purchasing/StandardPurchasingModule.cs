// Stand-in for Unity IAP's UnityEngine.Purchasing.StandardPurchasingModule: here it selects the StandInStore.
namespace UnityEngine.Purchasing
{
	public sealed class StandardPurchasingModule : IPurchasingModule
	{
		private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return Module;
		}
	}
}
