// Stand-in for Unity UI's BaseRaycaster: the base of the components that find what lies under a pointer.
namespace UnityEngine.EventSystems
{
	public abstract class BaseRaycaster : UIBehaviour
	{
	}
}
