using System;

namespace DraviBex.UI {
	/// <summary>
	/// What a GenericMessageBoxScreen shows: an icon (a sprite name), a caption, a text and up to two
	/// buttons. A button without a label is not shown. With AutoHide a button press also closes the
	/// box.
	/// </summary>
	public class GenericMessageBoxDef {
		public string Icon;
		public string Caption;
		public string Description;
		public string ButtonALabel;
		public Action ButtonAAction;
		public string ButtonBLabel;
		public Action ButtonBAction;
		public bool AutoHide = true;
	}
}
