namespace DraviBex.UI {
	/// <summary>
	/// A page of a TabPanel, told when its tab is selected or left.
	/// </summary>
	public interface ITabPage {
		void SetActive(bool isActive);
		void StopAnimations();
	}
}
