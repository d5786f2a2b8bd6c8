namespace DraviBex.UI {
	/// <summary>
	/// Shows a one-button message in the generic message box.
	/// </summary>
	public static class MessageBoxScreen {
		public static void Show(MessageBoxDef def) {
			GenericMessageBoxScreen.Show(new GenericMessageBoxDef {
				Caption = def.Caption,
				Description = def.Description,
				ButtonALabel = def.ButtonALabel,
				ButtonAAction = def.ButtonAAction
			});
		}
	}
}
