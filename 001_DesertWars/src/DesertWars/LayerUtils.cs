using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Layer helpers.
	/// </summary>
	public static class LayerUtils {

		/// <summary>
		/// Whether the layer is one of the mask's layers.
		/// </summary>
		public static bool IsIntersect(LayerMask mask, int layer) {
			return (mask & (1 << layer)) != 0;
		}
	}
}
