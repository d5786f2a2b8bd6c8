/*
 * Counts down from StartingTime in whole seconds shown as text, then deactivates the object.
 * Update drains a radial fill smoothly over the same span. StartingTime must be set before the
 * object is enabled, because OnEnable copies it. WaitForever stops the countdown from starting and
 * hides the circle.
 */
using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimer : MonoBehaviour
{
	[SerializeField]
	private Image _slider;
	[SerializeField]
	private TextMeshProUGUI _timer;
	[SerializeField]
	private GameObject _circle;
	[SerializeField]
	private bool _autoStart = true;
	
	private int _currentTime;
	private float _currentSliderValue;
	
	private int _startingTime = 10;
	public int StartingTime
	{
		get { return _startingTime; }
		set { _startingTime = value; }
	}

	public bool WaitForever;

	private StringBuilder _stringBuilder = new StringBuilder();

	private void OnEnable()
	{
		_stringBuilder.Length = 0;
		_timer.SetText(_stringBuilder.Append(string.Empty));
		_slider.fillAmount = 0f;
		_currentTime = StartingTime;
		_currentSliderValue = StartingTime;

		if (_autoStart && !WaitForever)
		{
			// Deactivating the object at the end stops the coroutine, and the next OnEnable starts
			// a fresh one.
			StartCoroutine(Tick());
		}
	}

	private IEnumerator Tick()
	{
		while (_currentTime > 0)
		{
			_stringBuilder.Length = 0;
			_stringBuilder.Append(_currentTime);
			_timer.SetText(_stringBuilder);
			_currentTime--;
			yield return new WaitForSeconds(1);
		}
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!_autoStart)
		{
			return;
		}
		
		if (WaitForever)
		{
			_circle.SetActiveFast(false);
			return;
		}

		_currentSliderValue -= Time.deltaTime;
		// The fill rises from 0 to 1 as time runs out: with StartingTime 10 and 5 seconds left it
		// is 0.5. InverseLerp clamps the result once the value goes below zero.
		_slider.fillAmount = Mathf.InverseLerp(StartingTime, 0f, _currentSliderValue);
	}
}
