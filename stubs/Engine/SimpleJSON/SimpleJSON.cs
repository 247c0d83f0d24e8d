// Stand-in for the SimpleJSON library (an outside JSON reader the game reads server answers with): JSON.Parse
// gives a tree of JSONNode (JSONClass for objects, JSONArray for arrays, JSONData for values). A key or index
// that is missing gives an empty node whose numbers are 0, whose Count is 0 and that equals null, as the library
// does. Parsing is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode : IEnumerable<JSONNode>
	{
		public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } set { } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return string.Empty; } set { } }

		public string AsString { get { return Value; } }
		public int AsInt
		{
			get
			{
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
			}
		}
		public float AsFloat { get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; } }

		public virtual IEnumerator<JSONNode> GetEnumerator() { yield break; }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString() { return Value; }

		public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
		public static implicit operator JSONNode(string value) { return new JSONData(value); }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && (ReferenceEquals(a, null) || a is JSONLazyCreator)) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	/// <summary>A JSON object: named children in the order they came.</summary>
	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();
		readonly List<string> _keys = new List<string>();

		public override JSONNode this[string key]
		{
			get { return _items.TryGetValue(key, out JSONNode n) ? n : new JSONLazyCreator(); }
			set { if (!_items.ContainsKey(key)) _keys.Add(key); _items[key] = value; }
		}
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < _keys.Count ? _items[_keys[index]] : new JSONLazyCreator(); }
			set { if (index >= 0 && index < _keys.Count) _items[_keys[index]] = value; }
		}
		public override int Count { get { return _items.Count; } }
		public override IEnumerator<JSONNode> GetEnumerator() { foreach (string k in _keys) yield return _items[k]; }
	}

	/// <summary>A JSON array.</summary>
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> _list = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < _list.Count ? _list[index] : new JSONLazyCreator(); }
			set { if (index >= 0 && index < _list.Count) _list[index] = value; else _list.Add(value); }
		}
		public override int Count { get { return _list.Count; } }
		public void Add(JSONNode node) { _list.Add(node); }
		public override IEnumerator<JSONNode> GetEnumerator() { return _list.GetEnumerator(); }
	}

	/// <summary>A string, number, true, false or null, kept as its text.</summary>
	public class JSONData : JSONNode
	{
		string _value;
		public JSONData(string value) { _value = value; }
		public override string Value { get { return _value; } set { _value = value; } }
	}

	/// <summary>What a missing key or index gives: empty, and equal to null.</summary>
	public class JSONLazyCreator : JSONNode { }

	public static class JSON
	{
		/// <summary>The tree of the text; null for empty text. Text that is not JSON throws.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
				return Convert(doc.RootElement);
		}

		static JSONNode Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass o = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = Convert(p.Value);
					return o;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) a.Add(Convert(item));
					return a;
				case JsonValueKind.String: return new JSONData(e.GetString());
				case JsonValueKind.True: return new JSONData("true");
				case JsonValueKind.False: return new JSONData("false");
				case JsonValueKind.Null: return new JSONData(string.Empty);
				default: return new JSONData(e.GetRawText());
			}
		}
	}
}
