using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Puts up the loading screen over everything before a scene change; Gui.IsLoading stays true
	/// until a TaskHideScreen&lt;LoadingScreen&gt; takes it down.
	/// </summary>
	public class TaskShowLoadingScreen : DraviBex.TaskQueueLib.Task {
		[Dependency]
		private Gui _gui;

		private readonly string _destination;

		/// <summary>
		/// destination names where the player is going: "Garage" or the battle scene.
		/// </summary>
		public TaskShowLoadingScreen(string destination) {
			_destination = destination;
		}

		public override void Run() {
			ContainerHolder.Container.BuildUp(this);
			Debug.Log("Loading " + _destination);
			_gui.ShowLoading<LoadingScreen>();
			OnComplete.Invoke(this);
		}
	}
}
