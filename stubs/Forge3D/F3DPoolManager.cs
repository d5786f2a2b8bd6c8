// Stand-in for Forge3D's F3DPoolManager: the pools by name; the game's effects use "GeneratedPool".
using System.Collections.Generic;
using UnityEngine;

namespace Forge3D
{
	public class F3DPoolManager : MonoBehaviour
	{
		public static Dictionary<string, F3DPool> Pools = new Dictionary<string, F3DPool>
		{
			{ "GeneratedPool", new F3DPool() }
		};
	}
}
