// Stand-in for Unity's UnityEngine.Gradient: a colour gradient, passed to particle settings and kept there.
namespace UnityEngine
{
	[System.Serializable]
	public class Gradient
	{
	}
}
