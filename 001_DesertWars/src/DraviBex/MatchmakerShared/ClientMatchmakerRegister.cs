using MessagePack;

namespace DraviBex.MatchmakerShared {
	/// <summary>
	/// A client's request to be matched, with the game's own match parameters.
	/// </summary>
	[MessagePackObject]
	public class ClientMatchmakerRegister<T> {
		[Key(0)]
		public T MatchParams;
	}
}
