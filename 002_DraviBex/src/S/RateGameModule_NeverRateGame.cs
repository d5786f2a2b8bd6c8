using MessagePack;

namespace S
{
	/// <summary>
	/// Empty: serialized as a zero-length MessagePack array.
	/// </summary>
	[MessagePackObject(false)]
	public class RateGameModule_NeverRateGame
	{
	}
}
