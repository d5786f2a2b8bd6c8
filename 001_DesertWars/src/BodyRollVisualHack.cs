/*
 * Sets the rigidbody's center of mass from a marker's local position once at start, then every
 * frame copies the source transform's world position and rotation onto the target.
 */
using UnityEngine;

public class BodyRollVisualHack : MonoBehaviour
{
    [SerializeField]
    private Transform _source;
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private Transform _centerOfMass;
    [SerializeField]
    private Rigidbody _rigidbody;
    
    void Start ()
    {
        _rigidbody.centerOfMass = _centerOfMass.transform.localPosition;
    }
	
	void Update ()
    {
        _target.transform.position = _source.position;
        _target.transform.rotation = _source.rotation;
    }
}
