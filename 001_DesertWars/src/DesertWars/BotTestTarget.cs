using System;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// An editor-only point (tag "BotDebugTarget") that bots drive to instead of their own targets;
	/// it shows which bot goes to it.
	/// </summary>
	public class BotTestTarget : MonoBehaviour {
		[NonSerialized]
		public Transform Bot;

		private void OnDrawGizmos() {
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(transform.position, 1f);
			if (Bot != null) {
				Gizmos.DrawLine(transform.position, Bot.position);
			}
		}
	}
}
