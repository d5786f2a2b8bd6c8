/*
 * While bodies on the chosen layers stay inside this trigger, their parent rigidbody is pushed
 * horizontally away from this object's position.
 */
using DraviBex.Utils;
using UnityEngine;

namespace DesertWars
{
    public class PickablePusher : MonoBehaviour
    {
        [SerializeField]
        private LayerMask _affectLayers;

        [SerializeField]
        private int _force;
        
        private void OnTriggerStay(Collider other)
        {
            if (LayerUtils.IsIntersect(_affectLayers, other.gameObject.layer))
            {
                var rigidbody = other.GetComponentInParent<Rigidbody>();
                
                if (rigidbody != null)
                {
                    var dir = (rigidbody.position - transform.position).normalized;
                    // The vertical part is dropped after normalizing, so a body above the pusher
                    // gets a weaker push: (0.6, 0.8, 0) becomes (0.6, 0, 0).
                    dir = new Vector3(dir.x, 0, dir.z);
                    
                    rigidbody.AddForce(_force * dir * Time.deltaTime, ForceMode.Force);
                }
            }
        }
    }
}
