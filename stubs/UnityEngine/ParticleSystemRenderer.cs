// Stand-in for Unity's UnityEngine.ParticleSystemRenderer: draws nothing.
namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer
	{
	}
}
