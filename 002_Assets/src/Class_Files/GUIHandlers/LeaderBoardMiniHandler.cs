/*
 * Slides a small leaderboard badge into view once the player's best rank is known and the main
 * menu scene is loaded. UpdateText runs on ranking or language changes, and once two seconds after
 * start. It sets the label, opens the panel when the label is non-empty, and fades the golden icon
 * by rank.
 */
using UnityEngine;

public class LeaderBoardMiniHandler : MonoBehaviour
{
	private int ClosePos = 45;
	public UISprite GoldenIcon;
	private bool LeaderBoardIsOpen;
	public UILabel LeaderBoardLabel;
	private int OpenPos = -61;

	private void Start()
	{
		GameCenterManager.RankingChanged += UpdateText;
		FacebookManager.LanguageChanged += UpdateText;
		Invoke("UpdateText", 2f);
	}

	private void OnDestroy()
	{
		GameCenterManager.RankingChanged -= UpdateText;
		FacebookManager.LanguageChanged -= UpdateText;
	}

	private void UpdateText()
	{
		if (GameCenterManager.RankingReady && Application.loadedLevelName == "MainMenu01")
		{
			LeaderBoardLabel.text = Singleton<GameCenterManager>.Instance.GetFormatedHighestRank();
			OpenLeaderBoardPanel(LeaderBoardLabel.text != string.Empty);
			Color color = GoldenIcon.color;
			// Rank 1 gives alpha 1, rank 251 gives 0.5, and rank 501 or worse gives 0 after
			// clamping.
			color.a = Mathf.Clamp01((501 - Singleton<GameCenterManager>.Instance.HighestRank) / 500f);
			GoldenIcon.color = color;
		}
	}

	public void OpenLeaderBoardPanel(bool open, float time = 1f)
	{
		// Skips the tween when the panel is already in the requested state, so repeated updates do
		// not restart the move.
		if (LeaderBoardIsOpen != open)
		{
			LeaderBoardIsOpen = open;
			Vector3 localPosition = transform.localPosition;
			// Opening moves the panel to local y -61; closing moves it to 45.
			localPosition.y = ((!open) ? ClosePos : OpenPos);
			iTween.MoveTo(gameObject, iTween.Hash("position", localPosition, "islocal", true, "time", time));
		}
	}

	private void OnClick()
	{
		Singleton<GameCenterManager>.Instance.OpenHighestLeaderboard();
	}
}
