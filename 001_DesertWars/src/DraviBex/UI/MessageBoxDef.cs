using System;

namespace DraviBex.UI {
	/// <summary>
	/// A one-button message: caption, text and the button's label and action.
	/// </summary>
	public class MessageBoxDef {
		public string Caption;
		public string Description;
		public string ButtonALabel;
		public Action ButtonAAction;
	}
}
