/*
 * One language list entry holding its label, button and locale. SetSelected colors the marker and
 * label with _colors[1] when selected and _colors[0] otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour
{
    [SerializeField] 
    public TextMeshProUGUI Name;

    [SerializeField]
    public Button Button;

    [SerializeField]
    private Image _selected;

    [SerializeField]
    private Color[] _colors;

    public int LanguageId;

    public string Language;

    public void SetSelected(bool isSelected)
    {
        _selected.color = _colors[isSelected ? 1 : 0];
        Name.color = _colors[isSelected ? 1 : 0];
    }
}
