/*
 * Shows exactly one dot out of an array, chosen from the scrollbar's value. Only the first dot is
 * visible at start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Scrollbar))]
public class DotScrollbar : MonoBehaviour
{
	[SerializeField]
	private Image[] _dots;

	private Scrollbar _scrollbar;
	private int _currentIdx;

	private void Awake()
	{
		_scrollbar = GetComponent<Scrollbar>();
		_scrollbar.onValueChanged.AddListener(OnValueChanged);

		for (int i = 0; i < _dots.Length; i++)
		{
			_dots[i].enabled = i == 0;
		}
	}

	private void OnDestroy()
	{
		_scrollbar.onValueChanged.RemoveAllListeners();
	}

	private void OnValueChanged(float value)
	{
		// The value is scaled by 10, truncated, then divided by 3 in integers: 0 to 0.29 picks dot
		// 0, 0.3 picks 1, 0.65 picks 2, and 0.9 to 1 picks 3. That index is then clamped to the
		// last dot.
		_currentIdx = (int) (value * 10f) / 3;

		if (_currentIdx >= _dots.Length)
		{
			_currentIdx = _dots.Length - 1;
		}

		for (int i = 0; i < _dots.Length; i++)
		{
			_dots[i].enabled = i == _currentIdx;
		}
	}
}
