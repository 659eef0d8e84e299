// Stand-in for UnityEngine.PlayerPrefs (Unity engine): values in memory, written to and read from the JSON file at FilePath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		private class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store store;

		/// <summary>The file behind the prefs; the Host and the tests set it. Null keeps them in memory only.</summary>
		public static string FilePath;

		private static Store Data {
			get {
				if(store == null) {
					store = FilePath != null && File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				}
				return store;
			}
		}

		/// <summary>Drops what is in memory, so the next read comes from the file again.</summary>
		internal static void Reload() {
			store = null;
		}

		public static void Save() {
			if(FilePath != null) {
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
			}
		}

		public static bool HasKey(string key) {
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static void DeleteAll() {
			store = new Store();
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue) {
			return Data.ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			DeleteKey(key);
			Data.ints[key] = value;
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue) {
			return Data.strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			DeleteKey(key);
			Data.strings[key] = value;
		}
	}
}
