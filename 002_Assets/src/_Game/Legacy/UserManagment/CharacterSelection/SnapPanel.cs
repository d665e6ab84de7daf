using UnityEngine;

// On a card of a scroll view whose cards are CellSize apart: when the card is released after a drag the view
// springs to the nearest card, and when it is clicked the view springs to this card.
public class SnapPanel : MonoBehaviour
{
	public int currentCellIndex;

	private SpringPanel Spring;
	private int CellSize;
	private int Offset;

	public void SetSnapPanel(SpringPanel springPanel, int cellSize, int offset)
	{
		Spring = springPanel;
		CellSize = cellSize;
		Offset = offset;
	}

	void OnPress(bool isDown)
	{
		if (!isDown)
		{
			SnapTo(Mathf.RoundToInt((Offset - Spring.transform.localPosition.x) / CellSize));
		}
	}

	void OnClick()
	{
		SnapTo(currentCellIndex);
	}

	void SnapTo(int cell)
	{
		cell = Mathf.Clamp(cell, 0, Spring.transform.childCount - 1);
		Spring.target = new Vector3(Offset - cell * CellSize, Spring.transform.localPosition.y, 0f);
		Spring.strength = 8f;
		Spring.enabled = true;
	}
}
