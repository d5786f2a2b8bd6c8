using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// A team's score on the HUD: the number and a bar filled by it out of 100 (the modes give it as
	/// a percentage of the team's target).
	/// </summary>
	public class TeamPoints : MonoBehaviour {
		[SerializeField] private TextMeshProUGUI _points;
		[SerializeField] private Image _bar;

		public void SetPoints(int points) {
			_points.text = points.ToStringFast();
			_bar.fillAmount = Mathf.Clamp01(points / 100f);
		}
	}
}
