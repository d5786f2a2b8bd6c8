// Stand-in for Unity's UnityEngine.RectOffset: the padding of a layout group.
namespace UnityEngine
{
	public class RectOffset
	{
		public int top { get; set; }
	}
}
