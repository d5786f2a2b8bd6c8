// Stand-in for Unity's UnityEngine.ContactPoint: a point where two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		// The host's part: where the two touch, and the surface's normal there.
		public ContactPoint(Vector3 point, Vector3 normal)
		{
			this.point = point;
			this.normal = normal;
		}

		public Vector3 normal { get; }

		public Vector3 point { get; }
	}
}
