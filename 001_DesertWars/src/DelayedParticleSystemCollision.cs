/*
 * Keeps the particle system's collision off for `_delay` seconds after each enable, then turns it
 * on; disabling the component turns collision off again.
 */
using UnityEngine;
using System.Collections;

public class DelayedParticleSystemCollision : MonoBehaviour {

	[SerializeField]
	private float _delay;
	private ParticleSystem _particleSystem;
	void OnEnable () 
	{
		if(_particleSystem == null)
		{
			_particleSystem = GetComponent<ParticleSystem>();
		}
		var collision = _particleSystem.collision;
			collision.enabled = false;
		StartCoroutine(EnableCollision());
	}

	IEnumerator EnableCollision()
	{
		yield return new WaitForSeconds(_delay);
		var collision = _particleSystem.collision;
			collision.enabled = true;
	}

	void OnDisable()
	{
		var collision = _particleSystem.collision;
			collision.enabled = false;
	}
}
