using System.Collections.Generic;
using MessagePack;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// The states of several modules saved as one, by module name.
	/// </summary>
	[MessagePackObject]
	public class CompositeModuleState
	{
		[Key(0)]
		public Dictionary<string, byte[]> ModulesDict = new Dictionary<string, byte[]>();
	}
}
