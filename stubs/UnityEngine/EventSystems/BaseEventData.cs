// Stand-in for Unity UI's BaseEventData: event data without a pointer.
namespace UnityEngine.EventSystems
{
	public class BaseEventData : AbstractEventData
	{
	}
}
