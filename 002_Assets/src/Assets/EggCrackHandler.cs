/*
 * Fades in the egg's crack material as its health drops, recomputing alpha each time the
 * controller raises its health-changed event.
 */
using UnityEngine;

public class EggCrackHandler : MonoBehaviour {

	public MeshRenderer MeshToCrack;

	public EggController controller;

	private int currentCrackLevel;

	private float HealthToReachFullCrack = 20;

	void Start () {
		controller.HealthChanged += CheckCracks;
		SetCrack(0);
		MeshToCrack.materials[1].mainTextureOffset = new Vector2(Random.Range(0,1f), Random.Range(0,1f));
	}

	private void CheckCracks() {


		// E.g. MaxHealth 100, Health 60: 1 - 40/80 gives 0.5; at Health 20 or lower alpha reaches
		// 1 after clamping.
		float alpha = 1- (controller.Health -HealthToReachFullCrack) / (controller.MaxHealth - HealthToReachFullCrack);
		SetCrack(alpha);
	}

	private void SetCrack(float alphaColor) {
		alphaColor = Mathf.Clamp01(alphaColor);
		Color clr = Color.white;
		clr.a = alphaColor;
		MeshToCrack.materials[1].color = clr;
	}
}
