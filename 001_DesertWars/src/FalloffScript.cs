/*
 * Resets a car through its CarRestoreScript when a locally owned car enters this trigger, but only
 * while the local player's car is alive.
 */
using DesertWars;
using UnityEngine;

public class FalloffScript : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        var car = other.GetComponentInParent<CarScript>();
        if (car == null || !car.PhotonView.isMine)
        {
            return;
        }

        // This checks the local player's car, not the car that entered.
        if (!CarScript.Player.damageable.isAlive)
        {
            return;
        }

        var restorer = other.GetComponentInParent<CarRestoreScript>();
        if (restorer != null)
        {
            restorer.ResetCar();
        }
    }
}
