/*
 * Encoding walks the value tree once, appending to a single StringBuilder through the recursive
 * Write, and Decoding parses the text with JsonDocument and converts the root element through the
 * recursive Read. Both are static and share no state, so calls need no order.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON for the game's Hashtables: Encoding writes a Hashtable (nested Hashtables, lists, strings,
/// numbers, enums as their numbers) as a JSON object; Decoding reads a JSON object back into a
/// Hashtable, objects as Hashtables, arrays as ArrayLists, numbers as int, long or double.
/// </summary>
public class JSONPaser
{
	public static string Encoding(Hashtable table)
	{
		StringBuilder builder = new StringBuilder();
		Write(builder, table);
		return builder.ToString();
	}

	public static Hashtable Decoding(string json)
	{
		// A null or empty string gives an empty Hashtable instead of a parse error.
		if (string.IsNullOrEmpty(json))
			return new Hashtable();

		using (JsonDocument document = JsonDocument.Parse(json))
			return Read(document.RootElement) as Hashtable ?? new Hashtable();
	}

	private static void Write(StringBuilder builder, object value)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else if (value is string || value is char)
		{
			builder.Append(JsonSerializer.Serialize(value.ToString()));
		}
		else if (value is bool)
		{
			builder.Append((bool)value ? "true" : "false");
		}
		else if (value is Enum)
		{
			builder.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is float)
		{
			builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is double || value is decimal)
		{
			builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible && !(value is DateTime))
		{
			builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else if (value is IDictionary)
		{
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first) builder.Append(',');
				first = false;
				builder.Append(JsonSerializer.Serialize(Convert.ToString(entry.Key, CultureInfo.InvariantCulture)));
				builder.Append(':');
				Write(builder, entry.Value);
			}
			builder.Append('}');
		}
		else if (value is IEnumerable)
		{
			builder.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first) builder.Append(',');
				first = false;
				Write(builder, item);
			}
			builder.Append(']');
		}
		else
		{
			builder.Append(JsonSerializer.Serialize(value.ToString()));
		}
	}

	private static object Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = Read(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Read(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				// For example, 5 reads as int, 3000000000 as long and 1.5 as double.
				if (element.TryGetInt32(out int i)) return i;
				if (element.TryGetInt64(out long l)) return l;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			// JSON null becomes null.
			default:
				return null;
		}
	}
}
