// Stand-in for Unity UI's AbstractEventData: the base of the data passed to event handlers.
namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
	}
}
