// Stand-in for Unity UI's IEventSystemHandler: the marker of every event handler interface.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}
}
