// Stand-in for small UnityEngine pieces: text meshes, sprites, render settings and enums the game sets.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}
	public class Sprite : Object
	{
		public Rect rect = new Rect(0, 0, 64, 64);
		public Texture2D texture;
	}
	public static class RenderSettings { public static Color ambientLight; }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
}
