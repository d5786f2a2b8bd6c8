// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public abstract class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour is not null)
				{
					Lifecycle.Refresh(behaviour);
				}
			}
		}
	}
}
