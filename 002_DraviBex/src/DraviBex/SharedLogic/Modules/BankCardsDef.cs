using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A pack of the bank, by its store id: how much money it gives.
	/// </summary>
	[Serializable]
	public class BankCardsDef
	{
		public string Id;
		public int Amount;
		public int FreeAmount;
	}
}
