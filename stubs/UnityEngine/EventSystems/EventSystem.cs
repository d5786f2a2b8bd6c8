// Stand-in for Unity UI's EventSystem: the scene's input hub; headless there is no pointer, so nothing is ever under it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		// The enabled event systems in the order they were enabled; the first one is current.
		private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

		/// <summary>The first enabled event system, or null while none is enabled.</summary>
		public static EventSystem current
		{
			get { return s_Enabled.Count > 0 ? s_Enabled[0] : null; }
		}

		/// <summary>Headless there is no pointer, so it is over no object.</summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_Enabled.Add(this);
		}

		protected override void OnDisable()
		{
			s_Enabled.Remove(this);
			base.OnDisable();
		}
	}
}
