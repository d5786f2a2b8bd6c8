// Stand-in for Unity's UnityEngine.GUILayout: draws nothing; a button is clicked only when the host presses it.
namespace UnityEngine
{
	public static class GUILayout
	{
		// The host's part: the start of the label of the button the player presses in the next OnGUI pass.
		public static string Pressed { get; set; }

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		// True once, for the first button whose label starts with the pressed one.
		public static bool Button(string text)
		{
			if (Pressed == null || text == null || !text.StartsWith(Pressed, System.StringComparison.Ordinal))
			{
				return false;
			}
			Pressed = null;
			return true;
		}

		public static void Label(string text, GUIStyle style)
		{
		}

		public static void Space(float pixels)
		{
		}
	}
}
