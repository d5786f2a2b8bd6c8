// Stand-in for Unity's UnityEngine.MeshRenderer: draws nothing.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
