// Stand-in for the A* Pathfinding Project's Pathfinding.Path: a found path as its list of points.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();

		public bool error;
	}
}
