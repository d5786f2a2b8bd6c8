using System;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DraviBex.UI {
	/// <summary>
	/// The game's message box, shown as a dialog. A box that does not auto-hide stays up after a
	/// button press (and Escape leaves it alone) until its owner hides it.
	/// </summary>
	public class GenericMessageBoxScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private SpritesDatabase _spritesDatabase;

		[SerializeField]
		private Image _icon;
		[SerializeField]
		private TextMeshProUGUI _caption;
		[SerializeField]
		private TextMeshProUGUI _description;
		[SerializeField]
		private Button _buttonA;
		[SerializeField]
		private TextMeshProUGUI _buttonALabel;
		[SerializeField]
		private Button _buttonB;
		[SerializeField]
		private TextMeshProUGUI _buttonBLabel;

		private GenericMessageBoxDef _def;
		private bool _autoHide = true;

		public bool IsAutoHide {
			get { return _autoHide; }
		}

		public static GenericMessageBoxScreen Show(GenericMessageBoxDef def) {
			var gui = ContainerHolder.Container.Resolve<Gui>();
			var screen = gui.Show<GenericMessageBoxScreen>(GuiScreenType.Dialog);
			screen.Setup(def);
			return screen;
		}

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_buttonA.onClick.AddListener(OnButtonA);
			_buttonB.onClick.AddListener(OnButtonB);
		}

		public void SetAutoHide(bool autoHide) {
			_autoHide = autoHide;
		}

		public void OnButtonA() {
			Press(_def.ButtonAAction);
		}

		public void OnButtonB() {
			Press(_def.ButtonBAction);
		}

		private void Setup(GenericMessageBoxDef def) {
			_def = def;
			_autoHide = def.AutoHide;

			var hasIcon = !string.IsNullOrEmpty(def.Icon);
			_icon.gameObject.SetActiveFast(hasIcon);
			_icon.sprite = hasIcon ? _spritesDatabase.GetSprite(def.Icon) : null;

			_caption.gameObject.SetActiveFast(!string.IsNullOrEmpty(def.Caption));
			_caption.text = def.Caption ?? string.Empty;
			_description.text = def.Description ?? string.Empty;

			_buttonA.gameObject.SetActiveFast(!string.IsNullOrEmpty(def.ButtonALabel));
			_buttonALabel.text = def.ButtonALabel ?? string.Empty;
			_buttonB.gameObject.SetActiveFast(!string.IsNullOrEmpty(def.ButtonBLabel));
			_buttonBLabel.text = def.ButtonBLabel ?? string.Empty;
		}

		/// <summary>
		/// The box closes before the action runs, so an action may show the next message.
		/// </summary>
		private void Press(Action action) {
			if (_autoHide) {
				_gui.Close(gameObject);
			}
			if (action != null) {
				action();
			}
		}
	}
}
