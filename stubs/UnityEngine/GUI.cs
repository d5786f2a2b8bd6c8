// Stand-in for Unity's UnityEngine.GUI: the immediate-mode GUI's colour; nothing is drawn.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
	}
}
