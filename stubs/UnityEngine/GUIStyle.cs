// Stand-in for Unity's UnityEngine.GUIStyle: a style of the immediate-mode GUI; keeps what is set on it.
namespace UnityEngine
{
	public class GUIStyle
	{
		private readonly GUIStyleState _normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(string styleName)
		{
		}

		public int fontSize { get; set; }

		public GUIStyleState normal
		{
			get { return _normal; }
		}
	}
}
