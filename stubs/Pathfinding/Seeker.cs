// Stand-in for the A* Pathfinding Project's Seeker: with no navigation graph of the scene, a path is the straight line from start to end, handed back at once.
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public bool detailedGizmos;

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		Path path = new Path();
		path.vectorPath.Add(start);
		path.vectorPath.Add(end);
		if (callback != null)
		{
			callback(path);
		}
		return path;
	}
}
