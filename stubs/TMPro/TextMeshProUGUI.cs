// Stand-in for TextMesh Pro's TextMeshProUGUI: the UI text component, a TMP_Text holder.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
