/*
 * On start, resolves the quality settings manager from the DI container. When the object's root
 * car is the player's car, or the active scene is "Main", it pins every child LOD group to LOD 0,
 * the most detailed level.
 */
using DraviBex.QualitySwitcher;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarLodScript : MonoBehaviour
{
	private QualitySettingsManager _qualitySettingsManager;
	public bool forceLow;

	private bool isDefaultHigh;

	private void Start()
	{
		_qualitySettingsManager = ContainerHolder.Container.Resolve<QualitySettingsManager>(null);
		
		var isDeviceLow = _qualitySettingsManager.CurrentQuality == (int)QualitySettingsManager.QualityLevel.Low;
		
		var sceneName = SceneManager.GetActiveScene().name;
		
		var isInMenu = sceneName == "Main";
		
		var car = transform.root.GetComponent<CarScript>();
		// A root without a CarScript counts as not the player, so its LOD groups keep their normal
		// switching outside the menu.
		var isPlayer = car != null && CarScript.Player == car;

		if (isPlayer || isInMenu)
		{
			var lods = GetComponentsInChildren<LODGroup>();
			foreach (var lod in lods)
			{
				lod.ForceLOD(0);
			}
		}
	}
}
