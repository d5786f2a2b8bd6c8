// Stand-in for Unity UI's PointerEventData: the data of a pointer event, passed to IPointerClickHandler.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
	}
}
