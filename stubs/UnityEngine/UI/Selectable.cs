// Stand-in for Unity UI's Selectable: the base of the controls; holds whether they are interactable and reports state changes to DoStateTransition.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Pressed,
			Selected,
			Disabled
		}

		[SerializeField]
		private bool m_Interactable = true;

		[SerializeField]
		private Graphic m_TargetGraphic;

		/// <summary>Whether the control accepts input; a change moves it to its new state.</summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}

				m_Interactable = value;
				DoStateTransition(currentSelectionState, false);
			}
		}

		/// <summary>The graphic that shows the state; until one is set, the Graphic on the same object, as the editor assigns when the control is added.</summary>
		public Graphic targetGraphic
		{
			get
			{
				if (m_TargetGraphic == null)
				{
					m_TargetGraphic = GetComponent<Graphic>();
				}

				return m_TargetGraphic;
			}
			set { m_TargetGraphic = value; }
		}

		/// <summary>Headless no pointer hovers or presses a control, so it is Normal, or Disabled while not interactable.</summary>
		protected SelectionState currentSelectionState
		{
			get { return m_Interactable ? SelectionState.Normal : SelectionState.Disabled; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			DoStateTransition(currentSelectionState, true);
		}

		/// <summary>Shows a state; headless there is nothing to tint, so subclasses that show states themselves override it.</summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
		}
	}
}
