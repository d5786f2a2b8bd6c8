using System.Collections.Generic;
using DraviBex.Localization;
using DraviBex.SharedLogic.Modules;
using DraviBex.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars {
	/// <summary>
	/// Explains the badges collected in a battle: each one's name, what it is given for, and the
	/// points it brought.
	/// </summary>
	public class BadgesHintPopup : MonoBehaviour {
		[Dependency]
		private Gui _gui;
		[Dependency]
		private LocalizationData _localizationData;
		[Dependency]
		private SpritesDatabase _spritesDatabase;
		[Dependency]
		private Dictionary<string, BadgeDef> _badgesDict;

		[SerializeField]
		private BadgeInfoItem _badgeInfoPrefab;

		private readonly List<BadgeInfoItem> _items = new List<BadgeInfoItem>();

		private void Awake() {
			ContainerHolder.Container.BuildUp(this);
			_badgeInfoPrefab.gameObject.SetActive(false);
		}

		/// <summary>
		/// The badges by id, with the times each was collected.
		/// </summary>
		public void ShowBadges(Dictionary<string, int> badges) {
			var index = 0;
			foreach (var badge in badges) {
				if (index == _items.Count) {
					var newItem = Instantiate(_badgeInfoPrefab, _badgeInfoPrefab.transform.parent);
					newItem.transform.localScale = Vector3.one;
					_items.Add(newItem);
				}

				var def = _badgesDict[badge.Key];
				var item = _items[index++];
				item.gameObject.SetActive(true);
				// The background shows the count, from 1 to 5, as the battle results do.
				item.ApplyBadge(_spritesDatabase.GetSprite(def.Icon),
					_spritesDatabase.GetSprite("event_bg_" + Mathf.Clamp(badge.Value, 1, 5)),
					_localizationData.Get("badge_" + def.Id),
					def.Points * badge.Value,
					_localizationData.Get("badge_" + def.Id + "_desc"));
			}

			for (var i = index; i < _items.Count; i++) {
				_items[i].gameObject.SetActive(false);
			}
		}

		public void Close() {
			_gui.Close(gameObject);
		}
	}
}
