// Working replacement for JSONObject (Defective Studios): a JSON tree that System.Text.Json parses and writes.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
	public delegate void FieldNotFound(string name);

	/// <summary>The children: an array's items, or an object's values (in the order of their keys).</summary>
	public List<JSONObject> list = new List<JSONObject>();
	Type type;
	readonly List<string> keys = new List<string>();
	string str;   // a string, or a number's text
	bool b;

	JSONObject(Type type) { this.type = type; }

	/// <summary>Parses the text; text that is not JSON gives a NULL object. Depth and strictness are not limited.</summary>
	public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
	{
		try
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = !strict, CommentHandling = strict ? JsonCommentHandling.Disallow : JsonCommentHandling.Skip };
			using (var doc = JsonDocument.Parse(json ?? "", options)) Read(doc.RootElement);
		}
		catch (JsonException) { type = Type.NULL; list.Clear(); keys.Clear(); }
	}

	public static JSONObject Create(Type type) => new JSONObject(type);
	public static JSONObject Create(string json) => new JSONObject(json, -2, false, false);

	void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(From(p.Value)); }
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (var item in e.EnumerateArray()) list.Add(From(item));
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number: type = Type.NUMBER; str = e.GetRawText(); break;
			case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			default: type = Type.NULL; break;
		}
	}
	static JSONObject From(JsonElement e) { var o = new JSONObject(Type.NULL); o.Read(e); return o; }

	/// <summary>The field of an object, or null.</summary>
	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? list[i] : null;
	}

	/// <summary>Reads a string field (a number field gives its text); false, and fail is told, when there is none.</summary>
	public bool GetField(ref string field, string name, FieldNotFound fail = null)
	{
		JSONObject f = GetField(name);
		if (f != null && (f.type == Type.STRING || f.type == Type.NUMBER)) { field = f.str; return true; }
		fail?.Invoke(name);
		return false;
	}

	/// <summary>Reads a number field as an int; false, and fail is told, when there is none.</summary>
	public bool GetField(ref int field, string name, FieldNotFound fail = null)
	{
		JSONObject f = GetField(name);
		if (f != null && f.type == Type.NUMBER) { field = (int)double.Parse(f.str, CultureInfo.InvariantCulture); return true; }
		fail?.Invoke(name);
		return false;
	}

	/// <summary>Adds a number field (the object becomes an OBJECT if it was not).</summary>
	public void AddField(string name, int value)
	{
		if (type != Type.OBJECT) { type = Type.OBJECT; list.Clear(); keys.Clear(); }
		keys.Add(name);
		list.Add(new JSONObject(Type.NUMBER) { str = value.ToString(CultureInfo.InvariantCulture) });
	}

	/// <summary>The JSON text, without spaces.</summary>
	public override string ToString()
	{
		var stream = new MemoryStream();
		using (var w = new Utf8JsonWriter(stream)) Write(w);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++) { w.WritePropertyName(keys[i]); list[i].Write(w); }
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (var item in list) item.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue(str); break;
			case Type.NUMBER: w.WriteRawValue(str); break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
