/*
 * Pushes the rigidbody's yaw toward TargetAngle with a spring-damper torque each physics step,
 * then removes itself near the target.
 */
using UnityEngine;

public class TutorialCarOrientation : MonoBehaviour
{
    private Rigidbody _rigidbody;

    public float TargetAngle;
    
    [SerializeField] 
    private float _springConstant = 1000f, _dampingCoeff = 6000f;
    
    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        var localVelocity = transform.InverseTransformDirection(_rigidbody.angularVelocity);
        // Signed shortest difference: a target of 350 and a heading of 10 give 20, so the torque
        // turns negative.
        var d = Mathf.DeltaAngle(TargetAngle, _rigidbody.transform.localEulerAngles.y);
        // Damping uses the local yaw rate to resist swinging past the target.
        var springDir = -_springConstant * d - _dampingCoeff * localVelocity.y;
        _rigidbody.AddRelativeTorque(0, springDir, 0);
        
        // Remove script once we are within 30 degrees of the target angle
        if (Mathf.Abs(Mathf.DeltaAngle(TargetAngle, transform.eulerAngles.y)) < 30) Destroy(this);
    }
}
