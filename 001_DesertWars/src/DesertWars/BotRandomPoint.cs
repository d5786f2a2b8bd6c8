/*
 * Marks a patrol point for bots. Each enabled instance is listed in the static BotRandomPoints,
 * which BotBrain sorts by distance while patrolling, and the editor draws it as a cyan sphere.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
    public class BotRandomPoint : MonoBehaviour
    {
        public static List<BotRandomPoint> BotRandomPoints = new List<BotRandomPoint>();
        public bool seleced = false;

        private void OnEnable()
        {
            BotRandomPoints.Add(this);
        }

        private void OnDisable()
        {
            BotRandomPoints.Remove(this);
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(this.transform.position, 2f);
        }
    }
}
