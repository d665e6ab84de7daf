// Working replacement for iTween: tweens are components on their target that move, rotate, scale, shake, punch or colour it over game time, then send "oncomplete".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tweens run as iTween components added to the target: Launch reads the arguments, Update waits
/// out the delay, Begin captures the start and end values and kills any running tween of the same
/// kind, Apply eases the change each frame, and at the end the component removes itself and sends
/// the completion message.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only four ease curves exist in this stub, while iTween itself offers many more, such as
	/// linear and the easeIn families.
	/// </summary>
	public enum EaseType { easeOutExpo, easeOutCubic, easeOutQuart, easeInOutSine }

	enum Kind { Move, Rotate, Scale, Color, MoveBy, RotateAdd, ShakePosition, ShakeRotation, PunchPosition }

	Kind kind;
	bool from, isLocal, ignoreTimeScale, running;
	float time = 1, delay, elapsed;
	EaseType ease = EaseType.easeOutExpo;
	Vector3? value;
	float? x, y, z;
	Color? color;
	Vector3[] path;
	string onComplete;
	GameObject onCompleteTarget;

	// Set when the tween starts (after its delay).
	Vector3 start, end, lastOffset;
	Quaternion lastTurn = Quaternion.identity;
	Vector3[] points;
	Renderer[] renderers;
	Color[] colorsFrom, colorsTo;

	/// <summary>Name, value, name, value... as a Hashtable.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		// With an odd argument count, this stub silently drops the last name, whereas iTween logs
		// an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.Move, false, args);
	public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
	public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, Kind.Move, true, args);
	public static void MoveFrom(GameObject target, Vector3 position, float time) => MoveFrom(target, Hash("position", position, "time", time));
	public static void MoveBy(GameObject target, Vector3 amount, float time) => Launch(target, Kind.MoveBy, false, Hash("amount", amount, "time", time));
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, Kind.Rotate, false, args);
	public static void RotateTo(GameObject target, Vector3 rotation, float time) => RotateTo(target, Hash("rotation", rotation, "time", time));
	public static void RotateAdd(GameObject target, Vector3 amount, float time) => Launch(target, Kind.RotateAdd, false, Hash("amount", amount, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.Scale, false, args);
	public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
	public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, Kind.Scale, true, args);
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) => ScaleFrom(target, Hash("scale", scale, "time", time));
	public static void ColorTo(GameObject target, Hashtable args) => Launch(target, Kind.Color, false, args);
	public static void ColorTo(GameObject target, Color color, float time) => ColorTo(target, Hash("color", color, "time", time));
	public static void ColorFrom(GameObject target, Color color, float time) => Launch(target, Kind.Color, true, Hash("color", color, "time", time));
	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, Kind.ShakePosition, false, args);
	public static void ShakePosition(GameObject target, Vector3 amount, float time) => ShakePosition(target, Hash("amount", amount, "time", time));
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) => Launch(target, Kind.ShakeRotation, false, Hash("amount", amount, "time", time));
	public static void PunchPosition(GameObject target, Vector3 amount, float time) => Launch(target, Kind.PunchPosition, false, Hash("amount", amount, "time", time));

	/// <summary>Stops every tween on the target, where it is (a shake or punch puts the object back).</summary>
	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Kill();
	}

	static void Launch(GameObject target, Kind kind, bool from, Hashtable args)
	{
		// Keys match in any case; numbers may be ints.
		var a = new Dictionary<string, object>();
		// Only the keys read below take effect, so iTween options such as "speed", "looptype",
		// "onstart" and "onupdate" are ignored by this stub.
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		string valueKey = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : kind == Kind.Scale ? "scale" : "amount";

		var tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.from = from;
		tw.value = a.TryGetValue(valueKey, out var v) && v is Vector3 vec ? vec : (Vector3?)null;
		tw.x = Number(a, "x"); tw.y = Number(a, "y"); tw.z = Number(a, "z");
		tw.time = Number(a, "time") ?? 1;
		tw.delay = Number(a, "delay") ?? 0;
		tw.isLocal = a.TryGetValue("islocal", out var l) && Convert.ToBoolean(l);
		tw.ignoreTimeScale = a.TryGetValue("ignoretimescale", out var i) && Convert.ToBoolean(i);
		if (a.TryGetValue("easetype", out var et))
			tw.ease = et is EaseType known ? known : Enum.TryParse(et.ToString(), true, out EaseType named) ? named : EaseType.easeOutExpo;
		tw.color = a.TryGetValue("color", out var c) ? (Color)c : (Color?)null;
		tw.path = a.TryGetValue("path", out var p) ? (Vector3[])p : null;
		tw.onComplete = a.TryGetValue("oncomplete", out var oc) ? (string)oc : null;
		tw.onCompleteTarget = a.TryGetValue("oncompletetarget", out var ot) ? (GameObject)ot : target;
	}
	static float? Number(Dictionary<string, object> a, string key) => a.TryGetValue(key, out var v) && v != null ? Convert.ToSingle(v) : (float?)null;

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!running)
		{
			delay -= dt;
			if (delay > 0) return;
			Begin();
			dt = -delay;
		}
		elapsed += dt;
		float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		Apply(t);
		if (t < 1) return;
		running = false;
		Destroy(this);
		if (onComplete != null && onCompleteTarget) onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
	}

	Vector3 Override(Vector3 v) => new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);

	/// <summary>Takes the start and end values; a newer tween of the same kind replaces a running one.</summary>
	void Begin()
	{
		foreach (var other in GetComponents<iTween>()) if (other != this && other.running && other.kind == kind) other.Kill();
		running = true;
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				start = isLocal ? tr.localPosition : tr.position;
				if (path != null && path.Length > 0) points = new[] { start }.Concat(path).ToArray();
				else end = Override(value ?? start);
				break;
			case Kind.Rotate:
				start = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				end = Override(value ?? start);
				break;
			case Kind.Scale:
				start = tr.localScale;
				end = Override(value ?? start);
				break;
			case Kind.Color:
				renderers = GetComponentsInChildren<Renderer>();
				colorsFrom = renderers.Select(r => r.material.color).ToArray();
				colorsTo = renderers.Select(r => color ?? r.material.color).ToArray();
				if (from) (colorsFrom, colorsTo) = (colorsTo, colorsFrom);
				break;
			case Kind.MoveBy:
			case Kind.PunchPosition:
				end = tr.rotation * Override(value ?? Vector3.zero);
				break;
			default:
				end = Override(value ?? Vector3.zero);
				break;
		}
		if (from) (start, end) = (end, start);
	}

	void Apply(float t)
	{
		float e = Ease(t);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				Vector3 p = points != null ? Spline(points, e) : start + (end - start) * e;
				if (isLocal) tr.localPosition = p; else tr.position = p;
				break;
			case Kind.Rotate:
				var r = new Vector3(Angle(start.x, end.x, e), Angle(start.y, end.y, e), Angle(start.z, end.z, e));
				if (isLocal) tr.localEulerAngles = r; else tr.eulerAngles = r;
				break;
			case Kind.Scale:
				tr.localScale = start + (end - start) * e;
				break;
			case Kind.Color:
				for (int i = 0; i < renderers.Length; i++)
					if (renderers[i]) renderers[i].material.color = Color.Lerp(colorsFrom[i], colorsTo[i], e);
				break;
			case Kind.MoveBy: Offset(end * e); break;
			case Kind.PunchPosition: Offset(end * Punch(t)); break;
			case Kind.ShakePosition: Offset(t < 1 ? Jitter(end * (1 - t)) : Vector3.zero); break;
			case Kind.RotateAdd: Turn(Quaternion.Euler(end * e)); break;
			case Kind.ShakeRotation: Turn(t < 1 ? Quaternion.Euler(Jitter(end * (1 - t))) : Quaternion.identity); break;
		}
	}

	// Offsets are added to whatever else moves the object, and taken back before the next one.
	void Offset(Vector3 offset) { transform.position += offset - lastOffset; lastOffset = offset; }
	void Turn(Quaternion q) { transform.localRotation = transform.localRotation * Quaternion.Inverse(lastTurn) * q; lastTurn = q; }

	void Kill()
	{
		if (running && (kind == Kind.ShakePosition || kind == Kind.PunchPosition)) Offset(Vector3.zero);
		if (running && kind == Kind.ShakeRotation) Turn(Quaternion.identity);
		running = false;
		Destroy(this);
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.easeOutCubic: return 1 - Mathf.Pow(1 - t, 3);
			case EaseType.easeOutQuart: return 1 - Mathf.Pow(1 - t, 4);
			case EaseType.easeInOutSine: return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
			default: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
		}
	}

	/// <summary>The shortest way round from angle a to angle b.</summary>
	static float Angle(float a, float b, float e) => a + Mathf.DeltaAngle(a, b) * e;

	/// <summary>A decaying spring: out and back, a few times, ending at rest.</summary>
	static float Punch(float t) => t <= 0 || t >= 1 ? 0 : Mathf.Pow(2, -10 * t) * Mathf.Sin(2 * Mathf.PI * t / 0.3f);

	static Vector3 Jitter(Vector3 amount) =>
		new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z));

	/// <summary>Catmull-Rom curve through the points (ends extended straight), evenly split by segment.</summary>
	static Vector3 Spline(Vector3[] pts, float e)
	{
		int n = pts.Length - 1;
		if (n == 0) return pts[0];
		float u = Mathf.Clamp01(e) * n;
		int i = Mathf.Min((int)u, n - 1);
		u -= i;
		Vector3 p1 = pts[i], p2 = pts[i + 1];
		Vector3 p0 = i > 0 ? pts[i - 1] : 2 * p1 - p2;
		Vector3 p3 = i + 2 <= n ? pts[i + 2] : 2 * p2 - p1;
		return 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
	}
}
