// Stand-in for Unity's immediate-mode GUI: records what each frame draws; GUI.Button returns true when the
// host's pending click falls in its rect. Also textures, skins and styles (plain holders).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Texture : Object
	{
		public int width = 64, height = 64;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	/// <summary>A blank placeholder texture: size and name only.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void SetPixel(int x, int y, Color c) { }
		public void Apply() { }
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
		public byte[] EncodeToPNG() => new byte[] { 137, 80, 78, 71 };
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) fontSize = other.fontSize; }
	}
	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle(), label = new GUIStyle(), box = new GUIStyle();
	}
	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>One thing drawn by OnGUI in a frame.</summary>
	public class GUIDraw
	{
		public string kind, text;
		public Rect rect;
		public Texture texture;
		public Color color;
		public Matrix4x4 matrix;
		/// <summary>The rect's centre on screen after GUI.matrix.</summary>
		public Vector2 center => matrix.MultiplyPoint(rect.center);
		public override string ToString() =>
			kind + " " + (text != null ? "\"" + text + "\" " : "") + (texture != null ? texture.name + " " : "") + rect + (kind == "texture" ? " color " + color + " centre " + center : "");
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white, contentColor = Color.white;
		public static GUISkin skin;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		public static bool enabled = true;

		static List<GUIDraw> drawing = new List<GUIDraw>();
		/// <summary>What the last frame's OnGUI drew, in order.</summary>
		public static IReadOnlyList<GUIDraw> lastFrame { get; private set; } = new List<GUIDraw>();
		static Vector2? click;
		/// <summary>The host clicks at a GUI point (y from the top) during the next frame's OnGUI.</summary>
		public static void Click(Vector2 guiPoint) => click = guiPoint;

		internal static void Reset() { color = Color.white; skin = null; matrix = Matrix4x4.identity; click = null; drawing = new List<GUIDraw>(); lastFrame = drawing; }
		/// <summary>Starts an OnGUI pass; true for the click's event pass, false for the repaint pass.</summary>
		internal static bool BeginFrame()
		{
			drawing = new List<GUIDraw>();
			if (clickPass) { clickPass = false; click = null; return false; }
			return clickPass = click.HasValue;
		}
		static bool clickPass;
		internal static void EndFrame() { lastFrame = drawing; click = null; clickPass = false; }

		static void Record(string kind, Rect r, string text, Texture tex) =>
			drawing.Add(new GUIDraw { kind = kind, rect = r, text = text, texture = tex, color = color, matrix = matrix });

		public static bool Button(Rect r, string text)
		{
			Record("button", r, text, null);
			if (click.HasValue && r.Contains(click.Value)) { click = null; return true; }
			return false;
		}
		public static bool Button(Rect r, Texture t) { Record("button", r, null, t); if (click.HasValue && r.Contains(click.Value)) { click = null; return true; } return false; }
		public static void Label(Rect r, string text) => Record("label", r, text, null);
		public static void Label(Rect r, string text, GUIStyle style) => Label(r, text);
		public static void Box(Rect r, string text) => Record("box", r, text, null);
		public static void DrawTexture(Rect r, Texture t) => DrawTexture(r, t, ScaleMode.StretchToFill, true, 0);
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend, float aspect) => Record("texture", r, null, t);
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Matrix4x4 m = Matrix4x4.TRS(pivot, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}
}
