/*
 * Each frame mirrors the vehicle controller's inputs onto light objects: brake lights are on while
 * brake input is positive, and reverse lights are on while throttle input is negative.
 */
using EVP;
using UnityEngine;

namespace DesertWars
{
    public class CarFlaresScript : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _rearDriveLights;

        [SerializeField]
        private GameObject[] _brakeLights;
        
        [SerializeField]
        private VehicleController _vehicleController;

        private void Update()
        {
            for (var i = 0; i < _brakeLights.Length; i++)
            {
                _brakeLights[i].SetActive(_vehicleController.brakeInput > float.Epsilon);
            }

            for (var i = 0; i < _rearDriveLights.Length; i++)
            {
                // The epsilon thresholds mean zero input switches both sets off.
                _rearDriveLights[i].SetActive(_vehicleController.throttleInput < -float.Epsilon);
            }
        }
    }
}
