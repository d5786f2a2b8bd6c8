// Stand-in for Unity's UnityEngine.GUILayoutOption: a layout option of the immediate-mode GUI.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
	}
}
