using UnityEngine;

// The arrow of the loading bar: it moves to EndX in four steps, step N starting at DelayN and lasting DurationOfOne.
public class LoadingArrowMover : MonoBehaviour
{
	public float Delay1 = 0f;
	public float Delay2 = 0.5f;
	public float Delay3 = 1f;
	public float Delay4 = 1.5f;
	public float DurationOfOne = 0.5f;
	public float EndX = 400f;

	private float StartX;
	private float Elapsed;

	void Start()
	{
		StartX = transform.localPosition.x;
	}

	void Update()
	{
		Elapsed += Time.deltaTime;
		Place();
	}

	public void JustFillIt()
	{
		Elapsed = Delay4 + DurationOfOne;
		Place();
	}

	void Place()
	{
		float filled = StepDone(Delay1) + StepDone(Delay2) + StepDone(Delay3) + StepDone(Delay4);
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Lerp(StartX, EndX, filled / 4f);
		transform.localPosition = pos;
	}

	float StepDone(float delay)
	{
		return Mathf.Clamp01((Elapsed - delay) / DurationOfOne);
	}
}
