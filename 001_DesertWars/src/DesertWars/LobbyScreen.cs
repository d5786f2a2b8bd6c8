/*
 * Awake fills Gui and LevelInitializer from the shared container before wiring the buttons, so a
 * click never finds them unset; Play asks LevelInitializer to load the level, and Close asks Gui
 * to hide this object.
 */
using DraviBex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// The dialog before a battle: play the battle, or close.
	/// </summary>
	public class LobbyScreen : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private LevelInitializer _levelInitializer;

		[SerializeField]
		private Button _playButton;
		[SerializeField]
		private Button _closeButton;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_playButton.onClick.AddListener(Play);
			_closeButton.onClick.AddListener(Close);
		}

		public void Play() {
			_levelInitializer.LoadLevel();
		}

		public void Close() {
			_gui.Hide(gameObject, false);
		}
	}
}
