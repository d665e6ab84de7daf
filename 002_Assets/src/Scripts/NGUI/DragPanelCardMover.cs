using UnityEngine;

// On a card of the store's scroll view (cards CellSize apart): the card in the middle of the view stands up,
// the others are lowered by DropY.
public class DragPanelCardMover : MonoBehaviour
{
	public int currentCellIndex;
	public float CellSize = StoreHandler.DistanceBetweenRacePackCards;
	public float DropY = 40f;

	void Update()
	{
		float cellsAway = Mathf.Abs(transform.parent.localPosition.x / CellSize + currentCellIndex);
		Vector3 pos = transform.localPosition;
		pos.y = -Mathf.Min(cellsAway, 1f) * DropY;
		transform.localPosition = pos;
	}
}
