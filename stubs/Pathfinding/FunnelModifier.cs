// Stand-in for the A* Pathfinding Project's Pathfinding.FunnelModifier: its settings only; a straight path has no corners to pull tight.
using UnityEngine;

namespace Pathfinding
{
	public class FunnelModifier : MonoBehaviour
	{
		public bool unwrap = true;
	}
}
