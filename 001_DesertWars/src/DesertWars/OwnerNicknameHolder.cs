/*
 * Registers the owning car's name under its unit id when Init runs and removes it when the
 * component is destroyed. The name is taken from element 4 of the car's Photon instantiation data.
 */
using UnityDI;
using UnityEngine;

namespace DesertWars
{
    public class OwnerNicknameHolder : MonoBehaviour
    {
        private NamesHolderRegistry _namesHolderRegistry;
    
        private CarScript _owner;

        public void Init(CarScript car)
        {
            _owner = car;
            _namesHolderRegistry = ContainerHolder.Container.Resolve<NamesHolderRegistry>();
            var name = (string)_owner.photonView.instantiationData[4];
            _namesHolderRegistry.RegisterUnit(_owner.UnitId, name);
        }

        private void OnDestroy()
        {
            // A null registry means Init never ran, so there is nothing to unregister.
            if (_namesHolderRegistry != null)
            {
                _namesHolderRegistry.UnregisterUnit(_owner.UnitId);
            }
        }
    }
}
