/*
 * Orders DamagerInfo entries by recentDamage from highest to lowest, so a sort puts the strongest
 * indicator first; equal values compare as 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraviBex.SharedLogic.Modules;
using DarkTonic.MasterAudio;

namespace DesertWars
{

    public class DamagerInfoComparer : Comparer<DamagerInfo>
    {
        public DamagerInfoComparer() { }
        public override int Compare(DamagerInfo x, DamagerInfo y)
        {
            if (x.recentDamage > y.recentDamage)
            {
                return -1;
            }
            else if (x.recentDamage < y.recentDamage)
            {
                return 1;
            }

            return 0;
        }
    }
}
