// Stand-in for Unity's UnityEngine.RaycastHit: what a raycast hit; the stand-in's raycasts hit nothing.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Collider _collider;
		private float _distance;
		private Vector3 _point;

		public Collider collider
		{
			get { return _collider; }
		}

		public float distance
		{
			get { return _distance; }
		}

		public Vector3 point
		{
			get { return _point; }
		}

		public Transform transform
		{
			get { return _collider != null ? _collider.transform : null; }
		}
	}
}
