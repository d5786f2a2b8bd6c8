/*
 * Slows bot vehicles inside a trigger volume. A bot whose root faces the same general way as this
 * object gets this speed limit when it enters. Any bot that leaves the volume is set back to
 * unlimited.
 */
using UnityEngine;
using DesertWars;

public class BotSpeedLimit : MonoBehaviour
{
    [SerializeField]
    private float SpeedLimit = 5;

    private void OnTriggerEnter(Collider other)
    {
        var bot = other.transform.root.GetComponent<VehicleBotInput>();
        if (bot != null)
        {
            var otherTransform = other.transform.root;
            if (Vector3.Dot(otherTransform.forward, transform.forward) > 0)
            {
                bot.SpeedLimit = SpeedLimit;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var bot = other.transform.root.GetComponent<VehicleBotInput>();
        if (bot != null)
        {
            bot.SpeedLimit = float.MaxValue;
        }
    }
}
