namespace DesertWars {
	/// <summary>
	/// Tells whether a text a player typed (a name) holds a word of the censure list.
	/// </summary>
	public static class BadWordsFilter {
		public static bool IsBadWord(string text) {
			return Censure.IsMatches(text);
		}
	}
}
