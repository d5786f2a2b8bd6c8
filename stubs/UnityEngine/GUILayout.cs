// Stand-in for Unity's UnityEngine.GUILayout: draws nothing, and no button is ever clicked.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static bool Button(string text)
		{
			return false;
		}

		public static void Label(string text, GUIStyle style)
		{
		}

		public static void Space(float pixels)
		{
		}
	}
}
