// Stand-in for DOTween's Sequence: a timeline of nested tweens and callbacks at set positions, moved as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		// One entry of the timeline: a nested tween or a callback, at a position in seconds.
		private sealed class Item
		{
			internal float position;
			internal Tween tween;
			internal TweenCallback callback;
			internal bool fired;
		}

		// Kept in order of position; entries at the same position keep the order they were added in.
		private readonly List<Item> _items = new List<Item>();
		// Where the last tween or callback was placed; Join places the next one there too.
		private float _lastInsertPosition;
		// The loop whose state was last applied, to rewind the entries when a new loop begins.
		private int _appliedLoop = -1;

		internal Sequence()
		{
			// A sequence moves its entries at their own eases; its own time runs straight.
			ease = Ease.Linear;
		}

		/// <summary>Nests a tween at a position; a tween that is killed or already nested is left out. The sequence lasts at least until the tween ends.</summary>
		internal void AddTween(float position, Tween tween)
		{
			if (tween == null || !tween.active || tween.sequenceParent != null || tween == this)
			{
				return;
			}

			DOTween.Remove(tween);
			tween.sequenceParent = this;
			Add(new Item { position = position, tween = tween });
			float end = position + tween.FullDuration;
			if (end > duration)
			{
				duration = end;
			}
		}

		/// <summary>Places a callback at a position; the sequence lasts at least until there.</summary>
		internal void AddCallback(float position, TweenCallback callback)
		{
			Add(new Item { position = position, callback = callback });
			if (position > duration)
			{
				duration = position;
			}
		}

		internal float LastInsertPosition
		{
			get { return _lastInsertPosition; }
		}

		private void Add(Item item)
		{
			int index = _items.Count;
			while (index > 0 && _items[index - 1].position > item.position)
			{
				index--;
			}

			_items.Insert(index, item);
			_lastInsertPosition = item.position;
		}

		internal override bool HasDestroyedTarget()
		{
			foreach (Item item in _items)
			{
				if (item.tween != null && item.tween.HasDestroyedTarget())
				{
					return true;
				}
			}

			return false;
		}

		protected override void Startup()
		{
		}

		/// <summary>Moves every entry up to the time in the loop, in order of position: a callback fires once when reached, a tween moves to its own time there.</summary>
		protected override void Apply(float time, int loop)
		{
			if (loop != _appliedLoop)
			{
				if (_appliedLoop >= 0)
				{
					RewindItems();
				}

				_appliedLoop = loop;
			}

			// Entries may add more to the list from a callback; the loop sees what was there.
			Item[] items = _items.ToArray();
			foreach (Item item in items)
			{
				if (!active || item.position > time)
				{
					break;
				}

				if (item.callback != null)
				{
					if (!item.fired)
					{
						item.fired = true;
						Fire(item.callback);
					}
				}
				else if (!item.tween.IsComplete)
				{
					item.tween.Goto(time - item.position);
				}
			}
		}

		internal override void Rewind()
		{
			base.Rewind();
			RewindItems();
			_appliedLoop = -1;
		}

		private void RewindItems()
		{
			foreach (Item item in _items)
			{
				item.fired = false;
				if (item.tween != null)
				{
					item.tween.Rewind();
				}
			}
		}

		internal override void Deactivate()
		{
			base.Deactivate();
			foreach (Item item in _items)
			{
				if (item.tween != null)
				{
					item.tween.Deactivate();
				}
			}
		}
	}
}
