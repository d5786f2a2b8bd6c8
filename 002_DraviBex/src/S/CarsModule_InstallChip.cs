/*
 * An int slot at key 1 and a chip instanceId at key 2.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class CarsModule_InstallChip
	{
		[Key(1)]
		public int slot { get; set; }

		[Key(2)]
		public string instanceId { get; set; }
	}
}
