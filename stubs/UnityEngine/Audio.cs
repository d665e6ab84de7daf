// Stand-in for UnityEngine's audio, animation and particle components: plain objects that keep their state.
namespace UnityEngine
{
	public class AudioClip : Object { public float length = 1; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;
		float endsAt = -1;
		/// <summary>Playing until the clip's length has passed (in real time), or for good when looping.</summary>
		public bool isPlaying => endsAt >= 0 && (loop || Time.realtimeSinceStartup < endsAt);
		public void Play() => endsAt = clip != null ? Time.realtimeSinceStartup + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f) : -1;
		public void Play(ulong delay) => Play();
		/// <summary>
		/// The delay is ignored and playback starts at once, unlike Unity, which waits the given
		/// number of seconds.
		/// </summary>
		public void PlayDelayed(float delay) => Play();
		public void Stop() => endsAt = -1;
		public void Pause() => endsAt = -1;
		/// <summary>
		/// Nothing plays and isPlaying is left unchanged, unlike Unity, which plays the clip over
		/// whatever the source is already playing.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volume) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool isPlaying { get; private set; }
		public string playing { get; private set; }
		public bool Play() { isPlaying = true; playing = clip?.name; return true; }
		public bool Play(string name) { isPlaying = true; playing = name; return true; }
		public void CrossFade(string name) => Play(name);
		public void Stop() => isPlaying = false;
		public bool IsPlaying(string name) => isPlaying && playing == name;
	}
	public class AnimationClip : Object { public float length = 1; }
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool playOnAwake = true, loop;
		public float duration = 1;
		public Color startColor = Color.white;
		public int emitted { get; private set; }
		public void Play() => isPlaying = true;
		public void Play(bool withChildren) => Play();
		public void Stop() => isPlaying = false;
		public void Stop(bool withChildren) => Stop();
		public void Clear() => emitted = 0;
		public void Emit(int count) => emitted += count;
		public bool enableEmission = true;
		public float startSize = 1, startRotation;
	}
	/// <summary>The legacy particle emitter.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEnergy, maxEnergy;
	}
	public class Animator : Behaviour
	{
		public float speed = 1;
		public void Play(string state) { }
		public void SetTrigger(string name) { }
		public void SetBool(string name, bool value) { }
	}
}
