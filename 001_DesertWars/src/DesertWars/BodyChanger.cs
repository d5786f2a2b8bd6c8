/*
 * Builds and swaps a vehicle's visible model at runtime. It loads a car prefab from Resources,
 * parents it under a container, and moves the wheel colliders, camera distances, lights, smoke and
 * weapon mounts onto named children of that model. Light transforms are gathered into a dictionary
 * after deserialization and are switched on or off with the quality level through a subscription
 * made in Awake. For fading, LocateMaterialsToFade sorts the model's renderers first; FadeOut then
 * dithers them away and turns off collisions with other players, and FadeIn restores everything.
 * Several setup steps branch on the active scene name, "Main" or "BrightStreet".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVP;
using DraviBex.SharedLogic;
using DraviBex.SharedLogic.Modules;
using DraviBex.QualitySwitcher;
using UnityDI;

namespace DesertWars
{
    public class BodyChanger : Photon.PunBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Filled when ApplyCarState calls BuildUp, which happens before its car lookup.
        /// </summary>
        [Dependency]
        private Definitions _definitions;
        [Dependency]
        private QualitySettingsManager _qualitySettingsManager;

        [SerializeField]
        private PhotonView _photonView;
        [SerializeField]
        private VehicleController _vehicleController;
        [SerializeField]
        private VehicleViewConfig _vehicleViewConfig;
        [SerializeField]
        private Transform _container;
        [SerializeField]
        private string[] _bodyList = { "aerobus", "aerobus_2" };
        /// <summary>
        /// The model currently shown; null until the first LoadCarModel, and read by
        /// LocateMaterialsToFade, GetBoundingBox and the setup helpers.
        /// </summary>
        private GameObject _carModel;
        private Damageable _damageable;
        /// <summary>
        /// Keys are indices into the VehicleController's wheels, so that array needs at least four
        /// entries; values are child names the model must provide.
        /// </summary>
        private Dictionary<int, string> _wheelIndexToName = new Dictionary<int, string>
        {
            {0, "fl"},
            {1, "fr"},
            {2, "rl"},
            {3, "rr"}
        };
        /// <summary>
        /// Added to each wheel model's local position; it stays zero, so colliders sit exactly on
        /// the model's wheels.
        /// </summary>
        private Vector3 _wheelColliderOffset = Vector3.zero;

        /// <summary>
        /// These transforms live on the vehicle rather than inside the model; LoadCarModel moves
        /// each onto the model child named like its dictionary key.
        /// </summary>
        [Header("Lights")]
        [SerializeField]
        private Transform _taillight_right;
        [SerializeField]
        private Transform _taillight_left;
        [SerializeField]
        private Transform _reverse_right;
        [SerializeField]
        private Transform _reverse_left;
        [SerializeField]
        private Transform _headlight_right_1;
        [SerializeField]
        private Transform _headlight_left_1;
        [SerializeField]
        private Transform _brakelight_right;
        [SerializeField]
        private Transform _brakelight_left;


        [Header("Smoke")]
        [SerializeField]
        private Transform _smoke;


        [Header("Weapons")]
        [SerializeField]
        public Transform _weaponLeft;
        [SerializeField]
        public Transform _weaponRight;

        /// <summary>
        /// Filled only by OnAfterDeserialize; each key is also the model child that its transform
        /// follows.
        /// </summary>
        private Dictionary<string, Transform> _flaresDict = new Dictionary<string, Transform>();

        /// <summary>
        /// The model's "reflection" child, hidden while fading out and shown again by FadeIn.
        /// </summary>
        private GameObject _reflection;

        /// <summary>
        /// False after FadeOut and true after FadeIn.
        /// </summary>
        public bool Visible;
        /// <summary>
        /// Materials that fade over time, as opposed to transparent renderers, which are switched
        /// off at once.
        /// </summary>
        private List<Material> opaqueMaterials = new List<Material>();
        private List<Renderer> transparentRenderer = new List<Renderer>();

        /// <summary>
        /// Last car loaded through SetupCarForMenu, so that a repeated call with the same def skips
        /// the reload.
        /// </summary>
        private CarDef currentCarDef;
        private WeaponDef currentWeaponDef;
        /// <summary>
        /// Set only when FadeOut actually disabled a PlanarShadowCaster, so that FadeIn re-enables
        /// it only in that case.
        /// </summary>
        private bool _needResetPlanar;

        private void Awake()
        {
            _damageable = GetComponent<Damageable>();
            _qualitySettingsManager = ContainerHolder.Container.Resolve<QualitySettingsManager>();
            // OnDestroy removes this handler, so the manager keeps no reference to a destroyed
            // component.
            _qualitySettingsManager.OnChangeQuality += UpdateFlares;
        }

        private void OnDestroy()
        {
            _qualitySettingsManager.OnChangeQuality -= UpdateFlares;
        }

        /// <summary>
        /// Only level 2 shows flares; any other level, for example 1, hides them all.
        /// </summary>
        private void UpdateFlares(int level)
        {
            if (level == 2)
            {
                EnableFlares();
            }
            else
            {
                DisableFlares();
            }

        }

        /// <summary>
        /// Reloads only for a new, non-null def, but reapplies flares on every call.
        /// </summary>
        public void SetupCarForMenu(CarDef carDef, WeaponDef weaponDef, string layerName)
        {
            var changed = false;

            if (currentCarDef != carDef && carDef != null)
            {
                LoadCarModel(carDef);
                currentCarDef = carDef;
                changed = true;
            }

            if (currentWeaponDef != weaponDef && weaponDef != null)
            {
                GetComponentInChildren<Forge3D.F3DFXController>().WeaponDef = weaponDef;
                changed = true;
            }

            if (changed)
            {
                var layer = LayerMask.NameToLayer(layerName);
                // Passing true also moves inactive children, so parts that are hidden now still
                // render on the given layer later.
                var trs = GetComponentsInChildren<Transform>(true);
                foreach (var tr in trs)
                {
                    tr.gameObject.layer = layer;
                }
            }

            // Needed after a reload, because TryToSetTransformByDummy re-activated every flare
            // whose dummy exists, whatever the quality.
            UpdateFlares(_qualitySettingsManager.CurrentQuality);
        }

        public void DisableFlares()
        {
            foreach (var item in _flaresDict)
            {
                item.Value.gameObject.SetActive(false);
            }
        }

        public void EnableFlares()
        {
            foreach (var item in _flaresDict)
            {
                item.Value.gameObject.SetActive(true);
            }
        }

        public void ApplyCarState(CarState carState)
        {
            // Injects _definitions before the lookup below.
            ContainerHolder.Container.BuildUp(this);

            if (!_definitions.CarDefDict.ContainsKey(carState.CarId))
            {
                Debug.LogError("CarDefDict does not contain key " + carState.CarId);
            }

            var def = _definitions.CarDefDict[carState.CarId];
            LoadCarModel(def);
        }

        /// <summary>
        /// Sorts renderers by their first material's _SrcBlend. A renderer with SrcAlpha goes to
        /// the transparent list as a whole; any other renderer has all its materials added for
        /// fading. Particle renderers, and renderers whose first material lacks _SrcBlend, are left
        /// out. The lists are cleared first, so repeated calls do not stack entries.
        /// </summary>
        public void LocateMaterialsToFade(GameObject gun)
        {
            opaqueMaterials.Clear();
            transparentRenderer.Clear();

            Renderer[] renderers = _carModel.GetComponentsInChildren<Renderer>();

            foreach (Renderer renderer in renderers)
            {
                if (renderer is ParticleSystemRenderer)
                    continue;

                // Unity's materials property gives this renderer its own material instances, so
                // fading changes only this car.
                var materials = renderer.materials;
                var hs = materials[0].HasProperty("_SrcBlend");

                if (!hs)
                    continue;

                var _srcBlend = materials[0].GetInt("_SrcBlend");
                if (_srcBlend == (int)UnityEngine.Rendering.BlendMode.SrcAlpha)
                {
                    transparentRenderer.Add(renderer);
                }
                else
                {
                    opaqueMaterials.AddRange(materials);
                }
            }

            // The gun's skinned mesh is hidden outright instead of faded.
            var skinnedMeshRenderer = gun.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                transparentRenderer.Add(skinnedMeshRenderer);
            }
        }

        /// <summary>
        /// Tries Cars/Prefabs/&lt;ModelName&gt; first and falls back to Cars/&lt;ModelName&gt;.
        /// </summary>
        public static GameObject LoadCarFbx(CarDef def, Transform slot)
        {
            var resource = Resources.Load("Cars/Prefabs/" + def.ModelName);
            if (resource == null)
            {
                resource = Resources.Load("Cars/" + def.ModelName);
            }

            var carModel = Instantiate(resource) as GameObject;
            // SetParent with false keeps local values; the two lines after it reset them so the
            // model sits at the slot's origin.
            carModel.transform.SetParent(slot, false);
            carModel.transform.localRotation = Quaternion.identity;
            carModel.transform.localPosition = Vector3.zero;

            return carModel;
        }


        /// <summary>
        /// Starts one coroutine per material; all of them run side by side for the same duration.
        /// </summary>
        public void FadeOut(float duration)
        {
            for (int i = 0; i < opaqueMaterials.Count; i++)
            {
                StartCoroutine(FadeOutCoroutine(opaqueMaterials[i], duration));
            }

            for (int i = 0; i < transparentRenderer.Count; i++)
            {
                transparentRenderer[i].enabled = false;
            }

            var planar = gameObject.GetComponentInChildren<PlanarShadowCaster>();
            if (planar != null)
            {
                planar.enabled = false;
                _needResetPlanar = true;
            }

            Visible = false;

            // Stops this car's hitbox from colliding with every listed player's hitbox until
            // FadeIn turns this back.
            for (int i = 0; i < CarScript.PlayersList.Count; i++)
            {
                Physics.IgnoreCollision(_damageable.hitBox, CarScript.PlayersList[i].damageable.hitBox, true);
            }
        }

        /// <summary>
        /// Restores everything at once with no animation: dither is off, alpha is 1, renderers and
        /// the reflection are back on, and gravity is on again.
        /// </summary>
        public void FadeIn()
        {
            for (int i = 0; i < transparentRenderer.Count; i++)
            {
                transparentRenderer[i].enabled = true;
            }

            if (_reflection != null)
            {
                _reflection.SetActive(true);
            }

            for (int i = 0; i < opaqueMaterials.Count; i++)
            {
                opaqueMaterials[i].DisableKeyword("ENABLE_DITHER_FADE");

                if (opaqueMaterials[i].HasProperty("_Color"))
                {
                    var color = opaqueMaterials[i].color;
                    color.a = 1f;
                    opaqueMaterials[i].color = color;
                }
                else if (opaqueMaterials[i].HasProperty("_Alpha"))
                {
                    opaqueMaterials[i].SetFloat("_Alpha", 1f);
                }
            }

            if (_needResetPlanar)
            {
                // Passing true finds the caster even if its object is inactive.
                var planar = gameObject.GetComponentInChildren<PlanarShadowCaster>(true);
                planar.enabled = true;
                _needResetPlanar = false;
            }

            Visible = true;
            GetComponent<CarGravityController>().UseGravity = true;

            for (int i = 0; i < CarScript.PlayersList.Count; i++)
            {
                Physics.IgnoreCollision(_damageable.hitBox, CarScript.PlayersList[i].damageable.hitBox, false);
            }
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, but every lookup below uses the new model.
        /// </summary>
        public void LoadCarModel(CarDef def)
        {
            if (_carModel != null)
            {
                Destroy(_carModel);
            }

            _carModel = LoadCarFbx(def, _container);

            var reflection = _carModel.transform.Find("reflection");
            if (reflection != null)
            {
                _reflection = reflection.gameObject;
            }

            foreach (var pair in _wheelIndexToName)
            {
                // Transform.Find with a plain name searches direct children only; a model without
                // fl, fr, rl or rr leaves this null, and the lines that follow throw.
                var wheelModel = _carModel.transform.Find(pair.Value);

                // All four wheels get the same def.WheelRadiusOverride.
                _vehicleController.wheels[pair.Key].wheelCollider.radius = def.WheelRadiusOverride;
                _vehicleController.wheels[pair.Key].wheelCollider.transform.localPosition = wheelModel.localPosition + _wheelColliderOffset;
                _vehicleController.wheels[pair.Key].wheelTransform = wheelModel;
            }


            var cameraTransform = _carModel.transform.Find("camera");
            if (cameraTransform != null)
            {
                //Camera animation and position depends on it.
                _vehicleViewConfig.viewDistance = -cameraTransform.transform.localPosition.z;
                _vehicleViewConfig.viewHeight = cameraTransform.transform.localPosition.y;
            }

            // Each flare jumps to the model's dummy of the same name and is shown, or is hidden if
            // the model has no such dummy.
            foreach (var item in _flaresDict)
            {
                TryToSetTransformByDummy(item.Value, item.Key, _carModel);
            }

            TryToSetTransformByDummy(_smoke, "smoke", _carModel);
            TryToSetTransformByDummy(_weaponLeft, "gun_left", _carModel);
            TryToSetTransformByDummy(_weaponRight, "gun_right", _carModel);
            TryToSetPropeller(_carModel);
            TryToSetHub("rl_hub", _carModel);
            TryToSetHub("rr_hub", _carModel);
            TryToSetHub("fl_hub", _carModel);
            TryToSetHub("Fr_hub", _carModel);

            _vehicleController.ApplyRotationToWheelVisuals = def.ApplyRotationToWheelVisuals;
            TryToAddTrackUVAnimation();
            AddShadowCaster();
            _carModel.AddComponent<CarLodScript>();
            SetupReflectionProbes();
            SetupCenterOfMass(def);
            RenderMenuShadows();

            // The model's box collider sizes the car's hitbox and is then disabled, so only the
            // hitbox collides; its world position and size are copied, but not its rotation or
            // center.
            var modelCollider = _carModel.GetComponentInChildren<BoxCollider>();
            if (modelCollider != null)
            {
                var damageable = GetComponent<Damageable>();
                damageable.hitBox.transform.position = modelCollider.transform.position;
                damageable.hitBox.size = modelCollider.size;
                modelCollider.enabled = false;
            }

            var collisionChecker = GetComponentInChildren<CollisionChecker>();
            // Rebuilds the six side triggers from the box collider on the checker's object.
            collisionChecker.RecaclulateTriggerSizes();

            var carScript = GetComponent<CarScript>();
            // Needs a SkinnedMeshRenderer on the model's root.
            var mesh = _carModel.GetComponent<SkinnedMeshRenderer>().sharedMesh;
            var extents = mesh.bounds.extents;
            // Width is reused for height. Extents (1, 0.8, 2.2) give (1, 1, 2.2), a shield scale
            // of (155, 155, 341) and an invincible scale of (1.7, 1.7, 2.42).
            var effectSize = new Vector3(extents.x, extents.x, extents.z);
            var shieldTransform = carScript.shieldEffect.GetComponent<Transform>();
            shieldTransform.localScale = 155f * effectSize;
            shieldTransform.localPosition = Vector3.zero;
            carScript.invincibleEffect.transform.localScale = Vector3.Scale(effectSize, new Vector3(1.7f, 1.7f, 1.1f));
        }

        /// <summary>
        /// Keeps the invincible effect level by copying only the car's yaw: a car at Euler (10, 90,
        /// 5) gives the effect (0, 90, 0).
        /// </summary>
        void Update()
        {
            var carScript = GetComponent<CarScript>();

            var tr = carScript.invincibleEffect.transform;
            var rot = transform.rotation.eulerAngles;
            rot.z = 0;
            rot.x = 0;
            tr.rotation = Quaternion.Euler(rot);
        }

        /// <summary>
        /// Runs only in the Main scene; it refreshes the projector shadow for the garage car and
        /// for any car shown on the main menu. The tagged shadow objects must exist there.
        /// </summary>
        private void RenderMenuShadows()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main")
            {
                if (this == CarSelectScreen.GarageCar)
                {
                    var shadow = GameObject.FindWithTag("GarageShadow");
                    shadow.GetComponent<ProjectorShadowController>().UpdateShadow();
                }

                if (Array.IndexOf(MainMenuScreen.CurrentCars, this) != -1)
                {
                    var shadow = GameObject.FindWithTag("MenuShadow");
                    shadow.GetComponent<ProjectorShadowController>().UpdateShadow();
                }
            }
        }

        private void SetupBrake()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main")
            {
                _vehicleController.Brake = true;
            }
        }

        /// <summary>
        /// Outside Main, the controller keeps its own center of mass.
        /// </summary>
        private void SetupCenterOfMass(CarDef def)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main")
            {
                _vehicleController.centerOfMassPosition = def.MassCenterOffset;
                _vehicleController.disallowRuntimeChanges = false;
            }
        }

        private void SetupReflectionProbes()
        {
            SkinnedMeshRenderer smr = _carModel.GetComponent<SkinnedMeshRenderer>();
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            if (scene.name == "Main")
            {
                smr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.BlendProbes;
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BrightStreet")
            {
                smr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
            }
        }

        /// <summary>
        /// Adds no caster in Main. Elsewhere it adds a child that shares the model's mesh in its
        /// bind pose. In BrightStreet that child casts shadows only and sits on the Ground layer.
        /// In other scenes its renderer stays disabled and is handed to a PlanarShadowCaster.
        /// </summary>
        private void AddShadowCaster()
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            if (scene.name == "Main")
            {
                return;
            }

            var shadowcasterObj = new GameObject("shadowcaster");
            shadowcasterObj.transform.SetParent(_carModel.transform, false);

            var renderer = shadowcasterObj.AddComponent<MeshRenderer>();
            renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
            renderer.material = new Material(Shader.Find("Diffuse"));

            var filter = shadowcasterObj.AddComponent<MeshFilter>();
            filter.sharedMesh = _carModel.GetComponent<SkinnedMeshRenderer>().sharedMesh;

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BrightStreet")
            {
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                shadowcasterObj.layer = LayerMask.NameToLayer("Ground");
            }
            else
            {
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                renderer.receiveShadows = false;
                renderer.enabled = false;

                var planar = shadowcasterObj.AddComponent<PlanarShadowCaster>();
                planar._renderer = renderer;
                shadowcasterObj.AddComponent<ClearObjectLayer>();
            }
        }

        /// <summary>
        /// Bounds are in the model's local space; with no SkinnedMeshRenderer, an error is logged
        /// and a zero-sized default is returned.
        /// </summary>
        public Bounds GetBoundingBox()
        {
            var skinned = _carModel.GetComponent<SkinnedMeshRenderer>();
            if (skinned != null)
            {
                return skinned.localBounds;
            }

            Debug.LogError("Can't get bounding box because mesh is null");
            return default(Bounds);
        }


        /// <summary>
        /// Adds one TracksScript per material whose name contains "tracks", each given its own
        /// material index; two such materials give two components.
        /// </summary>
        private void TryToAddTrackUVAnimation()
        {
            var renderer = _carModel.GetComponent<Renderer>();
            if (renderer == null)
                return;

            for (int i = 0; i < renderer.sharedMaterials.Length; i++)
            {
                var material = renderer.sharedMaterials[i];
                if (material.name.Contains("tracks"))
                {
                    var tracksScript = _carModel.AddComponent<TracksScript>();
                    tracksScript.Renderer = renderer;
                    tracksScript.MaterialIndex = i;
                }
            }
        }

        private void TryToSetHub(string hubName, GameObject carModel)
        {
            var hub = carModel.transform.Find(hubName);
            if (hub != null)
            {
                hub.gameObject.AddComponent<HubScript>();
            }
        }

        /// <summary>
        /// A null transform is ignored; otherwise the world pose is copied from the dummy, or the
        /// object is hidden when the dummy is absent.
        /// </summary>
        private void TryToSetTransformByDummy(Transform tr, string dummyName, GameObject carModel)
        {
            if (tr == null)
                return;

            var newDummy = carModel.transform.Find(dummyName);
            if (newDummy != null)
            {
                tr.position = newDummy.position;
                tr.rotation = newDummy.rotation;
                tr.gameObject.SetActive(true);
            }
            else
            {
                tr.gameObject.SetActive(false);
            }
        }

        private void TryToSetPropeller(GameObject carModel)
        {
            var propeller = carModel.transform.Find("propeller");
            if (propeller != null)
            {
                propeller.gameObject.AddComponent<PropellerScript>();
            }
        }

        public void OnBeforeSerialize()
        {

        }

        /// <summary>
        /// Unity calls this after loading serialized fields, before Awake, so the dictionary is
        /// ready for UpdateFlares. The indexer overwrites keys, so running it again does not throw
        /// on duplicates.
        /// </summary>
        public void OnAfterDeserialize()
        {
            _flaresDict["taillight_right"] = _taillight_right; 
            _flaresDict["taillight_left"] = _taillight_left; 
            _flaresDict["reverse_right"] = _reverse_right; 
            _flaresDict["reverse_left"] = _reverse_left; 
            _flaresDict["headlight_right_1"] = _headlight_right_1; 
            _flaresDict["headlight_left_1"] = _headlight_left_1; 
            _flaresDict["brakelight_right"] = _brakelight_right; 
            _flaresDict["brakelight_left"] = _brakelight_left;
        }

        /// <summary>
        /// Alpha falls linearly as timer / duration. With duration 0.5 and 0.1-second frames it
        /// goes 0.8, 0.6, 0.4, 0.2 and then about 0. A duration of 0 skips the loop, and the final
        /// set forces alpha to 0 in every case.
        /// </summary>
        private IEnumerator FadeOutCoroutine(Material material, float duration)
        {
            material.EnableKeyword("ENABLE_DITHER_FADE");
            if (_reflection != null)
            {
                _reflection.SetActive(false);
            }

            if (material.HasProperty("_Color"))
            {
                var color = material.color;
                float timer = duration;
                while (timer > 0f)
                {
                    timer -= Time.deltaTime;
                    color.a = timer / duration;
                    material.color = color;
                    yield return null;
                }

                color.a = 0f;
                material.color = color;
            }
            else if (material.HasProperty("_Alpha"))
            {
                float timer = duration;
                while (timer > 0f)
                {
                    timer -= Time.deltaTime;
                    float alpha = timer / duration;
                    material.SetFloat("_Alpha", alpha);
                    yield return null;
                }

                material.SetFloat("_Alpha", 0f);
            }

            yield return null;
        }
    }
}
