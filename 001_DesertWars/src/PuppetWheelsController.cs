/*
 * Switches a car's wheel colliders on or off depending on whether the car is a network puppet and
 * on the quality level. While enabled, it copies each collider's world pose onto its wheel
 * transform every frame. Awake injects dependencies and disables the component until Init decides.
 */
using EVP;
using DraviBex.QualitySwitcher;
using UnityDI;
using UnityEngine;

public class PuppetWheelsController : MonoBehaviour
{
    [Dependency]
    private QualitySettingsManager _qualitySettingsManager;

    [SerializeField]
    private VehicleController _vehicleController;

    private void Awake()
    {
        ContainerHolder.Container.BuildUp(this);

        enabled = false;
    }

    public void Init(bool isPuppet)
    {
        // Colliders stay on for the car's own instance; a puppet keeps them only when
        // CurrentQuality is above 0.
        SetupWheels(!isPuppet || _qualitySettingsManager.CurrentQuality > 0);
        // Update therefore runs only for puppets above quality 0. At quality 0 a puppet's
        // colliders are off and its wheel transforms are not updated.
        enabled = isPuppet && _qualitySettingsManager.CurrentQuality > 0;
    }

    void Update()
    {
        foreach (var wheel in _vehicleController.wheels)
        {
            Vector3 wheelPosition;
            Quaternion wheelRotation;

            wheel.wheelCollider.GetWorldPose(out wheelPosition, out wheelRotation);

            wheel.wheelTransform.position = wheelPosition;
            wheel.wheelTransform.rotation = wheelRotation;
        }
    }

    private void SetupWheels(bool enable)
    {
        foreach (var wheel in _vehicleController.wheels)
        {
            wheel.wheelCollider.enabled = enable;
            wheel.wheelCollider.motorTorque = 0.000001f;
        }
    }
}
