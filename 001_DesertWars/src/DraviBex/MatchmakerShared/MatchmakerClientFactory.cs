namespace DraviBex.MatchmakerShared {
	public static class MatchmakerClientFactory {
		/// <summary>
		/// A client connecting to the matchmaker at ip:port over TCP; it is ready to register once
		/// CanWrite is true.
		/// </summary>
		public static MatchmakerClientProtocol<TRequest, TMatch, TStats> CreateTcp<TRequest, TMatch, TStats>(string ip, int port) {
			return new MatchmakerClientProtocol<TRequest, TMatch, TStats>(ip, port);
		}
	}
}
