// Stand-in for Unity's UnityEngine.LayerMask: layer bit masks and the table of layer names.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers; the project's own layers take free slots (8 .. 31) the first time they are named,
		// as if the project's settings had defined them.
		private static readonly string[] Names = CreateNames();

		private int _mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask._mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask._mask = intVal;
			return mask;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= Names.Length)
			{
				return string.Empty;
			}
			return Names[layer] ?? string.Empty;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int index = Array.IndexOf(Names, layerName);
			if (index != -1)
			{
				return index;
			}
			for (int i = 8; i < Names.Length; i++)
			{
				if (Names[i] == null)
				{
					Names[i] = layerName;
					return i;
				}
			}
			return -1;
		}

		private static string[] CreateNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}
	}
}
