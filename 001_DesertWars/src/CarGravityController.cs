/*
 * Keeps the requested gravity flag for callers, but only the owning client's rigidbody uses it; on
 * other clients each set turns gravity off.
 */
using Photon;
using UnityEngine;

public class CarGravityController : PunBehaviour
{
	[SerializeField] private Rigidbody _rigidbody;
	[SerializeField] private PhotonView _photonView;
	private bool _gravity;

	private void Awake()
	{
		_gravity = _rigidbody.useGravity;
	}
	
	public bool UseGravity
	{
		get
		{
			return _gravity;
		}
		set
		{
			if (_photonView.isMine)
			{
				_rigidbody.useGravity = value;
			}
			else
			{
				_rigidbody.useGravity = false;
			}
			_gravity = value;
		}
	}
}
