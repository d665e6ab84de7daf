/*
 * Holds an explosion object reference; Start and Update are empty.
 */
using UnityEngine;

public class EggHeadController : MonoBehaviour {
	public GameObject eggHeadExplosion;

	void Start () {
	
	}

	void Update () {
	
	}
}
