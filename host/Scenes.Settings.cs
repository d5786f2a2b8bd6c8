// The host's part of the settings and account screens, and the help widgets.
using System;
using System.Collections.Generic;
using DesertWars;
using DraviBex.QualitySwitcher;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The game's audio mixer, the asset that the settings screen and the loader of the saved
		/// levels both point at (the stand-in's mixer, as Unity's, has no public constructor).
		/// </summary>
		private static readonly AudioMixer AudioMixer = (AudioMixer)Activator.CreateInstance(typeof(AudioMixer), true);

		private static void RegisterSettings()
		{
			Resources.RegisterPrefab(typeof(SettingsScreen).Name, BuildSettingsScreen);
		}

		/// <summary>
		/// The object of the scene "Main" that gives the mixer the player's saved levels at the start.
		/// </summary>
		private static void BuildAudioMixerSettingsLoader()
		{
			SceneObject(typeof(AudioMixerSettingsLoader).Name, "Untagged", loader =>
				Set(loader.AddComponent<AudioMixerSettingsLoader>(), "_audioMixer", AudioMixer));
		}

		/// <summary>
		/// The settings screen's three tabs and what each holds: the settings (volume sliders, a
		/// toggle for each quality level in a group, the sign-in, version and id texts), the list of
		/// languages with the item it clones, the promo code's field and button.
		/// </summary>
		private static GameObject BuildSettingsScreen()
		{
			var screen = new GameObject(typeof(SettingsScreen).Name);
			var settings = screen.AddComponent<SettingsScreen>();
			Set(settings, "_audioMixer", AudioMixer);

			var settingsTab = Child(screen, "SettingsTab");
			foreach (var field in new[] { "_soundVolume", "_musicVolume" })
				Set(settings, field, Child<Slider>(settingsTab, field));
			var quality = Child<ToggleGroup>(settingsTab, "_qualityToggles").gameObject;
			var toggles = new List<Toggle>();
			foreach (var level in Enum.GetNames(typeof(QualitySettingsManager.QualityLevel)))
				toggles.Add(Child<Toggle>(quality, level));
			Set(settings, "_qualityToggles", toggles.ToArray());
			foreach (var field in new[] { "_googlePlayStatus", "_googlePlayButtonLabel", "_buildVersion", "_playerId" })
				Set(settings, field, Child<TextMeshProUGUI>(settingsTab, field));
			Set(settings, "_socialNetworkButton", Child<Button>(settingsTab, "_socialNetworkButton").gameObject);
			Set(settings, "_googlePlayIcon", Child<Image>(settingsTab, "_googlePlayIcon"));

			var languageTab = Child(screen, "LanguageTab");
			var languages = Child(languageTab, "_languageContainer");
			var languageItem = Child<LanguageItem>(languages, "_languageItem");
			// The item's colours: not selected, selected.
			Set(languageItem, "_colors", new[] { Color.white, Color.yellow });
			Set(settings, "_languageContainer", languages.transform);
			Set(settings, "_languageItem", languageItem);

			var promoTab = Child(screen, "PromoCodeTab");
			Set(settings, "_promoCode", Child<TMP_InputField>(promoTab, "_promoCode"));
			Set(settings, "_promoCodesBtn", Child<Button>(promoTab, "_promoCodesBtn").gameObject);

			Set(settings, "tabs", new List<GameObject> { settingsTab, languageTab, promoTab });
			return screen;
		}
	}
}
