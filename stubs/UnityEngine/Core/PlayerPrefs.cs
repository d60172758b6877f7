// Stands in for the Unity engine (UnityEngine.CoreModule): PlayerPrefs, kept in the file PlayerPrefs.json in the data
// folder (EngineHost.DataFolder). Every change is written through to the file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store s_Store;

		static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_Store == null)
					s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_Options) : new Store();
				return s_Store;
			}
		}

		internal static void Unload() { s_Store = null; }

		static void Write()
		{
			Directory.CreateDirectory(EngineHost.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, s_Options));
		}

		static void Remove(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		/// <summary>
		/// Each set writes the file at once; Unity keeps changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Write(); }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Write(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.Ints.TryGetValue(key, out int l_v) ? l_v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Data.Floats.TryGetValue(key, out float l_v) ? l_v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.Strings.TryGetValue(key, out string l_v) ? l_v : defaultValue; }

		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Write(); }

		public static void DeleteAll()
		{
			s_Store = new Store();
			Write();
		}

		public static void Save() { Write(); }
	}
}
