/*
 * Fills a compact badge tile with an icon, background, count and points, and can copy itself as a
 * sibling for lists of badges. The count badge and its background appear only for counts above
 * one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class BadgeItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _countText;
        [SerializeField] private TextMeshProUGUI _pointsText;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _countImageBG;
        [SerializeField] private Image _background;

        public void ApplyBadge(Sprite icon, Sprite background, int count, int points)
        {
            _countText.text = StringCache.ToStringFast(count);
            // Both count visuals are hidden when count is 0 or 1; for example count 3 shows "3".
            _countImageBG.enabled = _countText.enabled = count > 1;

            // TextMeshPro formats the points as "+{0}", so 25 shows "+25".
            _pointsText.SetText("+{0}", points);

            _icon.sprite = icon;
            _background.sprite = background;
        }

        public BadgeItem Clone()
        {
            // The copy is placed under the same parent, so it joins the same layout as this item.
            return Instantiate<BadgeItem>(this, transform.parent);
        }
    }
}
