using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars {
	/// <summary>
	/// Shown while a scene loads; the task loading it gives the progress (0 to 1) through
	/// GetProgress.
	/// </summary>
	public class LoadingScreen : MonoBehaviour {
		[SerializeField]
		private Image _progressBar;
		[SerializeField]
		private TextMeshProUGUI _progressText;

		public Func<float> GetProgress;

		private void Update() {
			if (GetProgress == null) {
				return;
			}

			var progress = Mathf.Clamp01(GetProgress());
			_progressBar.fillAmount = progress;
			_progressText.SetText(Mathf.RoundToInt(progress * 100f) + "%");
		}
	}
}
