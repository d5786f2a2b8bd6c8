// Stand-in for Unity's UnityEngine.Physics: there is no physics world here, so casts and overlaps find nothing.
namespace UnityEngine
{
	/// <summary>
	/// Gives fixed physics answers; gravity here is a constant with no setter, unlike Unity's,
	/// which scripts can set.
	/// </summary>
	public static class Physics
	{
		public static Vector3 gravity
		{
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
		}

		public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask)
		{
			return 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			hitInfo = default(RaycastHit);
			return false;
		}

		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return 0;
		}
	}
}
