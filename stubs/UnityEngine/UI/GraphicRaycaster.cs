// Stand-in for Unity UI's GraphicRaycaster: lets a canvas's graphics receive pointer input while enabled; headless there is no pointer.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
	}
}
