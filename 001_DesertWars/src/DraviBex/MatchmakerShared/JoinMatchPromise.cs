using System;

namespace DraviBex.MatchmakerShared {
	/// <summary>
	/// The matchmaker's offer to host a match, which the client answers once, at once or later:
	/// true when the match's room is ready, false to refuse.
	/// </summary>
	public class JoinMatchPromise<T> {
		private readonly Func<bool, bool> _answer;
		private bool _answered;

		public JoinMatchPromise(T match, Func<bool, bool> answer) {
			Match = match;
			_answer = answer;
		}

		public T Match { get; private set; }

		/// <summary>
		/// Sends the answer; false when it was answered before or could not be sent.
		/// </summary>
		public bool TryAnswer(bool accept) {
			if (_answered) {
				return false;
			}
			_answered = true;
			return _answer(accept);
		}
	}
}
