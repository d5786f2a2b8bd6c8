// Stand-in for Unity UI's HorizontalLayoutGroup: a row layout.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
