// Stand-in for Unity IAP's enums UnityEngine.Purchasing.PurchaseProcessingResult, PurchaseFailureReason and InitializationFailureReason.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum PurchaseFailureReason
	{
		ExistingPurchasePending = 1,
		ProductUnavailable = 2,
		PaymentDeclined = 5
	}

	public enum InitializationFailureReason
	{
		NoProductsAvailable = 1
	}
}
