using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	[MessagePackObject(keyAsPropertyName: false)]
	public class PropertyModuleState
	{
		[Key(0)]
		public List<string> OwnedProperties = new List<string>();

		/// <summary>
		/// What the player has already seen.
		/// </summary>
		[Key(1)]
		public List<string> SpottedIds = new List<string>();
	}
}
