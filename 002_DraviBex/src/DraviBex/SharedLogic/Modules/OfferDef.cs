using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class OfferDef
	{
		public string BankId;
	}
}
