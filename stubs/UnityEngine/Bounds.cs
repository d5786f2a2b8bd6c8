// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box by centre and size.
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 _center;
		private Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		public Vector3 size
		{
			get { return _extents * 2f; }
		}

		public Vector3 extents
		{
			get { return _extents; }
		}
	}
}
