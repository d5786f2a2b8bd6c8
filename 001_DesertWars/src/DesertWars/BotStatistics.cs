using System.Collections.Generic;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// In the editor, counts the kills of the battle by who made them (bots or players, and on
	/// whom) and logs the count when the battle's game mode goes away.
	/// </summary>
	public class BotStatistics : MonoBehaviour {
		private readonly Dictionary<string, int> _kills = new Dictionary<string, int>();

		private void OnEnable() {
			CarScript.CarDeath += OnCarDeath;
		}

		private void OnDisable() {
			CarScript.CarDeath -= OnCarDeath;
		}

		private void OnCarDeath(int killerViewId, CarScript victim) {
			var killer = CarScript.GetByViewId(killerViewId);
			string key = (killer == null ? "unknown" : killer.IsBot ? "bot" : "player") + " kills " + (victim.IsBot ? "bot" : "player");
			int count;
			_kills.TryGetValue(key, out count);
			_kills[key] = count + 1;
		}

		private void OnDestroy() {
			foreach (var pair in _kills) {
				Debug.Log("BotStatistics: " + pair.Key + ": " + pair.Value);
			}
		}
	}
}
