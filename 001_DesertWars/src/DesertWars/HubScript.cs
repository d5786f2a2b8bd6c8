/*
 * Keeps this object on the nearest wheel of the parent VehicleController. Start finds the
 * controller and picks the closest wheel once, and LateUpdate copies that wheel's position every
 * frame. The choice of wheel is never revisited.
 */
using EVP;
using UnityEngine;

namespace DesertWars
{
    public class HubScript : MonoBehaviour
    {
        private VehicleController _vehicleController;
        Transform _wheelTransform;

        void Start ()
        {
	        _vehicleController = transform.GetComponentInParent<VehicleController>();
	        _wheelTransform = GetClosestWheel();
        }

        private Transform GetClosestWheel()
        {
            Transform res = _vehicleController.wheels[0].wheelTransform;
            float minDist = float.MaxValue;
            foreach (var wheel in _vehicleController.wheels)
            {
                // Squared distance ranks the wheels the same as true distance and skips a square
                // root.
                float distance = (wheel.wheelTransform.position - transform.position).sqrMagnitude;
                if (distance < minDist)
                {
                    minDist = distance;
                    res = wheel.wheelTransform;
                }
            }
            return res;
        }

        private void LateUpdate()
	    {
            transform.position = _wheelTransform.position;
	    }
    }
}
