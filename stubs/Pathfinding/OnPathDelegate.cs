// Stand-in for the A* Pathfinding Project's Pathfinding.OnPathDelegate: the callback that gets a path once it is found.
namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);
}
