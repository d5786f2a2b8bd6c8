using MessagePack;

namespace S
{
	/// <summary>
	/// A command as it is sent: the id it is dispatched on and its serialized arguments.
	/// </summary>
	[MessagePackObject(false)]
	public class CommandContainer
	{
		[Key(1)]
		public int CommandId { get; set; }

		[Key(2)]
		public byte[] CommandData { get; set; }
	}
}
