/*
 * A lookup of the game's texts by key, implemented by LocalizationData.
 */
namespace DraviBex.Localization {
	public interface ILocalization {
		/// <summary>
		/// In LocalizationData, a null key returns null rather than throwing.
		/// </summary>
		string Get(string key);
	}
}
