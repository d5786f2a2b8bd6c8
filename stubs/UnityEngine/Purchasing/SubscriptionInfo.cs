// Stand-in for Unity IAP's UnityEngine.Purchasing.SubscriptionInfo: a bought subscription and when it ends.
using System;

namespace UnityEngine.Purchasing
{
	public class SubscriptionInfo
	{
		private readonly string _productId;
		private readonly DateTime _expireDate;

		internal SubscriptionInfo(string productId, DateTime expireDate)
		{
			_productId = productId;
			_expireDate = expireDate;
		}

		public string getProductId()
		{
			return _productId;
		}

		public DateTime getExpireDate()
		{
			return _expireDate;
		}
	}
}
