// Stand-in for UnityEngine's engine services: Time, Screen, Application, Debug, Camera, renderers,
// rigidbodies (no simulation), colliders, audio and other plain components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static double now;
		public static float time => (float)now;
		public static float timeSinceLevelLoad => (float)now;
		public static float fixedTime => (float)now;
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = Player.FrameStep;
		public static float unscaledDeltaTime => Player.FrameStep;
		public static float unscaledTime => realtimeSinceStartup;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		internal static void Reset() { now = 0; deltaTime = 0; timeScale = 1; frameCount = 0; realtimeSinceStartup = 0; fixedDeltaTime = Player.FrameStep; }
		internal static void Advance()
		{
			deltaTime = Player.FrameStep * timeScale;
			if (frameCount > 0) { now += deltaTime; realtimeSinceStartup += Player.FrameStep; }
			frameCount++;
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static float dpi = 160;
		public static bool fullScreen;
		public static int sleepTimeout;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static int targetFrameRate;
		public static ThreadPriority backgroundLoadingPriority;
		public static string loadedLevelName => Player.currentScene;
		public static int loadedLevel => Player.sceneOrder.IndexOf(Player.currentScene);
		public static void LoadLevel(string name) => Player.RequestLoad(name);
		public static void LoadLevel(int index) => Player.RequestLoad(Player.sceneOrder[index]);
		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		/// <summary>
		/// Only logs, unlike Unity, which closes the player.
		/// </summary>
		public static void Quit() => Debug.Log("Application.Quit");
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
		public static void DrawLine(Vector3 a, Vector3 b, Color c = default) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c = default) { }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public bool orthographic;
		public float orthographicSize = 5;
		public float depth;
		public Color backgroundColor;
		public int cullingMask = -1;
		public float aspect => (float)Screen.width / Screen.height;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera mainCamera => main;
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();

		float Focal => orthographic ? Screen.height / 2f / orthographicSize : Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		Vector3 Local(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = Local(world);
			float k = orthographic ? Focal : Focal / p.z;
			return new Vector3(Screen.width / 2f + p.x * k, Screen.height / 2f + p.y * k, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float k = orthographic ? 1 / Focal : s.z / Focal;
			var local = new Vector3((s.x - Screen.width / 2f) * k, (s.y - Screen.height / 2f) * k, s.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 s = WorldToScreenPoint(world);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
		}

		/// <summary>Whether a world point lies in this camera's view.</summary>
		internal bool Sees(Vector3 world)
		{
			Vector3 s = WorldToScreenPoint(world);
			return s.z > nearClipPlane && s.z < farClipPlane && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		public Material(Material source)
		{
			color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			foreach (var p in source.props) props[p.Key] = p.Value;
		}
		public Material(Shader shader) { this.shader = shader; }
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void SetColor(string prop, Color c) { if (prop == "_Color") color = c; props[prop] = c; }
		public Color GetColor(string prop) => prop == "_Color" ? color : props.TryGetValue(prop, out var v) ? (Color)v : Color.white;
		public void SetTexture(string prop, Texture t) { if (prop == "_MainTex") mainTexture = t; props[prop] = t; }
		public void SetFloat(string prop, float f) => props[prop] = f;
		public float GetFloat(string prop) => props.TryGetValue(prop, out var v) ? (float)v : 0;
		public void SetVector(string prop, Vector4 v) => props[prop] = v;
		public Vector4 GetVector(string prop) => props.TryGetValue(prop, out var v) ? (Vector4)v : (Vector4)GetColor(prop);
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
	}
	public class Shader : Object
	{
		/// <summary>
		/// Never null: any name gives a new shader, unlike Unity, which returns null for an unknown
		/// shader.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		// As in Unity: material(s) are this renderer's own copies, made at first use (so an instantiated copy does
		// not share them with its prefab); sharedMaterial(s) are the ones it holds, maybe shared.
		Material[] mats = { new Material() };
		int ownedBy;
		Material[] Own()
		{
			if (ownedBy != GetInstanceID()) { mats = mats.Select(m => m == null ? null : new Material(m)).ToArray(); ownedBy = GetInstanceID(); }
			return mats;
		}
		public Material material { get => Own()[0]; set => Own()[0] = value; }
		public Material sharedMaterial { get => mats[0]; set => mats[0] = value; }
		public Material[] materials { get => (Material[])Own().Clone(); set { mats = (Material[])value.Clone(); ownedBy = GetInstanceID(); } }
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
		/// <summary>
		/// Set only from whether the main camera sees the transform's position, unlike Unity, where
		/// any camera seeing the bounds counts.
		/// </summary>
		public bool isVisible { get; private set; }
		public int sortingOrder;
		public string sortingLayerName;
		public bool castShadows, receiveShadows;
		/// <summary>
		/// Centred on the position and sized by lossyScale, unlike Unity, which uses the mesh's
		/// extent.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);

		/// <summary>Render step: renderers entering or leaving the main camera's view are told so.</summary>
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.main;
			foreach (var r in Object.FindObjectsOfType<Renderer>())
			{
				bool now = cam != null && r.enabled && cam.Sees(r.transform.position);
				if (now == r.isVisible) continue;
				r.isVisible = now;
				foreach (var mb in r.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (mb.enabled) Player.Send(mb, now ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		/// <summary>
		/// Goes through material, so the first use copies the material, unlike Unity, where the
		/// sprite colour is separate from the material.
		/// </summary>
		public Color color { get => material.color; set => material.color = value; }
	}
	public class TrailRenderer : Renderer { public float time; }
	public class LineRenderer : Renderer { }
	public class MeshFilter : Component { }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }

	/// <summary>Not simulated: keeps the velocity that forces give it; does not move or fall.</summary>
	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag, angularDrag = 0.05f;
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true, freezeRotation;
		public RigidbodyConstraints constraints;
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode) => pending.Add((this, force, mode));
		public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
		/// <summary>
		/// Applied at once, scaled by mass and with the mode ignored, unlike Unity, which queues
		/// the torque, uses the inertia tensor and applies the mode.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += torque / mass * Time.fixedDeltaTime;
		public void AddTorque(float x, float y, float z) => AddTorque(new Vector3(x, y, z));
		/// <summary>
		/// Pushes as Impulse from the body's position, unlike Unity, whose default mode is Force.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 center, float radius)
		{
			Vector3 d = position - center;
			if (d.magnitude <= radius) AddForce(d.normalized * force * (1 - d.magnitude / radius), ForceMode.Impulse);
		}
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// Moves at once, unlike Unity, which moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { }
		public Vector3 position { get => transform.position; set => transform.position = value; }

		static readonly List<(Rigidbody body, Vector3 force, ForceMode mode)> pending = new List<(Rigidbody, Vector3, ForceMode)>();
		/// <summary>After FixedUpdate: forces become velocity change, per ForceMode.</summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime * Time.timeScale;
			foreach (var (b, f, mode) in pending)
			{
				if (!b || b.isKinematic) continue;
				b.velocity += mode switch
				{
					ForceMode.Force => f / b.mass * dt,
					ForceMode.Acceleration => f * dt,
					ForceMode.Impulse => f / b.mass,
					_ => f,
				};
			}
			pending.Clear();
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>
		/// Collider center offsets are ignored here, unlike Unity, whose bounds include them.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, Size);
		internal virtual Vector3 Size => transform.lossyScale;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		internal override Vector3 Size => Vector3.Scale(size, transform.lossyScale);
	}
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		/// <summary>
		/// Each axis is scaled separately, unlike Unity, which scales the radius by the largest
		/// scale axis.
		/// </summary>
		internal override Vector3 Size => transform.lossyScale * radius * 2;
	}
	/// <summary>
	/// The bounds use lossyScale only, ignoring radius and height, unlike Unity.
	/// </summary>
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; }
	public class MeshCollider : Collider { }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1, range = 10;
	}
}
