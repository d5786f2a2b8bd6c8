/*
 * While the car is alive, flying and not touching another car, applies a spring-damper torque that
 * pulls pitch and roll back toward level, plus an upward acceleration that scales down gravity.
 * Start takes the Rigidbody, the CarScript and its CollisionChecker from the same object, and
 * FixedUpdate relies on all three.
 */
using DesertWars.Scripts.Car.Upgrades.Def;
using UnityEngine;

public class FlightStabilizer : MonoBehaviour
{
    private Rigidbody _rigidbody;
    [SerializeField] private WheelCollider[] _wheels;
    [SerializeField] private DesertWars.Damageable _damageable;
    [SerializeField] private bool _overrideGravityFromDef;
    [SerializeField] private float _springConstant = 200f;
    [SerializeField] private float _dampingCoeff = 3000f;
    [SerializeField] private float _gravityMultiplier = 1f;
    private CarScript _owner;

    private DesertWars.CollisionChecker _collisionChecker;

    // Use this for initialization
    void Start ()
	{
        _rigidbody = this.GetComponent<Rigidbody>();
        _owner = this.GetComponent<CarScript>();
        _collisionChecker = _owner.CollisionChecker;
	}

	private void FixedUpdate ()
	{
	    if (!_damageable.isAlive)
	    {
	        return;
	    }
	    if(!_owner.IsCarFlying)
	        return;
	    if (_collisionChecker.CollidingWithCar())
	    {
            return;
	    }
	    var localSpaceAngularVelocity = transform.InverseTransformDirection(_rigidbody.angularVelocity);
	    
	    // DeltaAngle maps Euler angles from 0..360 to -180..180, so a tilt of 350 degrees reads as
	    // -10 and is corrected the short way.
	    float a = Mathf.DeltaAngle (0, _rigidbody.transform.localEulerAngles.x);
	    float b = Mathf.DeltaAngle (0,_rigidbody.transform.localEulerAngles.z);

	    float additionalTorqueForward = -_springConstant * a - _dampingCoeff * localSpaceAngularVelocity.x;
        float additionalTorqueRight = -_springConstant * b - _dampingCoeff * localSpaceAngularVelocity.z;
        _rigidbody.AddRelativeTorque( additionalTorqueForward, 0, additionalTorqueRight );
        if (_overrideGravityFromDef)
        {
            // Adds -(1 - m)·g.y upward. With g.y = -9.81 and a multiplier of 0.5, that is +4.905,
            // so net gravity is halved.
            _rigidbody.AddForce(0, -(1f - _gravityMultiplier) * Physics.gravity.y, 0, ForceMode.Acceleration);
            
        }
        else
        {
            _rigidbody.AddForce(0, -(1f - _owner._upgradeDef.Gravity) * Physics.gravity.y, 0, ForceMode.Acceleration);    
        }
        
    }

}
