// Stands in for Unity's engine (UnityEngine): preferences kept in the file PlayerPrefs.json under
// Application.persistentDataPath; Save writes it.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Each value is kept with its kind: "i:", "f:" or "s:".
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return prefs;
			}
		}

		internal static void Forget() { prefs = null; }

		static string Get(string key, string kind)
		{
			return Prefs.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }

		public static void SetInt(string key, int value) { Prefs[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Prefs[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Prefs[key] = "s:" + value; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "i:");
			return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "f:");
			return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}
}
