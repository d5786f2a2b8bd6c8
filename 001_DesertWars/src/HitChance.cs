/*
 * A curve on each weapon model maps distance to hit chance.
 */
using UnityEngine;

public class HitChance : MonoBehaviour
{
	public AnimationCurve distanceToChance;
}
