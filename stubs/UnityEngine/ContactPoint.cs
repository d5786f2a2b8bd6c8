// Stand-in for Unity's UnityEngine.ContactPoint: a point where two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 normal { get; }

		public Vector3 point { get; }
	}
}
