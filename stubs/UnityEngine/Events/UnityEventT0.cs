// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: Invoke calls each listener with the argument.
namespace UnityEngine.Events
{
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in Listeners())
			{
				listener(arg0);
			}
		}
	}
}
