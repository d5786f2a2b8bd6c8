using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DraviBex.UI {
	/// <summary>
	/// A screen with a row of menu buttons, one for each entry of _actions: the key is the caption's
	/// localization key, the value what the button does. CreateControls makes the buttons, in the
	/// order of _actions, from the button template.
	/// </summary>
	public class MenuScreenBase : MonoBehaviour {
		[SerializeField]
		private MenuButton _buttonTemplate;
		[SerializeField]
		private Transform _buttonsContainer;

		protected Dictionary<string, UnityAction> _actions;
		protected readonly List<MenuButton> _buttons = new List<MenuButton>();

		protected void CreateControls() {
			_buttonTemplate.gameObject.SetActive(false);
			foreach (var action in _actions) {
				var button = Instantiate(_buttonTemplate, _buttonsContainer, false);
				button.name = action.Key;
				button.gameObject.SetActive(true);
				button.SetCaption(action.Key);
				var onClick = action.Value;
				button.OnClickEvent = () => onClick();
				_buttons.Add(button);
			}
		}

		/// <summary>
		/// Takes every menu button out of its selected state.
		/// </summary>
		public void DetachMenuButtons() {
			for (int i = 0; i < _buttons.Count; i++) {
				_buttons[i].State = ButtonState.Normal;
			}
		}
	}
}
