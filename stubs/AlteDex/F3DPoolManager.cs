// Stand-in for Forge3D's F3DPoolManager (in the project's AlteDex namespace): the pools by name; the game's effects use "GeneratedPool".
using System.Collections.Generic;
using UnityEngine;

namespace AlteDex
{
	public class F3DPoolManager : MonoBehaviour
	{
		public static Dictionary<string, F3DPool> Pools = new Dictionary<string, F3DPool>
		{
			{ "GeneratedPool", new F3DPool() }
		};
	}
}
