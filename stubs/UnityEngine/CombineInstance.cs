// Stand-in for Unity's UnityEngine.CombineInstance: a mesh to merge, with where it sits in the merged mesh.
namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }

		public Matrix4x4 transform { get; set; }
	}
}
