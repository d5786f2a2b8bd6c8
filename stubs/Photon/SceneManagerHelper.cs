// Stand-in for PUN classic's SceneManagerHelper: the active scene's name and build index.
using UnityEngine.SceneManagement;

public class SceneManagerHelper
{
	public static string ActiveSceneName
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	public static int ActiveSceneBuildIndex
	{
		get { return SceneManager.GetActiveScene().buildIndex; }
	}
}
