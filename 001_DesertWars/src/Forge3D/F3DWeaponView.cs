/*
 * The visible weapon model on a turret is swapped by weapon type, and the parts that other code
 * aims and fires with are exposed. SetCurrentWeapon tears down the previous instance and spawns
 * the matching preset under this transform. It then combines the preset's meshes and looks up its
 * HitChance, yaw and pitch pivots and shoot slots before notifying OnChangeModel listeners.
 */
using Forge3D;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace Forge3D
{
    [Serializable]
    public class F3DWeaponPreset
    {
        public DesertWars.F3DFXType Type;
        public GameObject Prefab;
    };

    public class F3DWeaponView : MonoBehaviour
    {
        /// <summary>
        /// The event starts as an empty handler, so invoking it needs no null check.
        /// </summary>
        public Action<Transform> OnChangeModel = t => { };
        public List<F3DWeaponPreset> Presets = new List<F3DWeaponPreset>();
        public GameObject CurrentWeaponInstance;
        public HitChance HitChance;
        public Transform Yaw;
        public Transform Pitch;

        private DesertWars.ObjectAligner[] ShootSlots;

        public DesertWars.ObjectAligner[] TurretSocket { get { return ShootSlots; } }

        public void SetCurrentWeapon(DesertWars.F3DFXType type)
        {
            if (CurrentWeaponInstance != null)
            {
                // Despawn is broadcast to the old model and all its children first; Destroy itself
                // only takes effect at the end of the frame.
                CurrentWeaponInstance.BroadcastMessage("Despawn", SendMessageOptions.DontRequireReceiver);
                Destroy(CurrentWeaponInstance);
            }

            for (int i = 0; i < Presets.Count; i++)
            {
                if (Presets[i].Type == type)
                {
                    CurrentWeaponInstance = Instantiate(Presets[i].Prefab);
                    CurrentWeaponInstance.transform.SetParent(transform, false);
                    CurrentWeaponInstance.transform.localPosition = Vector3.zero;
                    var thisThisTransformWithMesh = CurrentWeaponInstance.GetComponent<MeshRenderer>() != null;
                    var combiner = CurrentWeaponInstance.AddComponent<LordaraMeshCombiner>();
                    combiner.UseOnlyMeshesWithSameMaterial = true;
                    combiner.IncludeThisTransformToCombine = thisThisTransformWithMesh;
                    // The combiner is run once by hand and then disabled, so Unity does not start
                    // it again.
                    combiner.Start();
                    combiner.enabled = false;
                    HitChance = CurrentWeaponInstance.GetComponent<HitChance>();
                    var children = CurrentWeaponInstance.GetComponentsInChildren<Transform>();
                    // The prefab must contain children named exactly yaw and pitch, or First
                    // throws.
                    Yaw = children.First(x => x.name == "yaw");
                    Pitch = children.First(x => x.name == "pitch");
                    // Every transform whose name contains shootslot, including the root, gets a
                    // new ObjectAligner, in hierarchy order.
                    ShootSlots = children.Where(x=>x.name.Contains("shootslot")).Select(x=>x.gameObject.AddComponent<DesertWars.ObjectAligner>()).ToArray();
                    OnChangeModel(CurrentWeaponInstance.transform);
                    return;
                }
            }
            Debug.LogError("Weapon preset for " + type + " not found");
        }
    }
}
