using System;
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// Asks the player to confirm the deletion of their data; OnConfirm runs when they do.
	/// </summary>
	public class DeleteDataConfirmationScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;

		[SerializeField]
		private Button _confirmButton;
		[SerializeField]
		private Button _cancelButton;

		public Action OnConfirm;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_confirmButton.onClick.AddListener(Confirm);
			_cancelButton.onClick.AddListener(Cancel);
		}

		public void Confirm() {
			var onConfirm = OnConfirm;
			OnConfirm = null;
			_gui.Close(gameObject);
			if (onConfirm != null) {
				onConfirm();
			}
		}

		public void Cancel() {
			OnConfirm = null;
			_gui.Close(gameObject);
		}
	}
}
