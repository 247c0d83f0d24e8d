// Stand-in for UnityEngine.Resources and TextAsset: data files come from Resources/ beside the program; art
// and prefabs are not shipped, so any other path gives a blank placeholder named after it. A path in one of
// the shipped data folders that names no file gives null, as Unity does for a missing asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> _placeholders = new Dictionary<string, GameObject>();
		static readonly string[] _textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static TextAsset LoadText(string path)
		{
			foreach (string ext in _textExtensions)
			{
				string file = Path.Combine(Folder, path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}

		public static Object Load(string path)
		{
			TextAsset text = LoadText(path);
			if (text != null) return text;
			string folder = Path.GetDirectoryName(path);
			return !string.IsNullOrEmpty(folder) && Directory.Exists(Path.Combine(Folder, folder)) ? null : Placeholder(path);
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset)) return LoadText(path);
			if (type == typeof(GameObject) || type == typeof(Object)) return Load(path);
			if (typeof(Component).IsAssignableFrom(type)) return Placeholder(path).GetComponent(type);
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileName(path);
			return asset;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static GameObject Placeholder(string path)
		{
			if (!_placeholders.TryGetValue(path, out GameObject go) || go == null)
				_placeholders[path] = go = new GameObject(Path.GetFileName(path), true);
			return go;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(byte[] data) { _bytes = data; }
		public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return _bytes; } }
	}
}
