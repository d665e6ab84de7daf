// Stand-in for UnityEngine's Resources, PlayerPrefs, SystemInfo and physics queries. Resources ask the host
// for named prefabs; text assets are read from the game's Resources data files; a texture that the host
// lacks is a blank placeholder named after its path. PlayerPrefs keep values in memory for the run, and in the
// host's prefs file (if it names one) between runs, as Unity keeps them on disk.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1;
		public bool allowSceneActivation = true;
		public int priority;
	}

	public static class Resources
	{
		/// <summary>Where the game's Resources data files are (copied beside the build).</summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			Object prefab = Player.LoadPrefab(path);
			if (prefab is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			if (prefab != null && type.IsInstanceOfType(prefab)) return prefab;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string dir = Path.Combine(folder, Path.GetDirectoryName(path));
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file != null) return new TextAsset { name = path, text = File.ReadAllText(file) };
			}
			if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(64, 64) { name = path };
			return null;
		}
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static PlayerPrefs() { Player.ResetHooks += values.Clear; }
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) => values.Remove(key);
		public static void DeleteAll() => values.Clear();
		/// <summary>The file where the prefs are kept between runs (the host sets it); null: memory only.</summary>
		public static string file;
		/// <summary>Reads the prefs file, as the player does at start.</summary>
		public static void Load()
		{
			if (file == null || !File.Exists(file)) return;
			foreach (var kv in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
				values[kv.Key] = kv.Value[0] == 'i' ? int.Parse(kv.Value.Substring(1)) : kv.Value[0] == 'f' ? float.Parse(kv.Value.Substring(1), CultureInfo.InvariantCulture) : kv.Value.Substring(1);
		}
		/// <summary>Writes the prefs file: each value with its kind (i, f or s) before it.</summary>
		public static void Save()
		{
			if (file != null) File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values.ToDictionary(kv => kv.Key,
				kv => kv.Value is int i ? "i" + i : kv.Value is float f ? "f" + f.ToString("R", CultureInfo.InvariantCulture) : "s" + kv.Value)));
		}
	}

	public enum SystemLanguage { English, Turkish, German, French, Spanish, Unknown }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = Environment.MachineName + "-" + Environment.ProcessId;
		public static string deviceModel = "Stand-in device";
		public static string operatingSystem = Environment.OSVersion.ToString();
		public static int systemMemorySize = 2048;
		public static DeviceType deviceType = DeviceType.Handheld;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	/// <summary>A contact that the host reports (physics is not simulated).</summary>
	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 relativeVelocity;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
		public Collider collider => gameObject.GetComponent<Collider>();
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.GetComponent<Rigidbody>();
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;

		/// <summary>Tests the bounds of active colliders in the mask, nearest first.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default;
			direction = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0) continue;
				if (Hit(c.bounds, origin, direction, out float d) && d <= best)
				{
					best = d; found = true;
					hit = new RaycastHit { point = origin + direction * d, distance = d, collider = c, normal = -direction };
				}
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(origin, direction, out _, maxDistance, layerMask);

		/// <summary>Slab test of a ray against a box.</summary>
		static bool Hit(Bounds b, Vector3 o, Vector3 d, out float distance)
		{
			float near = 0, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < b.min[i] || o[i] > b.max[i]) { distance = 0; return false; } continue; }
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2)); far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}
}
