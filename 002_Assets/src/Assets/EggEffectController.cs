/*
 * Holds trail renderers and smoke objects for jumps and ground contact, set in the Inspector;
 * Start is empty, so nothing here drives them.
 */
using UnityEngine;

public class EggEffectController : MonoBehaviour {

	public TrailRenderer trail1OnSecondJump;
	public TrailRenderer trail2OnSecondJump;

	public TrailRenderer trail;
	public GameObject smokeOnFirstJump;
	public GameObject smokeOnSecondJump;
	public GameObject smokeOnGroundEnter;
	public GameObject  smokeOnGroundStay;

	private float trailTime;
	private float trailStartWidth;
	private float trailSecondJumpTime;

	void Start () {

	}
}
