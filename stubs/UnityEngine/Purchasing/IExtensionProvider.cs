// Stand-in for Unity IAP's UnityEngine.Purchasing.IExtensionProvider: store-specific extensions; the stand-in store has none.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}
}
