/*
 * Plays map sounds: an egg-rise clip one second after Start, and ground-hit clips cycled in array
 * order at volume 0.2 with a random pitch of 0.5 to 1.2.
 */
using UnityEngine;

public class MapMainHandler : Singleton<MapMainHandler>{
	
	public AudioClip EggRiseEffect;
	
	public AudioClip[] GroundHitEffect;

	public Texture MapThumbnail;
	
	private int nextGroundHitIndex = 0;
	
	void Start () {
		Invoke("PlayEggRiseEffect", 1f);
	}
	
	public void PlayEggRiseEffect() {
		NGUITools.PlaySound(EggRiseEffect);
	}
	
	public void PlayGroundHitEffect(Vector3 pos) {
		NGUITools.PlaySound(GroundHitEffect[nextGroundHitIndex], 0.2f, Random.Range(0.5f, 1.2f));
		nextGroundHitIndex = (nextGroundHitIndex + 1) % GroundHitEffect.Length;
	}
	
}
