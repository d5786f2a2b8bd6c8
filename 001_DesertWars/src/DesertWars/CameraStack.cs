using System.Collections.Generic;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The cameras shown over the menu's main camera, the last pushed on top.
	/// </summary>
	public class CameraStack {
		private readonly List<Camera> _cameras = new List<Camera>();

		public void Push(Camera camera) {
			_cameras.Remove(camera);
			_cameras.Add(camera);
		}

		public void RemoveCamera(Camera camera) {
			_cameras.Remove(camera);
		}
	}
}
