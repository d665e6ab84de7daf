using UnityEngine;

// A pooled coin (or energy) sprite that flies from one point of the UI to another, then goes back to its pool.
public class CoinFlyAnimator : MonoBehaviour
{
	private Vector3 From;
	private Vector3 To;
	private float Duration;
	private float Elapsed;

	// The coin is put in the UI of `widget` (beside it) so that it is drawn with it.
	public void FlyTo(Vector3 from, Vector3 to, UIWidget widget, float duration = 1f, float scale = 1f)
	{
		transform.parent = widget.transform.parent;
		transform.localScale = Vector3.one * scale;
		transform.position = from;
		From = from;
		To = to;
		Duration = duration;
		Elapsed = 0f;
	}

	void Update()
	{
		Elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(Elapsed / Duration);
		transform.position = Vector3.Lerp(From, To, t * t);
		if (t >= 1f)
		{
			this.Recycle();
		}
	}
}
