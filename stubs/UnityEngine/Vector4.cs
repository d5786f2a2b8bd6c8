// Stand-in for Unity's UnityEngine.Vector4: four floats, as material vector properties hold them.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;
	}
}
