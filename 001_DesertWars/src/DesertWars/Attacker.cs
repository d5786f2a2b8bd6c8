/*
 * Pairs a car with the game time of its latest attack and reports how many seconds have passed
 * since.
 */
using DraviBex.SharedLogic;
using System;
using UnityEngine;

namespace DesertWars
{
    [Serializable]
    public class Attacker
    {
        public CarScript Player;
        public float LastAttackTimestamp;

        public float TimeSinceLastAttack
        {
            get
            {
                // Time.time follows the time scale, so paused or slowed play grows this more
                // slowly; e.g. 12.5 - 10 = 2.5.
                return Time.time - LastAttackTimestamp;
            }
        }
    }
}
