// Stand-in for Unity's UnityEngine.Shader: a shader by name (nothing is drawn) and the ids of property names.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
		private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		// The same blank shader for a name each time.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				Shaders[name] = shader;
			}
			return shader;
		}

		// A stable id per property name, from 1 up in the order the names are first asked for.
		public static int PropertyToID(string name)
		{
			int id;
			if (!Ids.TryGetValue(name, out id))
			{
				id = Ids.Count + 1;
				Ids[name] = id;
			}
			return id;
		}
	}
}
