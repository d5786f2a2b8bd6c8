namespace DraviBex.Localization {
	/// <summary>
	/// Picks the form of a counted word by the Russian rules: 1, 21, 31 ... take the nominative;
	/// 2-4, 22-24 ... the genitive; the rest, and 11-14, the plural.
	/// </summary>
	public static class Declension {
		public static string GetDeclension(int count, string nominative, string genitive, string plural) {
			var lastTwo = System.Math.Abs(count) % 100;
			var last = lastTwo % 10;
			if (lastTwo >= 11 && lastTwo <= 14) {
				return plural;
			}
			if (last == 1) {
				return nominative;
			}
			if (last >= 2 && last <= 4) {
				return genitive;
			}
			return plural;
		}
	}
}
