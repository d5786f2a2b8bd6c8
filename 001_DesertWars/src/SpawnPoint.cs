/*
 * Marks a team's spawn location, drawn in the editor as a yellow (Alpha) or blue sphere with a
 * 2-unit forward line.
 */
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public Team Team;

    void OnDrawGizmos()
    {
        Gizmos.color = Team == Team.Alpha ? Color.yellow : Color.blue;
        Gizmos.DrawSphere(transform.position, 0.5f);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 2);
    }
}
