/*
 * Serializable pair of a collider and its team, set in the inspector.
 */
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    [System.Serializable]
    public class SpawnForceField
    {
        public Collider ForceField;
        public Team Team;
    }
}
