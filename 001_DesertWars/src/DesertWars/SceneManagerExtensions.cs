using UnityEngine.SceneManagement;

namespace DesertWars {
	/// <summary>
	/// Which scene is on: the menu's scene is "Main", a battle has its own.
	/// </summary>
	public static class SceneManagerExtensions {
		private const string MainMenuSceneName = "Main";

		public static string CurrentSceneName {
			get { return SceneManager.GetActiveScene().name; }
		}

		public static bool IsInMainMenu {
			get { return CurrentSceneName == MainMenuSceneName; }
		}
	}
}
