namespace DraviBex.UI {
	/// <summary>
	/// What Gui tells an IScreen about its visibility.
	/// </summary>
	public enum ScreenEvent {
		WillAppear,
		DidDisappear
	}
}
