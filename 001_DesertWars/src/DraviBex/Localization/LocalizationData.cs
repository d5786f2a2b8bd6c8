using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DraviBex.Localization {
	/// <summary>
	/// The game's texts in every language, read from the strings file in Resources: one object per
	/// locale code ("en_US" ...), in the order of the languages list, each mapping keys to texts.
	/// A key the current language lacks falls back to the default language, and then to the key
	/// itself. The chosen language is kept in the player's prefs.
	/// </summary>
	public class LocalizationData : ILocalization {
		public const string StringsPath = "Localization/strings";
		public const string DefaultLocale = "en_US";
		private const string LocalePrefsKey = "Locale";

		private static readonly string[] AsianLocales = { "zh_CN", "zh_TW", "ja_JP", "ko_KR" };

		private readonly Dictionary<string, Dictionary<string, string>> _strings = new Dictionary<string, Dictionary<string, string>>();
		private string _currentLocale;

		public event Action OnChangeLocale;

		public List<string> Languages { get; private set; }

		public LocalizationData() {
			Languages = new List<string>();
			var file = Resources.Load<TextAsset>(StringsPath);
			if (file != null) {
				foreach (var language in JObject.Parse(file.text).Properties()) {
					var texts = new Dictionary<string, string>();
					foreach (var entry in ((JObject) language.Value).Properties()) {
						texts[entry.Name] = (string) entry.Value;
					}
					_strings[language.Name] = texts;
					Languages.Add(language.Name);
				}
			}
			else {
				Debug.LogError("Localization strings not found: " + StringsPath);
			}

			var saved = PlayerPrefs.GetString(LocalePrefsKey, DefaultLocale);
			_currentLocale = Languages.Contains(saved) ? saved : DefaultLocale;
		}

		/// <summary>
		/// Setting a language the strings file has saves it and raises OnChangeLocale; any other
		/// value is ignored.
		/// </summary>
		public string CurrentLocale {
			get { return _currentLocale; }
			set {
				if (value == _currentLocale || !Languages.Contains(value)) {
					return;
				}
				_currentLocale = value;
				PlayerPrefs.SetString(LocalePrefsKey, value);
				PlayerPrefs.Save();
				if (OnChangeLocale != null) {
					OnChangeLocale();
				}
			}
		}

		/// <summary>
		/// Chinese, Japanese and Korean texts are set in larger type.
		/// </summary>
		public bool IsAsian {
			get { return Array.IndexOf(AsianLocales, _currentLocale) >= 0; }
		}

		public string Get(string key) {
			if (key == null) {
				return null;
			}
			string text;
			Dictionary<string, string> texts;
			if (_strings.TryGetValue(_currentLocale, out texts) && texts.TryGetValue(key, out text)) {
				return text;
			}
			if (_strings.TryGetValue(DefaultLocale, out texts) && texts.TryGetValue(key, out text)) {
				return text;
			}
			return key;
		}
	}
}
