// Stand-in for Unity's UnityEngine.SceneManagement.Scene: a handle to a scene that SceneManager loaded.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		// 0: no scene (what GetSceneByName gives for a scene that is not loaded).
		internal readonly int handle;

		internal Scene(int handle)
		{
			this.handle = handle;
		}

		public string name
		{
			get { return SceneManager.Data(handle)?.name; }
		}

		// The order in which the host registered the scene; -1 for no scene.
		public int buildIndex
		{
			get
			{
				SceneManager.SceneData data = SceneManager.Data(handle);
				return data != null ? data.buildIndex : -1;
			}
		}

		public bool isLoaded
		{
			get
			{
				SceneManager.SceneData data = SceneManager.Data(handle);
				return data != null && data.loaded;
			}
		}
	}
}
