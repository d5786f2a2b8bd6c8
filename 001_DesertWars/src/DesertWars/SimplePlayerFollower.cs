using UnityEngine;

namespace DesertWars
{
    /// <summary>
    /// Copies the local player's position each frame; it stays where it is while there is no
    /// player.
    /// </summary>
    public class SimplePlayerFollower : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            if (CarScript.Player != null)
                transform.position = CarScript.Player.transform.position;
        }
    }
}
