// Replacement for NGUI's tweens (UITweener, TweenPosition, TweenAlpha, TweenHeight, TweenWidth): each enabled
// tween moves its value from `from` to `to` over `duration` seconds (after `delay`), in its Update with
// Time.deltaTime, then disables itself; PlayReverse runs it back towards `from`.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut }

	public Method method = Method.Linear;
	public float delay;
	public float duration = 1;

	float factor, direction = 1, startTime;
	bool started;

	/// <summary>Sets the target's value for an eased factor from 0 (from) to 1 (to).</summary>
	protected abstract void Apply(float t);

	void OnEnable() => started = false;

	void Update()
	{
		if (!started) { started = true; startTime = Time.time + delay; }
		if (Time.time < startTime) return;
		factor += duration > 0 ? direction * Time.deltaTime / duration : direction;
		bool done = factor >= 1 && direction > 0 || factor <= 0 && direction < 0;
		factor = Mathf.Clamp01(factor);
		Apply(Ease(factor));
		if (done) enabled = false;
	}

	float Ease(float t) => method switch
	{
		Method.EaseIn => 1 - Mathf.Cos(t * Mathf.PI / 2),
		Method.EaseOut => Mathf.Sin(t * Mathf.PI / 2),
		_ => t,
	};

	/// <summary>Plays from where the tween is now, forward (towards `to`) or back (towards `from`), after `delay`.</summary>
	public void Play(bool forward)
	{
		direction = forward ? 1 : -1;
		started = false;
		enabled = true;
	}
	public void Play() => Play(true);
	public void PlayForward() => Play(true);
	public void PlayReverse() => Play(false);

	/// <summary>The object's tween of type T (added when it has none), restarted from the beginning.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.factor = 0;
		tween.direction = 1;
		tween.started = false;
		tween.enabled = true;
		return tween;
	}
	/// <summary>A tween of no duration ends at once.</summary>
	protected void EndIfInstant()
	{
		if (duration > 0) return;
		factor = 1;
		Apply(1);
		enabled = false;
	}
}

/// <summary>Moves the object's local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float t) => transform.localPosition = from + (to - from) * t;
}

/// <summary>Fades the widget on this object, or else the panel on it.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1, to = 1;
	protected override void Apply(float t)
	{
		float a = from + (to - from) * t;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = a;
		else { UIPanel panel = GetComponent<UIPanel>(); if (panel != null) panel.alpha = a; }
	}
}

/// <summary>Changes the height of the widget on this object.</summary>
public class TweenHeight : UITweener
{
	public int from = 100, to = 100;
	protected override void Apply(float t) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.height = Mathf.RoundToInt(from + (to - from) * t); }

	/// <summary>Tweens the widget's height from its current one to `height` over `duration` seconds.</summary>
	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		TweenHeight tween = Begin<TweenHeight>(widget.gameObject, duration);
		tween.from = widget.height;
		tween.to = height;
		tween.EndIfInstant();
		return tween;
	}
}

/// <summary>Changes the width of the widget on this object.</summary>
public class TweenWidth : UITweener
{
	public int from = 100, to = 100;
	protected override void Apply(float t) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = Mathf.RoundToInt(from + (to - from) * t); }

	/// <summary>Tweens the widget's width from its current one to `width` over `duration` seconds.</summary>
	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		TweenWidth tween = Begin<TweenWidth>(widget.gameObject, duration);
		tween.from = widget.width;
		tween.to = width;
		tween.EndIfInstant();
		return tween;
	}
}
