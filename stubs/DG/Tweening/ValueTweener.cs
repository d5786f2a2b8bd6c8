// Part of the DOTween stand-in: the tweener that reads its start value through a getter on start and writes each step through a setter.
using System;

namespace DG.Tweening
{
	internal sealed class ValueTweener<T> : Tweener
	{
		private readonly DOGetter<T> _getter;
		private readonly DOSetter<T> _setter;
		private readonly T _endValue;
		// Gives the value a fraction (0 to 1, eased) of the way from the start to the end value.
		private readonly Func<T, T, float, T> _interpolate;
		private T _startValue;

		internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> interpolate)
		{
			this.target = target;
			_getter = getter;
			_setter = setter;
			_endValue = endValue;
			this.duration = duration < 0f ? 0f : duration;
			_interpolate = interpolate;
		}

		protected override void Startup()
		{
			_startValue = _getter();
		}

		protected override void Apply(float time, int loop)
		{
			_setter(_interpolate(_startValue, _endValue, EasedFraction(time)));
		}
	}
}
