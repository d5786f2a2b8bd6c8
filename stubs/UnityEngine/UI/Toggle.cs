// Stand-in for Unity UI's Toggle: holds an on/off state and reports each change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private bool m_IsOn;

		[SerializeField]
		private ToggleEvent m_OnValueChanged = new ToggleEvent();

		/// <summary>Whether the toggle is on; a change is reported.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}

				m_IsOn = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public ToggleEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}
	}
}
