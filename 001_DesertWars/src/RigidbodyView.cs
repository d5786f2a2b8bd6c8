/*
 * Synchronizes a car's Rigidbody over Photon. The owner writes position, rotation, both velocities
 * and a one-shot teleport flag. A receiver turns off the vehicle controller, applies the
 * velocities directly, and either snaps to the received pose or stores it as a target extrapolated
 * by the network lag. It starts Spring when the body is more than 6 units off. FixedUpdate pulls
 * remote bodies toward the target while updates are recent, and returns control to the vehicle
 * controller and gravity when they stop. The springing flag is shared by Spring, FixedUpdate and
 * the receive path.
 */
using System.Collections;
using DesertWars;
using EVP;
using UnityDI;
using UnityEngine;

[RequireComponent(typeof (PhotonView))]
[RequireComponent(typeof (Rigidbody))]
public class RigidbodyView : Photon.MonoBehaviour
{
    [Dependency]
    private NamesHolderRegistry _namesHolder;

    private CarScript _owner;
    private Rigidbody _rigidbody;
    /// <summary>
    /// Set by Teleport, sent once with the next write, then cleared.
    /// </summary>
    private bool teleport = false;
    /// <summary>
    /// Receiver-side flag: the next received pose is snapped to even if the sender did not ask for
    /// a teleport, and then the flag clears.
    /// </summary>
    private bool _forceTeleport = false;

    private Vector3 networkPosition;
    private Quaternion networkRotation;

    private float lag;
    private float lastSync;
    private bool springing;
    private Coroutine _springRoutine;

    void Awake()
    {
        ContainerHolder.Container.BuildUp(this);

        _rigidbody = GetComponent<Rigidbody>();
        _owner = GetComponent<CarScript>();
    }

    public void Teleport()
    {
        teleport = true;
    }

    public void ForceTeleport()
    {
        _forceTeleport = true;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // The write order must match the ReceiveNext casts below.
            stream.SendNext(_rigidbody.position);
            stream.SendNext(_rigidbody.rotation);
            stream.SendNext(_rigidbody.velocity);
            stream.SendNext(_rigidbody.angularVelocity);
            stream.SendNext(teleport);

            teleport = false;

            // The writing side drives its own physics, so its vehicle controller is turned back on
            // if it was off.
            if (!_owner._vehicleController.enabled)
            {
                _owner._vehicleController.enabled = true;
            }
        }
        else
        {
            networkPosition = (Vector3) stream.ReceiveNext();
            networkRotation = (Quaternion) stream.ReceiveNext();
            _rigidbody.velocity = (Vector3) stream.ReceiveNext();
            _rigidbody.angularVelocity = (Vector3) stream.ReceiveNext();
            var needTeleport = (bool)stream.ReceiveNext();

            if (_owner._vehicleController.enabled)
            {
                _owner._vehicleController.enabled = false;
            }

            lastSync = Time.time;
            if (needTeleport || _forceTeleport)
            {
                _rigidbody.position = networkPosition;

                _rigidbody.rotation = networkRotation;

                // Spring turned the hit box off, so cutting it short must restore the collider
                // through TurnOnColliderSafely.
                if (springing && _springRoutine != null)
                {
                    StopCoroutine(_springRoutine);
                    _owner.TurnOnColliderSafely();
                }
                _springRoutine = null;
                springing = false;

                _forceTeleport = false;
                return;
            }

            // Lag in seconds between the sender's timestamp and the local network time, made
            // non-negative.
            lag = Mathf.Abs((float) (PhotonNetwork.time - info.timestamp));

            var lagVelocity = _rigidbody.velocity * lag;
            // The distance is measured before extrapolation. A body 8 units from the received
            // position starts Spring unless one is already running.
            if ((_rigidbody.position - networkPosition).magnitude > 6 && !springing)
            {
                _springRoutine = StartCoroutine(Spring());
            }

            // For example, a velocity of (10, 0, 0) and a lag of 0.1 move the target 1 unit along
            // x.
            networkPosition += lagVelocity;

            // Rotation snaps when it is more than 15 degrees off, before the angular extrapolation
            // below.
            if (Quaternion.Angle(_rigidbody.rotation, networkRotation) > 15)
            {
                _rigidbody.rotation = networkRotation;
            }

            networkRotation.eulerAngles = networkRotation.eulerAngles +
                                          _rigidbody.angularVelocity * lag;
        }
    }

    IEnumerator Spring()
    {
        springing = true;

        // The hit box stays off while the body is pulled toward the target.
        _owner.damageable.hitBox.enabled = false;
        // Moves at the body's current speed, or by the remaining distance per second when that is
        // greater, until within 0.5 units, then restores the collider
        // through TurnOnColliderSafely.
        while ((_rigidbody.position - networkPosition).magnitude > 0.5f)
        {
            _rigidbody.position = Vector3.MoveTowards(_rigidbody.position, networkPosition,
                Time.deltaTime * Mathf.Max(_rigidbody.velocity.magnitude,
                    (_rigidbody.position - networkPosition).magnitude));
            _rigidbody.rotation = Quaternion.Lerp(_rigidbody.rotation, networkRotation, Time.deltaTime);
            yield return null;
        }
        _owner.TurnOnColliderSafely();

        springing = false;
    }

    public void FixedUpdate()
    {
        // Runs only for remote copies, outside the main menu, and never while Spring is moving the
        // body.
        if (!SceneManagerExtensions.IsInMainMenu && !photonView.isMine && !springing)
        {
            float cappedTimeSinceLastSync = Time.time - lastSync;
            // An update counts as recent for two send intervals; for example, a
            // sendRateOnSerialize of 10 gives 0.2 seconds.
            float syncInterval = 2f/PhotonNetwork.sendRateOnSerialize;
        
            // A lastSync of 0 means nothing has been received yet. The body moves at most
            // Time.fixedDeltaTime units and turns 10 times that many degrees per step.
            if (lastSync != 0 && cappedTimeSinceLastSync < syncInterval)
            {
                _rigidbody.position = Vector3.MoveTowards(_rigidbody.position, networkPosition, Time.fixedDeltaTime);
                _rigidbody.rotation = Quaternion.RotateTowards(_rigidbody.rotation, networkRotation, Time.fixedDeltaTime * 10f);
            }
            else
            {
                // Once updates stop, the local vehicle controller and gravity take over the body.
                _owner._vehicleController.enabled = true;
                _rigidbody.useGravity = true;
            }
        }
    }
}
