using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Puts a HUD widget (health bar, target marker, offscreen indicator) for this object on the
	/// screen: the widget is made from its prefab under a HUD container and its AlignToWorldObject
	/// follows this object. One widget at a time.
	/// </summary>
	public class Widget3dSpawner : MonoBehaviour {
		[SerializeField]
		private GameObject _widgetPrefab;

		/// <summary>
		/// What the widget follows; this object when not set.
		/// </summary>
		[SerializeField]
		private Transform _target;

		public GameObject Widget { get; private set; }

		/// <summary>
		/// Spawns the widget under the HUD's labels container.
		/// </summary>
		public void ForceSpawn() {
			ForceSpawn(ContainerHolder.Container.Resolve<HUD>().hudLabels);
		}

		public void ForceSpawn(Transform parent) {
			if (Widget != null) {
				return;
			}

			Widget = Instantiate(_widgetPrefab, parent, false);
			var aligner = Widget.GetComponent<AlignToWorldObject>();
			if (aligner != null) {
				aligner.Target = _target != null ? _target : transform;
			}
			Widget.SetActive(true);
		}

		public void ForceDestroy() {
			if (Widget != null) {
				Destroy(Widget);
				Widget = null;
			}
		}
	}
}
