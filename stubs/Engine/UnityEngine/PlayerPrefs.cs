// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file (the environment variable PLAYERPREFS_FILE, else
// playerprefs.json in the working folder), so a second start sees what the first one saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;
		static string _file;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.CurrentDirectory, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null || _file != FilePath)
				{
					_file = FilePath;
					_values = File.Exists(_file)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file)) ?? new Dictionary<string, string>()
						: new Dictionary<string, string>();
				}
				return _values;
			}
		}

		static void Set(string key, string value) { Values[key] = value; Save(); }
		static bool TryGet(string key, out string value) { return Values.TryGetValue(key, out value); }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return TryGet(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}
}
