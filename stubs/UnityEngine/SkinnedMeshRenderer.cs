// Stand-in for Unity's UnityEngine.SkinnedMeshRenderer: draws nothing; keeps its mesh and bounds.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		public Bounds localBounds { get; set; }
	}
}
