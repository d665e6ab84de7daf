using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Game Center through Unity's Social API: the player signs in at start, the endless mode's best score goes
/// to its leaderboard (the player's rank there is the menu's leaderboard badge), race unlocks are achievements.
/// Without a signed-in player nothing is sent; opening the leaderboard asks to sign in.
/// </summary>
public class GameCenterManager : Singleton<GameCenterManager>
{
	private const string HighestLeaderboardID = "EndlessHighest";

	public static event GameEventManager.GameEvent RankingChanged;

	public static bool RankingReady { get; private set; }

	public int HighestRank { get; private set; }

	private void Start()
	{
		Social.localUser.Authenticate(signedIn =>
		{
			if (signedIn)
			{
				LoadRank();
			}
		});
	}

	private void LoadRank()
	{
		ILeaderboard board = Social.CreateLeaderboard();
		board.id = HighestLeaderboardID;
		board.LoadScores(loaded =>
		{
			if (loaded && board.localUserScore != null)
			{
				HighestRank = board.localUserScore.rank;
				RankingReady = true;
				if (RankingChanged != null)
				{
					RankingChanged();
				}
			}
		});
	}

	public string GetFormatedHighestRank()
	{
		return HighestRank > 0 ? "#" + HighestRank : string.Empty;
	}

	public void OpenHighestLeaderboard()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
			return;
		}
		Social.localUser.Authenticate(signedIn =>
		{
			if (signedIn)
			{
				LoadRank();
				Social.ShowLeaderboardUI();
			}
		});
	}

	public void SendEndlessScore(int score)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(score, HighestLeaderboardID, sent =>
			{
				if (sent)
				{
					LoadRank();
				}
			});
		}
	}

	public void SendRaceUnlockAchievement(EggRaceData race)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportProgress("RaceUnlock" + race.RaceType, 100.0, null);
		}
	}
}
