using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// An amount that the test module adds by the def's id.
	/// </summary>
	[Serializable]
	public class MyTestDef
	{
		public string Id;
		public int Amount;
	}
}
