/*
 * Target-selection updates are spread over frames so that each selector is refreshed roughly once
 * every 0.066 s. The file also supplies a comparer that ranks candidate cars for an owner.
 * Selectors are added and removed through the dispatcher, and its Update walks the list
 * round-robin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
	public class TargetSelectionDispatcher:MonoBehaviour
	{
		private int _index;
		private const float TimePeriodToCheckAll = 0.066f;
		private float _timeToStep;
		private float _timeAccumulator;
		private List<TargetSelector> _selectors = new List<TargetSelector>(5);

		public void AddTargetSelector(TargetSelector selector)
		{
			_selectors.Add(selector);
			// The step interval is the full period split across the selectors, so three selectors
			// give 0.022 s per step.
			_timeToStep = TimePeriodToCheckAll / _selectors.Count;
		}

		public void RemoveTargetSelector(TargetSelector selector)
		{
			_selectors.Remove(selector);
			// The cursor is clamped after a removal. When the list empties, the cursor becomes -1
			// and the step becomes infinite, but Update returns early until a selector is added
			// again.
			if(_index >= _selectors.Count)
			{
				_index = _selectors.Count - 1;
			}
			_timeToStep = TimePeriodToCheckAll / _selectors.Count;
		}

		private void Update()
		{
            var count = _selectors.Count;
			if(count <= 0)
			{
				return;    
			}

			_timeAccumulator += Time.deltaTime;
			var initIndex = _index;
            // A 0.05 s frame with a 0.022 s step runs two selectors and carries 0.006 s over. The
            // loop stops after one full lap even when more time has built up.
            while(_timeAccumulator > _timeToStep)
			{
				_timeAccumulator -= _timeToStep;
				if(_index >= 0 && _index < _selectors.Count)
				{
					_selectors[_index].UpdateTargets();
				}
				_index = (_index = _index + 1) % count;
				if(_index == initIndex)
				{
					break;
				}
			}
		}
	}

	public class TargetComparer : Comparer<CarScript>
	{
		private CarScript _owner;
		public TargetComparer(CarScript owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// A negative result means x ranks first. Hit chance at each car's distance decides when
		/// the two differ by more than 0.1, so 0.80 vs 0.75 falls through. Next comes more recent
		/// damage dealt to the owner, matched by photon view id, with later entries overriding
		/// earlier ones. Last comes lower hitpoints plus barrier points.
		/// </summary>
		public override int Compare(CarScript x, CarScript y)
		{
			float dx = (x.transform.position - _owner.transform.position).magnitude;
            float dy = (y.transform.position - _owner.transform.position).magnitude;
            float damageX = 0;
            float damageY = 0;
            var damages = _owner.damageable.damagerInfos;
            for (int i = 0; i < damages.Count; ++i)
            {
                if (x.photonView.viewID == damages[i].damagerViewId)
                {
                    damageX = damages[i].recentDamage;
		        }
                if (y.photonView.viewID == damages[i].damagerViewId)
                {
                    damageY = damages[i].recentDamage;
                }
            }
            var weaponController = _owner.WeaponController;
		    if (Mathf.Abs(weaponController.GetHitChance(dx) - weaponController.GetHitChance(dy)) > 0.1f)
		    {
		        return weaponController.GetHitChance(dx) > weaponController.GetHitChance(dy) ? -1 : 1;
		    }
            if (damageX != damageY)
            {
                return damageX > damageY ? -1 : 1;
            }

            if(x.damageable.hitpoints + x.damageable.barierPoints != y.damageable.hitpoints + y.damageable.barierPoints)
			{
				return x.damageable.hitpoints + x.damageable.barierPoints < y.damageable.hitpoints + y.damageable.barierPoints ? -1 : 1;
			}
			return 0;
		}
	}

}
