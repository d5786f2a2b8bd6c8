// Stand-in for Unity's UnityEngine.Mesh: a blank mesh (the game's models are not part of the source) with empty bounds; merging blank meshes gives a blank mesh.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds
		{
			get { return default(Bounds); }
		}

		// Blank meshes hold nothing to merge.
		public void CombineMeshes(CombineInstance[] combine)
		{
		}
	}
}
