// Stand-in for Unity's UnityEngine.Projector: projects nothing.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
	}
}
