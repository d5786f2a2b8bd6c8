namespace DraviBex.MatchmakerShared {
	/// <summary>
	/// Why the matchmaker dropped a client.
	/// </summary>
	public enum KickReason {
		Unknown,
		BadRequest,
		Timeout,
		ServerShutdown
	}
}
