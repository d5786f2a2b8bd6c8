/*
 * Draws the bot steering dummy as a blue sphere in the Scene view.
 */
using UnityEngine;

namespace DesertWars
{
    public class BotTarget : MonoBehaviour
    {
        void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.position, 1f);
        }
    }
}
