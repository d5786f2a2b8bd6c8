/*
 * Fills one badge info row with a name, description, point count, icon and background sprite,
 * converting the points to text through StringCache.ToStringFast.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class BadgeInfoItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _points;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;

        public void ApplyBadge(Sprite icon, Sprite background, string name, int points, string description)
        {
            _name.text = name;
            _description.text = description;
            _points.text = StringCache.ToStringFast(points);

            _icon.sprite = icon;
            _background.sprite = background;
        }
    }
}
