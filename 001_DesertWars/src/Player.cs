/*
 * Network-instantiates a "Car" at the origin when this component starts.
 */
using Photon;
using UnityEngine;

public class Player : PunBehaviour
{
    void Start()
    {
        PhotonNetwork.Instantiate("Car", Vector3.zero, Quaternion.identity, 0);
    }
}
