// Stand-in for the A* Pathfinding Project's Pathfinding.SimpleSmoothModifier: its settings only; a straight path has nothing to smooth.
using UnityEngine;

namespace Pathfinding
{
	public class SimpleSmoothModifier : MonoBehaviour
	{
		public enum SmoothType
		{
			Simple,
			Bezier,
			OffsetSimple,
			CurvedNonuniform
		}

		public SmoothType smoothType = SmoothType.Simple;

		public float offset = 0.2f;
	}
}
