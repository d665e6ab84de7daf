// Working replacement for CryptoPlayerPrefs and CryptoPlayerPrefsX: plain UnityEngine.PlayerPrefs under the same keys (longs as text, bools as 1/0, string arrays as JSON).
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public static class CryptoPlayerPrefs
{
	public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
	public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
	public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
	/// <summary>Adds one to the int (0 when missing).</summary>
	public static void IncrementInt(string key) => SetInt(key, GetInt(key) + 1);
	public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
	public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
	public static long GetLong(string key, long defaultValue = 0) =>
		long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : defaultValue;
	public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
	public static void Save() => PlayerPrefs.Save();
}

public static class CryptoPlayerPrefsX
{
	public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;
	public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
	/// <summary>The saved array, or an empty one when there is none.</summary>
	public static string[] GetStringArray(string key)
	{
		string text = PlayerPrefs.GetString(key, null);
		return string.IsNullOrEmpty(text) ? new string[0] : JsonSerializer.Deserialize<string[]>(text) ?? new string[0];
	}
	public static void SetStringArray(string key, string[] value) => PlayerPrefs.SetString(key, JsonSerializer.Serialize(value ?? new string[0]));
}
