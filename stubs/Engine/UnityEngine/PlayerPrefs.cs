// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file (the environment variable PLAYERPREFS_FILE, else
// playerprefs.json in the working folder), so a second start sees what the first one saved. Each key keeps the
// type it was set with, as the engine's do: an int (a JSON number) reads back only with GetInt, a string only
// with GetString; the other reads the default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;
		static string _file;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.CurrentDirectory, "playerprefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null || _file != FilePath)
				{
					_file = FilePath;
					_values = File.Exists(_file)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_file)).ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString())
						: new Dictionary<string, object>();
				}
				return _values;
			}
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
	}
}
