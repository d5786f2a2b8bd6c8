// Stand-in for Unity UI's LayoutGroup: the base of the components that arrange their children; headless nothing is laid out, so it holds the settings only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		private RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		/// <summary>Measures the children vertically; headless there are no sizes to measure.</summary>
		public virtual void CalculateLayoutInputVertical()
		{
		}
	}
}
