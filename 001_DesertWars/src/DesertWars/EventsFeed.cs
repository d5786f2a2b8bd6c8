using System.Collections;
using System.Collections.Generic;
using DraviBex.Localization;
using TMPro;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// The HUD's line announcing the local player's feats (kill, ram, long-range kill ...): the
	/// text of "feed_" + the event, with the count put in where the text has a place for it,
	/// shown for ShowTime seconds.
	/// </summary>
	public class EventsFeed : MonoBehaviour {
		/// <summary>
		/// The weapon types whose kills near their longest reach count as long-range kills.
		/// </summary>
		public static readonly List<F3DFXType> RANGEKILL_WEAPONS = new List<F3DFXType> { F3DFXType.EXPLOSION };

		private const float ShowTime = 2f;

		[Dependency] private LocalizationData _localizationData;

		[SerializeField] private TextMeshProUGUI _text;

		private Coroutine _hideRoutine;

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_text.SetText(string.Empty);
		}

		public void SetEvent(EventType type, int count = 0) {
			_text.SetText(string.Format(_localizationData.Get("feed_" + type), count));
			if (_hideRoutine != null) {
				StopCoroutine(_hideRoutine);
				_hideRoutine = null;
			}
			if (gameObject.activeInHierarchy) {
				_hideRoutine = StartCoroutine(Hide());
			}
		}

		private IEnumerator Hide() {
			yield return new WaitForSeconds(ShowTime);
			_text.SetText(string.Empty);
			_hideRoutine = null;
		}
	}
}
