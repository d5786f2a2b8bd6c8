using UnityEngine;

namespace DraviBex.UI {
	/// <summary>
	/// A tab page that redraws itself each time its tab is selected.
	/// </summary>
	public abstract class TabPage : MonoBehaviour, ITabPage {
		public virtual void SetActive(bool isActive) {
			if (isActive) {
				UpdatePage();
			}
		}

		public virtual void StopAnimations() {
		}

		protected abstract void UpdatePage();
	}
}
