/*
 * Every second, gives the renderer the enemy or ally material copy, depending on whether the local
 * Photon player's team differs from the configured team.
 */
using System.Collections;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    public class SwitchMaterial : MonoBehaviour
    {
        [SerializeField]
        private Team _team;

        [SerializeField]
        private Material _allyMaterial;

        [SerializeField]
        private Material _enemyMaterial;

        [SerializeField]
        private Renderer _renderer;
    
        private IEnumerator Start()
        {
            _allyMaterial = Instantiate(_allyMaterial);
            _enemyMaterial = Instantiate(_enemyMaterial);
            while (true)
            {
                // The wait comes first, so the original material shows for the first second.
                yield return new WaitForSeconds(1);

                _renderer.material = PhotonNetwork.player.GetTeam() != _team ? _enemyMaterial : _allyMaterial;
            }
        }
    }
}
