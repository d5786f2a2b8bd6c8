// Stand-in for Unity IAP's UnityEngine.Purchasing.IDs: a product's id in each store, by store name.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class IDs
	{
		internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

		public void Add(string id, string store)
		{
			byStore[store] = id;
		}
	}
}
