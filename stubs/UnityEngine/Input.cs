// Stand-in for UnityEngine.Input: the host feeds taps (touches, began then ended) and key presses
// (GetKeyDown for one frame); axes come from the keys held in that frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Menu, Home,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
		public float deltaTime;
	}

	public static class Input
	{
		static readonly List<Touch[]> frames = new List<Touch[]>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool multiTouchEnabled = true;
		public static Vector3 acceleration;

		/// <summary>Host: one touch at a screen point (y from the bottom), began this frame, ended the next.</summary>
		public static void Tap(float x, float y)
		{
			var p = new Vector2(x, y);
			frames.Add(new[] { new Touch { position = p, phase = TouchPhase.Began, tapCount = 1 } });
			frames.Add(new[] { new Touch { position = p, phase = TouchPhase.Ended, tapCount = 1 } });
			GUI.Click(new Vector2(x, Screen.height - y));
		}
		/// <summary>Host: a key pressed for one frame.</summary>
		public static void PressKey(KeyCode key) => down.Add(key);

		internal static void Reset() { frames.Clear(); down.Clear(); }
		/// <summary>After the Update pass: the frame's touches and keys are spent.</summary>
		internal static void Consumed() { if (frames.Count > 0) frames.RemoveAt(0); down.Clear(); }

		public static Touch[] touches => frames.Count > 0 ? frames[0] : new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int i) => touches[i];
		public static Vector3 mousePosition => frames.Count > 0 ? (Vector3)frames[0][0].position : Vector3.zero;
		public static bool GetMouseButtonDown(int b) => b == 0 && touches.Any(t => t.phase == TouchPhase.Began);
		public static bool GetMouseButtonUp(int b) => b == 0 && touches.Any(t => t.phase == TouchPhase.Ended);
		public static bool GetMouseButton(int b) => b == 0 && touches.Any(t => t.phase != TouchPhase.Ended);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		/// <summary>
		/// Always false in this stub, unlike Unity, which is true in the frame a key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) => false;
		public static bool GetKey(KeyCode k) => down.Contains(k);
		public static bool GetButtonDown(string name) => name == "Jump" && down.Contains(KeyCode.Space) || name == "Fire1" && GetMouseButtonDown(0);
		/// <summary>
		/// True only in the press frame, as GetButtonDown is, unlike Unity, which stays true while
		/// the button is held.
		/// </summary>
		public static bool GetButton(string name) => GetButtonDown(name);
		public static float GetAxis(string name) =>
			name == "Horizontal" ? (down.Contains(KeyCode.RightArrow) || down.Contains(KeyCode.D) ? 1 : 0) - (down.Contains(KeyCode.LeftArrow) || down.Contains(KeyCode.A) ? 1 : 0)
			: name == "Vertical" ? (down.Contains(KeyCode.UpArrow) || down.Contains(KeyCode.W) ? 1 : 0) - (down.Contains(KeyCode.DownArrow) || down.Contains(KeyCode.S) ? 1 : 0)
			: 0;
		/// <summary>
		/// Gives the same value as GetAxis, which here jumps straight to -1, 0 or 1, unlike Unity,
		/// whose GetAxis is smoothed over time.
		/// </summary>
		public static float GetAxisRaw(string name) => GetAxis(name);
	}

	/// <summary>A web request. No request leaves this machine: any other host ends with an error, as offline.</summary>
	public class WWW
	{
		public string url { get; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
		public float progress => isDone ? 1 : 0;
		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, (byte[])null) { }
		public WWW(string url, byte[] postData, System.Collections.Hashtable headers) : this(url, postData) { }
		/// <summary>
		/// Always a new blank 64x64 texture named after the URL, unlike Unity, which decodes the
		/// downloaded image.
		/// </summary>
		public Texture2D texture => new Texture2D(64, 64) { name = url };
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			if (url.StartsWith("file://") && System.IO.File.Exists(url.Substring(7))) text = System.IO.File.ReadAllText(url.Substring(7));
			else error = "Could not resolve host: no network";
			isDone = true;
		}
		public static string EscapeURL(string s) => System.Uri.EscapeDataString(s);
	}
	public class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string name, string value) => fields[name] = value;
		public void AddField(string name, int value) => fields[name] = value.ToString();
	}
}
