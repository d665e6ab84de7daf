// Replacement for NGUI's SpringPanel: while enabled, springs the panel's local position towards `target`
// (faster with more `strength`), moving the panel's clip offset the other way, then disables itself there.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * (1 - Mathf.Exp(-strength * Time.deltaTime));
		bool arrived = (target - after).magnitude < 0.5f;
		if (arrived) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
		if (arrived) enabled = false;
	}
}
