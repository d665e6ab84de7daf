// Stand-in for the Unity player itself: the frame loop, scene loading, message dispatch by name,
// Invoke and coroutines. The host (example/) registers scenes and prefabs and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Game time per frame at time scale 1 (1/64 s keeps times exact in float).</summary>
		public const float FrameStep = 1f / 64f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly HashSet<Object> kept = new HashSet<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> prefabs = new Dictionary<string, Func<Object>>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static List<Component> deferredAwake;
		static string pendingScene;
		internal static bool buildingPrefab;

		/// <summary>Scene names in build order (their index is Application.loadedLevel).</summary>
		public static readonly List<string> sceneOrder = new List<string>();
		public static string currentScene { get; private set; }

		/// <summary>Forget everything: objects, scenes, time, input, prefs (a fresh player).</summary>
		public static void Reset()
		{
			foreach (var g in Roots().ToList()) Destroy(g.gameObject);
			objects.Clear(); kept.Clear(); scenes.Clear(); prefabs.Clear(); pendingStart.Clear(); started.Clear(); awoken.Clear();
			invokes.Clear(); routines.Clear(); later.Clear(); sceneOrder.Clear();
			deferredAwake = null; pendingScene = null; currentScene = null; buildingPrefab = false;
			Time.Reset(); Input.Reset(); GUI.Reset(); Random.seed = 1;
			ResetHooks?.Invoke();
		}
		/// <summary>Other stand-ins clear their static state here.</summary>
		public static event Action ResetHooks;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }
		public static void RegisterPrefab(string path, Func<Object> build) => prefabs[path] = build;

		/// <summary>Builds objects that are assets (prefabs): not in the scene, no messages, made for Instantiate.</summary>
		public static T Prefab<T>(Func<T> build)
		{
			bool was = buildingPrefab; buildingPrefab = true;
			try { return build(); } finally { buildingPrefab = was; }
		}
		internal static Object LoadPrefab(string path)
		{
			if (!prefabs.TryGetValue(path, out var build)) return null;
			var o = Prefab(build);
			prefabs[path] = () => o;
			return o;
		}

		// ---------------- registry ----------------
		internal static void Register(GameObject g) { if (!g.isPrefab) objects.Add(g); }
		internal static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed).ToList();
		internal static IEnumerable<Transform> Roots() => Objects().Where(g => g.transform.parent == null).Select(g => g.transform);
		internal static IEnumerable<Component> Components(Type type) =>
			Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled));
		public static IEnumerable<GameObject> AllObjects => Objects();

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out var t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
			return typeCache[name] = t ?? throw new ArgumentException("No component class " + name);
		}

		// ---------------- messages by name ----------------
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (Type k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(t, name)] = m;
		}
		internal static bool Has(MonoBehaviour mb, string name) => Method(mb.GetType(), name) != null;
		internal static object Call(MonoBehaviour mb, string name, object arg = null)
		{
			var m = Method(mb.GetType(), name);
			if (m == null) return null;
			// An exception thrown by a script's message is rethrown with its first stack trace and
			// leaves the whole frame, whereas Unity logs such an exception and goes on with the
			// other scripts.
			try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}
		/// <summary>A message: runs it, and runs it as a coroutine when it returns IEnumerator.</summary>
		internal static void Send(MonoBehaviour mb, string name, object arg = null)
		{
			if (Call(mb, name, arg) is IEnumerator e) StartCoroutine(mb, e, name);
		}
		static bool Live(MonoBehaviour mb) => mb && mb.enabled && mb.gameObject && mb.gameObject.activeInHierarchy && !mb.gameObject.isPrefab;
		static void Broadcast(string name, object arg = null)
		{
			foreach (var mb in Behaviours()) if (Live(mb)) Send(mb, name, arg);
		}
		static List<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		/// <summary>Sends a message to every live script in the scene (host events such as OnApplicationPause).</summary>
		public static void SendToAll(string name, object arg = null) => Broadcast(name, arg);

		// ---------------- life cycle ----------------
		internal static void Added(Component c)
		{
			if (c.gameObject.isPrefab) return;
			if (deferredAwake != null) deferredAwake.Add(c); else Wake(c);
		}
		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!awoken.Add(mb)) return;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed) { Send(mb, "OnEnable"); pendingStart.Add(mb); }
		}
		static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			if (g.isPrefab || g.destroyed) return;
			foreach (Transform t in g.transform.SelfAndDescendants())
				foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive && !t.gameObject.activeInHierarchy) continue;
					if (!awoken.Contains(mb)) { if (nowActive && deferredAwake == null) Wake(mb); continue; }
					if (!mb.enabled) continue;
					if (nowActive) { Send(mb, "OnEnable"); if (!started.Contains(mb)) pendingStart.Add(mb); }
					else { Send(mb, "OnDisable"); StopCoroutines(mb, null, null); }
				}
		}
		internal static void EnabledChanged(Behaviour b, bool value)
		{
			if (!(b is MonoBehaviour mb) || !awoken.Contains(mb) || !b.gameObject.activeInHierarchy) return;
			if (value) { Send(mb, "OnEnable"); if (!started.Contains(mb)) pendingStart.Add(mb); }
			else Send(mb, "OnDisable");
		}

		/// <summary>
		/// OnDisable and OnDestroy go out and the objects are marked destroyed during this very
		/// call, whereas Unity's Object.Destroy waits until the end of the current frame before it
		/// sends them and removes the object.
		/// </summary>
		internal static void Destroy(Object o)
		{
			if (o is GameObject g)
			{
				// As in Unity: every script hears OnDisable, then OnDestroy, before any part is gone.
				var tree = g.transform.SelfAndDescendants().Reverse().ToList();
				var scripts = tree.SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).Where(mb => !mb.destroyed && awoken.Contains(mb)).ToList();
				foreach (var mb in scripts) if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
				foreach (var mb in scripts) { Send(mb, "OnDestroy"); CancelInvoke(mb, null); StopCoroutines(mb, null, null); }
				foreach (var t in tree)
				{
					foreach (var c in t.gameObject.components) c.destroyed = true;
					t.gameObject.destroyed = true;
				}
				g.transform.SetParent(null, false);
			}
			else if (o is Component c) DestroyComponent(c);
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && awoken.Contains(mb))
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
				Send(mb, "OnDestroy");
				CancelInvoke(mb, null); StopCoroutines(mb, null, null);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void Keep(Object o)
		{
			GameObject g = o is Component c ? c.gameObject : o as GameObject;
			if (g != null) { g.transform.SetParent(null, true); kept.Add(g); }
		}

		/// <summary>Instantiate: deep copy of the hierarchy; references inside the copy point into the copy.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>();
			var outer = deferredAwake; deferredAwake = new List<Component>();
			bool wasPrefab = buildingPrefab; buildingPrefab = false;
			GameObject copy = CopyTree(source.transform, null, map);
			buildingPrefab = wasPrefab;
			foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			var wake = deferredAwake; deferredAwake = outer;
			foreach (var c in wake) Added(c);
			return original is Component ? (Object)map[original] : copy;
		}
		static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.gameObject.tag, layer = src.gameObject.layer, selfActive = src.gameObject.selfActive };
			map[src.gameObject] = g; map[src] = g.transform;
			g.transform.SetParent(parent, false);
			g.transform.localPosition = src.localPosition; g.transform.localRotation = src.localRotation; g.transform.localScale = src.localScale;
			foreach (var c in src.gameObject.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				g.Attach(n); map[c] = n;
				deferredAwake.Add(n);
			}
			foreach (var child in src.children) CopyTree(child, g.transform, map);
			return g;
		}
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field is copied, private and non-serialized ones included,
					// whereas Unity's Instantiate carries over only serialized fields (public or
					// marked SerializeField) and leaves the rest at their initial values.
					if (f.Name == "go" || f.IsInitOnly && t.Assembly == typeof(Object).Assembly) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}
		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Array a && !(v is string))
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in list) copy.Add(Remap(x, map));
				return copy;
			}
			Type t = v.GetType();
			if (t.IsClass && !(v is Object) && !(v is string) && !(v is Delegate) && t.IsSerializable && t.Assembly != typeof(Object).Assembly)
			{
				object copy = Activator.CreateInstance(t);
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
					foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, Remap(f.GetValue(v), map));
				return copy;
			}
			return v;
		}

		// ---------------- scenes ----------------
		/// <summary>Builds a scene as Unity loads one: all objects first, then Awake/OnEnable in order.</summary>
		public static void Build(Action build)
		{
			var outer = deferredAwake; deferredAwake = new List<Component>();
			try { build(); }
			finally
			{
				var wake = deferredAwake; deferredAwake = outer;
				foreach (var c in wake) Added(c);
			}
		}

		internal static void RequestLoad(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			pendingScene = name;
		}

		/// <summary>Loads the first scene (as the player does at start).</summary>
		public static void Start(string scene) { RequestLoad(scene); LoadPending(); }

		static void LoadPending()
		{
			if (pendingScene == null) return;
			string name = pendingScene; pendingScene = null;
			foreach (var g in Objects().Where(g => g.transform.parent == null && !kept.Contains(g)).ToList()) Destroy(g);
			objects.RemoveAll(g => g.destroyed);
			currentScene = name;
			Build(scenes[name]);
			Broadcast("OnLevelWasLoaded", Application.loadedLevel);
		}

		/// <summary>The host reports a contact: OnCollisionEnter (or, when it ends, OnCollisionExit) to the scripts of
		/// both objects (false if one is missing).</summary>
		public static bool Collide(GameObject a, GameObject b, Vector3 point, bool ends = false)
		{
			if (a == null || b == null) return false;
			foreach (var (self, other) in new[] { (a, b), (b, a) })
			{
				var hit = new Collision { gameObject = other, contacts = new[] { new ContactPoint { point = point, thisCollider = self.GetComponent<Collider>(), otherCollider = other.GetComponent<Collider>() } } };
				foreach (var mb in self.components.OfType<MonoBehaviour>().ToList()) if (Live(mb)) Send(mb, ends ? "OnCollisionExit" : "OnCollisionEnter", hit);
			}
			return true;
		}

		// ---------------- Invoke, coroutines, timers ----------------
		class Invocation { public MonoBehaviour mb; public string method; public float at, repeat; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
			invokes.Add(new Invocation { mb = mb, method = method, at = Time.time + time, repeat = repeat });
		internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == (object)mb && i.method == method);

		class Routine { public MonoBehaviour mb; public string method; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public IEnumerator root; public object wait; public Coroutine handle; }
		static readonly List<Routine> routines = new List<Routine>();
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method)
		{
			var r = new Routine { mb = mb, method = method, root = e };
			r.handle = new Coroutine { routine = e };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return r.handle;
		}
		internal static void StopCoroutines(MonoBehaviour mb, string method, IEnumerator e) =>
			routines.RemoveAll(r => r.mb == (object)mb && (method == null || r.method == method) && (e == null || r.root == e));

		/// <summary>Advances a coroutine until it waits; false when it has ended.</summary>
		static bool Step(Routine r)
		{
			while (r.stack.Count > 0)
			{
				if (r.wait is WaitForSeconds w) { if (Time.time < w.until) return true; r.wait = null; }
				else if (r.wait is WWW www) { if (!www.isDone) return true; r.wait = null; }
				else if (r.wait is Coroutine c) { if (routines.Any(x => x.handle == c)) return true; r.wait = null; }
				else if (r.wait != null) { r.wait = null; return true; }
				var top = r.stack.Peek();
				if (!routines.Contains(r)) return false;
				if (!top.MoveNext()) { r.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				// A WaitForSeconds of zero or less is already over when the loop comes back to it,
				// so the coroutine goes straight on in the same step, whereas in Unity such a wait
				// still lasts until a later frame.
				if (y is WaitForSeconds ws) ws.until = Time.time + ws.seconds;
				// Any other yielded value, WaitForEndOfFrame and WaitForFixedUpdate included, only
				// waits for the next coroutine pass after Update, unlike Unity, which resumes
				// those two after rendering and after the fixed update.
				r.wait = y ?? Skip.Frame;
				if (y is WaitForSeconds || y is WWW || y is Coroutine) continue;
				return true;
			}
			routines.Remove(r);
			return false;
		}
		class Skip { public static readonly Skip Frame = new Skip(); }

		static readonly List<(float at, Action act)> later = new List<(float, Action)>();
		/// <summary>Runs an action after t seconds of game time.</summary>
		public static void Later(float t, Action act) => later.Add((Time.time + t, act));

		// ---------------- the frame ----------------
		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				var list = pendingStart.ToList(); pendingStart.Clear();
				foreach (var mb in list) if (Live(mb) && started.Add(mb)) Send(mb, "Start");
			}
		}

		/// <summary>One frame: FixedUpdate, Update, Invoke and coroutines, LateUpdate, render (visibility), OnGUI.</summary>
		public static void Frame()
		{
			Time.Advance();
			RunStarts();
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times per frame by its fixed timestep.
			foreach (var mb in Behaviours()) if (Live(mb) && started.Contains(mb)) Send(mb, "FixedUpdate");
			Rigidbody.Step();
			RunStarts();
			foreach (var mb in Behaviours()) if (Live(mb) && started.Contains(mb)) Send(mb, "Update");
			Input.Consumed();
			foreach (var i in invokes.ToList())
			{
				if (!invokes.Contains(i) || Time.time < i.at) continue;
				if (i.repeat >= 0) i.at += Math.Max(i.repeat, FrameStep); else invokes.Remove(i);
				if (i.mb && i.mb.gameObject.activeInHierarchy) Send(i.mb, i.method);
			}
			foreach (var l in later.Where(l => Time.time >= l.at).ToList()) { later.Remove(l); l.act(); }
			foreach (var r in routines.ToList())
				if (routines.Contains(r) && (!r.mb || !r.mb.gameObject.activeInHierarchy)) routines.Remove(r);
				else if (routines.Contains(r)) Step(r);
			foreach (var mb in Behaviours()) if (Live(mb) && started.Contains(mb)) Send(mb, "LateUpdate");
			FrameHooks?.Invoke();
			Renderer.UpdateVisibility();
			// As in Unity, a click is an event pass of OnGUI of its own, before the repaint pass that draws.
			for (bool clickPass = GUI.BeginFrame(); ; clickPass = GUI.BeginFrame())
			{
				foreach (var mb in Behaviours()) if (Live(mb) && started.Contains(mb)) Call(mb, "OnGUI");
				if (!clickPass) break;
			}
			GUI.EndFrame();
			LoadPending();
			objects.RemoveAll(g => g.destroyed);
		}
		/// <summary>Other stand-ins (tweens, queued actions) run here each frame, before rendering.</summary>
		public static event Action FrameHooks;

		/// <summary>Runs frames for the given seconds of game time at time scale 1.</summary>
		public static void Wait(float seconds)
		{
			for (int n = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep)); n > 0; n--) Frame();
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal IEnumerator routine; }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds; internal float until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
