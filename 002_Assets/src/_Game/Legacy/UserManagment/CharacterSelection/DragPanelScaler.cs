using UnityEngine;

// On a race card in the race scroll view: the card is smaller the farther it is from the middle of the view.
public class DragPanelScaler : MonoBehaviour
{
	public float MinScale = 0.8f;
	public float ScaleDistance = 400f;

	// The race whose chosen egg the card shows, or null when it shows none.
	public EggRaceData Race { get; set; }

	void Update()
	{
		float distance = Mathf.Abs(transform.parent.localPosition.x + transform.localPosition.x);
		transform.localScale = Vector3.one * Mathf.Lerp(1f, MinScale, distance / ScaleDistance);
	}
}
