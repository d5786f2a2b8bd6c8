// Stand-in for Unity's UnityEngine.Ray: an origin and a unit direction.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 _origin;
		private Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			_origin = origin;
			_direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance)
		{
			return _origin + _direction * distance;
		}
	}
}
