// Stand-in for Unity UI's IPointerClickHandler: implemented by components that react to a click on them.
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
