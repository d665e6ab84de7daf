// Replacement for NGUI's widgets and panels (UIWidget, UILabel, UISprite, UITexture, UI2DSprite, UIPanel, UIButton,
// UIScrollView, UIDragScrollView): plain components that keep what the game sets; NGUIHost shows and clicks them.
using UnityEngine;

/// <summary>Something drawn by NGUI: a colour (alpha included) and a size in UI pixels.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100, height = 100;
	public float alpha { get => color.a; set => color.a = value; }
}

public class UILabel : UIWidget
{
	string mText = "";
	public string text { get => mText; set => mText = value ?? ""; }
}

public class UISprite : UIWidget
{
	public string spriteName;
	/// <summary>Sizes the widget to its sprite; there are no atlases here, so the size is kept.</summary>
	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

/// <summary>A panel: draw order, the clip region's offset and an alpha for all its widgets.</summary>
public class UIPanel : MonoBehaviour
{
	public int depth;
	public Vector2 clipOffset;
	public float alpha = 1;
}

/// <summary>A button. When not enabled its collider is off, so clicks do not reach it.</summary>
public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get => enabled && (collider == null || collider.enabled);
		set { if (collider != null) collider.enabled = value; else enabled = value; }
	}
}

public class UIScrollView : MonoBehaviour { }
public class UIDragScrollView : MonoBehaviour { }
