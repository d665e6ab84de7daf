// Replacement for NGUI's Localization: reads the game's "Localization" CSV (a header line "KEY,English,Turkish",
// then one "key,text,text" line per key; quoted fields may hold commas, quotes ("") and line breaks; "\n" is a
// line break) through Resources.Load<TextAsset>. Get answers in `language`; a missing key answers the key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] languages;
	static Dictionary<string, string[]> texts;
	static string current;

	static Localization() { Player.ResetHooks += () => { languages = null; texts = null; current = null; }; }

	/// <summary>The language Get answers in ("English", "Turkish"): the file's first one until set.</summary>
	public static string language
	{
		get { Load(); return current ?? (languages.Length > 0 ? languages[0] : "English"); }
		set => current = value;
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		Load();
		if (!texts.TryGetValue(key, out string[] values)) return key;
		int i = System.Array.IndexOf(languages, language);
		if (i >= 0 && i < values.Length && values[i].Length > 0) return values[i];
		return values.Length > 0 && values[0].Length > 0 ? values[0] : key;
	}

	static void Load()
	{
		if (texts != null) return;
		texts = new Dictionary<string, string[]>();
		languages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0) return;
		languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row.Count < 2 || row[0].Length == 0) continue;
			texts[row[0]] = row.GetRange(1, row.Count - 1).ConvertAll(v => v.Replace("\\n", "\n")).ToArray();
		}
	}

	static List<List<string>> ParseCsv(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		bool quoted = false;
		text = text.TrimStart('\uFEFF');
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString()); field.Clear();
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
