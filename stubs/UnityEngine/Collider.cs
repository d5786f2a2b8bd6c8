// Stand-in for Unity's UnityEngine.Collider: there is no physics here; it keeps the values set on it.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }
	}
}
