// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: scenes are the builders the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	// Loading a scene runs its builder; unloading destroys the scene's root objects.
	public static class SceneManager
	{
		internal const int DontDestroyOnLoadHandle = -1;

		private static readonly List<KeyValuePair<string, Action>> Registered = new List<KeyValuePair<string, Action>>();
		private static readonly Dictionary<int, SceneData> Scenes = new Dictionary<int, SceneData>();
		private static readonly List<SceneData> Loaded = new List<SceneData>();
		private static readonly Stack<int> Building = new Stack<int>();
		private static int _nextHandle;
		private static int _activeHandle;

		internal sealed class SceneData
		{
			internal int handle;
			internal string name;
			internal int buildIndex;
			internal bool loaded;
		}

		public static event Action<Scene, Scene> activeSceneChanged;

		// The host's part: what a scene holds. The builder creates its root objects and adds their components.
		// Build indices follow the order of registration.
		public static void RegisterScene(string name, Action build)
		{
			for (int i = 0; i < Registered.Count; i++)
			{
				if (Registered[i].Key == name)
				{
					Registered[i] = new KeyValuePair<string, Action>(name, build);
					return;
				}
			}
			Registered.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static Scene GetActiveScene()
		{
			return new Scene(_activeHandle);
		}

		public static Scene GetSceneByName(string name)
		{
			SceneData data = Loaded.Find(scene => scene.name == name);
			return new Scene(data != null ? data.handle : 0);
		}

		public static bool SetActiveScene(Scene scene)
		{
			SceneData data = Data(scene.handle);
			if (data == null || !data.loaded)
			{
				return false;
			}
			ChangeActive(data.handle);
			return true;
		}

		// Loads at once: Single first destroys the loaded scenes' roots (DontDestroyOnLoad ones survive).
		public static void LoadScene(string sceneName)
		{
			Load(sceneName, LoadSceneMode.Single);
		}

		// Loads at the start of the next frame.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (Registered.FindIndex(pair => pair.Key == sceneName) < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because the host has not registered it.");
				return null;
			}
			return new AsyncOperation(() => Load(sceneName, mode));
		}

		public static bool UnloadScene(string sceneName)
		{
			SceneData data = Loaded.Find(scene => scene.name == sceneName);
			if (data == null)
			{
				return false;
			}
			Unload(data);
			return true;
		}

		// Unloads at the start of the next frame; null when no loaded scene has that build index.
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			SceneData data = Loaded.Find(scene => scene.buildIndex == sceneBuildIndex);
			if (data == null)
			{
				return null;
			}
			return new AsyncOperation(() => Unload(data));
		}

		internal static SceneData Data(int handle)
		{
			SceneData data;
			return Scenes.TryGetValue(handle, out data) ? data : null;
		}

		// New objects belong to the scene being built, or else to the active scene.
		internal static int HandleForNewObject()
		{
			return Building.Count > 0 ? Building.Peek() : _activeHandle;
		}

		private static void Load(string sceneName, LoadSceneMode mode)
		{
			int buildIndex = Registered.FindIndex(pair => pair.Key == sceneName);
			if (buildIndex < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because the host has not registered it.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData loaded in Loaded.ToArray())
				{
					Unload(loaded);
				}
			}
			SceneData data = new SceneData { handle = ++_nextHandle, name = sceneName, buildIndex = buildIndex, loaded = true };
			Scenes[data.handle] = data;
			Loaded.Add(data);
			if (mode == LoadSceneMode.Single || _activeHandle == 0)
			{
				ChangeActive(data.handle);
			}
			Building.Push(data.handle);
			try
			{
				Registered[buildIndex].Value();
			}
			finally
			{
				Building.Pop();
			}
		}

		private static void Unload(SceneData data)
		{
			if (!data.loaded)
			{
				return;
			}
			foreach (GameObject root in HeadlessPlayer.Roots)
			{
				if (root.sceneHandle == data.handle)
				{
					Object.DestroyImmediate(root);
				}
			}
			data.loaded = false;
			Loaded.Remove(data);
			if (_activeHandle == data.handle)
			{
				ChangeActive(Loaded.Count > 0 ? Loaded[0].handle : 0);
			}
		}

		private static void ChangeActive(int handle)
		{
			if (_activeHandle == handle)
			{
				return;
			}
			Scene previous = new Scene(_activeHandle);
			_activeHandle = handle;
			activeSceneChanged?.Invoke(previous, new Scene(handle));
		}
	}
}
