// Stand-in for Unity UI's UIBehaviour: the base of the UI components, giving them overridable enable and disable hooks.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}
	}
}
