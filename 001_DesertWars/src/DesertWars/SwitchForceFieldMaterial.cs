/*
 * Colours a force-field bubble by team and fades it with camera distance. Start caches shader
 * property IDs and copies both materials. Every second it then assigns the ally or enemy copy to
 * the renderer and to the force-field component. Update sets opacity and vertex-colour strength on
 * the renderer's current material.
 */
using System.Collections;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    public class SwitchForceFieldMaterial : MonoBehaviour
    {
        [SerializeField]
        private Team _team;

        [SerializeField]
        private Material _allyMaterial;

        [SerializeField]
        private Material _enemyMaterial;

        [SerializeField]
        private Renderer _renderer;

        [SerializeField]
        private Forcefield_Mobile _forcefieldMobile;

        private int opacity;
        private int multiplyer;
        private float bubleRadius = 16.5f;
    
        private IEnumerator Start()
        {
            opacity = Shader.PropertyToID("_Opacity");
            multiplyer = Shader.PropertyToID("_VertexColorMultiplier");
            
            // These are working copies; the loop below assigns only these, never the assets
            // themselves.
            _allyMaterial = Instantiate(_allyMaterial);
            _enemyMaterial = Instantiate(_enemyMaterial);
            while (true)
            {
                yield return new WaitForSeconds(1);

                {
                    var mat = PhotonNetwork.player.GetTeam() != _team ? _enemyMaterial : _allyMaterial;
                    _renderer.material = mat;
                    _forcefieldMobile.mat = mat;
                }
            }
        }

        private void Update()
        {
            if (_renderer.isVisible)
            {
                // t is the distance divided by the radius, minus one, and Lerp clamps it. At 16.5
                // or closer this gives opacity 0.125 and multiplier 4; at 33 or farther it gives
                // 0.4 and 2.5.
                float dist = ((Camera.main.transform.position - transform.position).magnitude) / bubleRadius;
                dist--;
                _renderer.sharedMaterial.SetFloat(opacity, Mathf.Lerp(0.125f, 0.4f, dist));
                _renderer.sharedMaterial.SetFloat(multiplyer, Mathf.Lerp(4, 2.5f, dist));
            }
        }
    }
}
