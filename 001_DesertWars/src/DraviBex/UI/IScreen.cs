namespace DraviBex.UI {
	/// <summary>
	/// A screen that wants to hear from Gui when it is shown and hidden.
	/// </summary>
	public interface IScreen {
		void OnScreenEvent(ScreenEvent evt);
	}
}
