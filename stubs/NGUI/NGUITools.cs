// Replacement for NGUI's NGUITools: plays a UI sound on the scene's audio listener.
using UnityEngine;

public static class NGUITools
{
	public static AudioSource PlaySound(AudioClip clip) => PlaySound(clip, 1, 1);

	/// <summary>Plays the clip once from an AudioSource on the AudioListener (on the main camera if none); null when nothing plays.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume < 0.01f) return null;
		AudioListener listener = Object.FindObjectOfType<AudioListener>();
		if (listener == null)
		{
			Camera cam = Camera.main ?? Object.FindObjectOfType<Camera>();
			if (cam == null) return null;
			listener = cam.gameObject.AddComponent<AudioListener>();
		}
		AudioSource source = listener.GetComponent<AudioSource>() ?? listener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}
}
