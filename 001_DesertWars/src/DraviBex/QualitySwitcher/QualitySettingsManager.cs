using System;
using UnityEngine;

namespace DraviBex.QualitySwitcher {
	/// <summary>
	/// The graphics quality level (a QualityLevel as an int) that the game's effects follow. The
	/// player's choice is kept in the prefs; until there is one the default level is used.
	/// </summary>
	public class QualitySettingsManager {
		public enum QualityLevel {
			Low,
			Medium,
			High
		}

		private const string QualityPrefsKey = "QualityLevel";
		private const QualityLevel DefaultQuality = QualityLevel.High;

		private int _currentQuality;

		/// <summary>
		/// Raised with the new level when it changes.
		/// </summary>
		public event Action<int> OnChangeQuality;

		public QualitySettingsManager() {
			_currentQuality = PlayerPrefs.GetInt(QualityPrefsKey, (int) DefaultQuality);
		}

		public int CurrentQuality {
			get { return _currentQuality; }
		}

		public void SetQualityByUserChoice(int level) {
			level = Mathf.Clamp(level, (int) QualityLevel.Low, (int) QualityLevel.High);
			PlayerPrefs.SetInt(QualityPrefsKey, level);
			PlayerPrefs.Save();
			if (level == _currentQuality) {
				return;
			}
			_currentQuality = level;
			if (OnChangeQuality != null) {
				OnChangeQuality(level);
			}
		}
	}
}
