/*
 * Spins the object five full turns about its local Y axis over two seconds when triggered, then
 * eases back to identity rotation.
 */
using UnityEngine;

public class EggRotateController : MonoBehaviour {

	private bool shouldRotate = false;

	private Quaternion wantedRotation;

	private const float timeForTornadoEffect = 2f;

	private const int numberOfTurn = 5;

	private float elapsedTime = 0;

	public void MakeTornodoEffect() {
		shouldRotate = true;
		elapsedTime = 0;
	}

	public void StopTornadoEffect() {
		// Pushing elapsed time to the limit makes the next Update take the reset branch.
		elapsedTime = timeForTornadoEffect;
	}

	void Update () {

		if(shouldRotate) {
			elapsedTime += Time.deltaTime;
			if(elapsedTime < timeForTornadoEffect) {
				wantedRotation = Quaternion.Euler(0,(360*numberOfTurn) * (elapsedTime / timeForTornadoEffect) ,0);
			}
			else {
				wantedRotation = Quaternion.identity;
				elapsedTime = 0;
				shouldRotate = false;
			}

		}
		transform.localRotation	 = Quaternion.Lerp(transform.localRotation, wantedRotation, 0.3f);
	}
}
