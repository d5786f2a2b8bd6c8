/*
 * Drives a fill bar with a points label and reveals milestone objects as the value passes the
 * thresholds in _steps, where _stepsObjects[i] belongs to _steps[i]. Disabling the component
 * resets the bar and hides every milestone object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	public class ProgressBarWithSteps : MonoBehaviour
	{
		[SerializeField]
		private Image _bg;

		[SerializeField]
		private Image _slider;

		[SerializeField]
		private TextMeshProUGUI _points;

		[SerializeField]
		private int[] _steps = new int[3]
		{
			40,
			70,
			100
		};

		[SerializeField]
		private List<GameObject> _stepsObjects;

		public float MinValue;

		public float MaxValue = 100f;

		private int currentStep;

		private float _sliderValue;

		public float SliderValue
		{
			get
			{
				return _sliderValue;
			}
			set
			{
				_sliderValue = value;
				// The fill ignores MinValue and divides by MaxValue, which OnValidate keeps
				// non-zero in the editor.
				_slider.fillAmount = value / MaxValue;
				_points.text = StringCache.ToStringFast((int)value);
				// At most one step unlocks per assignment. With steps 40, 70 and 100, jumping from
				// 0 to 100 reveals only the first, and each later assignment of 70 or more reveals
				// one more.
				if (currentStep < _steps.Length && value >= _steps[currentStep])
				{
					UnlockStep(currentStep);
					currentStep++;
				}
			}
		}

		public void Reset()
		{
			currentStep = 0;
			_sliderValue = MinValue;
			_slider.fillAmount = MinValue / MaxValue;
			_stepsObjects.ForEach(delegate(GameObject x)
			{
				x.SetActiveFast(false);
			});
		}

		[ContextMenu("BlinkLast")]
		public void BlinkLastStepIfMaxReached()
		{
			if (!(_slider.fillAmount < 1f))
			{
				GameObject gameObject = _stepsObjects.Last();
				gameObject.SetActiveFast(false);
				gameObject.SetActiveFast(true);
			}
		}

		private void OnDisable()
		{
			Reset();
		}

		private void OnValidate()
		{
			if (MaxValue == 0f)
			{
				throw new DivideByZeroException("MaxValue cant be null");
			}
		}

		private void UnlockStep(int step)
		{
			_stepsObjects[step].SetActive(true);
		}
	}
}
