// Stand-in for Unity's UnityEngine.Light: lights nothing; keeps its intensity.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
