// Working replacement for Mathfx (the Unify wiki interpolation helpers): only Berp, which the game calls.
using UnityEngine;

public static class Mathfx
{
	/// <summary>"Boing" interpolation from start to end: overshoots, swings back and settles on end at value 1.</summary>
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		float swing = Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1 - value, 2.2f);
		value = (swing + value) * (1 + 1.2f * (1 - value));
		return start + (end - start) * value;
	}
}
