// Stand-in for the MiniJSON plug-in: jsonDecode gives Hashtable, ArrayList, double, string, bool or
// null (null for text that is not JSON); jsonEncode writes those and lists, dictionaries and other
// numbers. The reading and writing are handed on to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Decode(doc.RootElement);
		}
		catch (Exception) { return null; }
	}

	static object Decode(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable ht = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) ht[p.Name] = Decode(p.Value);
				return ht;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Decode(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string jsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				Encode(writer, json);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static void Encode(Utf8JsonWriter w, object value)
	{
		if (value == null) w.WriteNullValue();
		else if (value is string || value is char || value is Enum) w.WriteStringValue(value.ToString());
		else if (value is bool) w.WriteBooleanValue((bool)value);
		else if (value is IDictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				w.WritePropertyName(entry.Key.ToString());
				Encode(w, entry.Value);
			}
			w.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			w.WriteStartArray();
			foreach (object item in (IEnumerable)value) Encode(w, item);
			w.WriteEndArray();
		}
		else if (value is float) w.WriteNumberValue((float)value);
		else if (value is double) w.WriteNumberValue((double)value);
		else if (value is decimal) w.WriteNumberValue((decimal)value);
		else if (value.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value));
		else w.WriteStringValue(value.ToString());
	}
}
