// Stand-in for Unity's UnityEngine.PlayerPrefs: values kept in memory and written to the host's file on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		private static string _filePath;

		// The host's part: the file Save writes. Setting it reads the file when it exists (replacing what is in memory).
		public static string FilePath
		{
			get { return _filePath; }
			set
			{
				_filePath = value;
				if (!string.IsNullOrEmpty(value) && File.Exists(value))
				{
					Read(value);
				}
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		// The default also when the key holds a value of another type, as in Unity.
		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		// Writes every key to FilePath as JSON: { "key": { "int" | "float" | "string": value } }.
		public static void Save()
		{
			// With no FilePath, Save writes nothing and the values last only for the process.
			// Unity's Save always writes to the platform's preference store.
			if (string.IsNullOrEmpty(_filePath))
			{
				return;
			}
			string folder = Path.GetDirectoryName(Path.GetFullPath(_filePath));
			Directory.CreateDirectory(folder);
			using (FileStream stream = File.Create(_filePath))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in Values)
				{
					writer.WriteStartObject(pair.Key);
					if (pair.Value is int)
					{
						writer.WriteNumber("int", (int)pair.Value);
					}
					else if (pair.Value is float)
					{
						writer.WriteNumber("float", (float)pair.Value);
					}
					else
					{
						writer.WriteString("string", (string)pair.Value);
					}
					writer.WriteEndObject();
				}
				writer.WriteEndObject();
			}
		}

		private static void Read(string path)
		{
			Values.Clear();
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty entry in document.RootElement.EnumerateObject())
				{
					foreach (JsonProperty typed in entry.Value.EnumerateObject())
					{
						switch (typed.Name)
						{
							case "int":
								Values[entry.Name] = typed.Value.GetInt32();
								break;
							case "float":
								Values[entry.Name] = typed.Value.GetSingle();
								break;
							case "string":
								Values[entry.Name] = typed.Value.GetString();
								break;
						}
					}
				}
			}
		}
	}
}
