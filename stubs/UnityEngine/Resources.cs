// Stand-in for Unity's UnityEngine.Resources: text from the host's folder, prefabs from its builders, blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Func<GameObject>> Builders = new Dictionary<string, Func<GameObject>>();
		private static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		// The host's part: the folder that plays the role of the game's Resources folders.
		public static string Root { get; set; }

		// The host's part: how to build the prefab at that path. It is built once, the first time it is loaded,
		// with the life cycle suspended: a template outside every scene that gets no Awake, OnEnable or Start.
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			Builders[path] = build;
			Prefabs.Remove(path);
		}

		// The prefab at that path, or else the text file; null when there is neither.
		public static Object Load(string path)
		{
			GameObject prefab = Prefab(path);
			if (prefab is not null)
			{
				return prefab;
			}
			return Text(path);
		}

		// A GameObject or a component: the registered prefab (or its component); a TextAsset: the file
		// <Root>/<path>.<any extension>; any other asset type: a blank placeholder of that type, the same one each time.
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
			{
				return (T)Load(path);
			}
			if (typeof(Component).IsAssignableFrom(typeof(T)))
			{
				GameObject prefab = Prefab(path);
				return prefab is null ? null : prefab.GetComponent<T>();
			}
			if (typeof(T) == typeof(TextAsset))
			{
				return (T)(Object)Text(path);
			}
			return (T)Placeholder(typeof(T), path);
		}

		// Nothing is held that could be freed: done on the next frame.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation(null);
		}

		private static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (Prefabs.TryGetValue(path, out prefab))
			{
				return prefab;
			}
			Func<GameObject> build;
			if (!Builders.TryGetValue(path, out build))
			{
				return null;
			}
			HeadlessPlayer.Suspend();
			try
			{
				prefab = build();
			}
			finally
			{
				HeadlessPlayer.Resume();
			}
			Prefabs[path] = prefab;
			return prefab;
		}

		// Paths are matched without regard to case, as in Unity.
		private static TextAsset Text(string path)
		{
			if (string.IsNullOrEmpty(Root) || !Directory.Exists(Root))
			{
				return null;
			}
			string folder = Root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && folder != null; i++)
			{
				folder = Match(Directory.GetDirectories(folder), parts[i], Path.GetFileName);
			}
			string file = folder == null ? null : Match(Directory.GetFiles(folder), parts[parts.Length - 1], Path.GetFileNameWithoutExtension);
			if (file == null)
			{
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		private static string Match(string[] entries, string name, Func<string, string> nameOf)
		{
			Array.Sort(entries, StringComparer.Ordinal);
			string match = Array.Find(entries, entry => string.Equals(nameOf(entry), name, StringComparison.Ordinal));
			return match ?? Array.Find(entries, entry => string.Equals(nameOf(entry), name, StringComparison.OrdinalIgnoreCase));
		}

		internal static Object Placeholder(Type type, string path)
		{
			string key = type.FullName + ":" + path;
			Object asset;
			if (!Assets.TryGetValue(key, out asset) || Object.IsNull(asset))
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = Path.GetFileName(path);
				Assets[key] = asset;
			}
			return asset;
		}
	}
}
