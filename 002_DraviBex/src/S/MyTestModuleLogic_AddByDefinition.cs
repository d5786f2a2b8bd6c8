/*
 * Holds one id string at MessagePack integer key 1.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MyTestModuleLogic_AddByDefinition
	{
		[Key(1)]
		public string id { get; set; }
	}
}
