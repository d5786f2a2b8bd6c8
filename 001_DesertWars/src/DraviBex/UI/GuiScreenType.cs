namespace DraviBex.UI {
	/// <summary>
	/// The layer a screen is shown on. Screens replace one another and keep a history; dialogs,
	/// overlays and tooltips stack above the screens; backgrounds sit behind them.
	/// </summary>
	public enum GuiScreenType {
		Screen,
		Dialog,
		Overlay,
		Tooltip,
		Background
	}
}
