// Stand-in for Unity's UnityEngine.Events.UnityEvent: Invoke calls each listener in the order they were added.
namespace UnityEngine.Events
{
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Remove(call);
		}

		public void Invoke()
		{
			foreach (UnityAction listener in Listeners())
			{
				listener();
			}
		}
	}
}
