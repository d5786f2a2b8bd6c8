using System.Collections.Generic;
using MessagePack;

namespace S
{
	/// <summary>
	/// The player's saved game: the serialized state of each module, by the module's type name.
	/// </summary>
	[MessagePackObject(false)]
	public class UserProfile
	{
		[Key(1)]
		public Dictionary<string, byte[]> ModuleStates { get; set; }
	}
}
