// Stand-in for Unity UI's CanvasScaler: holds how a canvas scales with the screen; headless nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField]
		private float m_MatchWidthOrHeight;

		/// <summary>0 scales with the screen's width, 1 with its height.</summary>
		public float matchWidthOrHeight
		{
			get { return m_MatchWidthOrHeight; }
			set { m_MatchWidthOrHeight = value; }
		}
	}
}
