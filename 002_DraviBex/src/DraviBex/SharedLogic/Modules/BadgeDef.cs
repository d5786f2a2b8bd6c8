using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class BadgeDef
	{
		public string Id;
		public int Points;
	}
}
