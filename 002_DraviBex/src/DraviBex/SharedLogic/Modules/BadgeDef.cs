using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class BadgeDef
	{
		public string Id;
		public int Points;
		/// <summary>
		/// The name of the badge's sprite.
		/// </summary>
		public string Icon;
	}
}
