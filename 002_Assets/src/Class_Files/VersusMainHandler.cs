using System.Collections;
using UnityEngine;

// The versus screen ("fight searcher"): shows the player, searches an opponent (or, in a local multiplayer game,
// waits for the peer), shows the opponent, then loads the fight.
public class VersusMainHandler : MonoBehaviour
{
	public UITexture UserPicture;
	public UILabel UserName;
	public UILabel UserLevel;
	public UITexture UserEgg;
	public UITexture OpponentPicture;
	public UILabel OpponentName;
	public UILabel OpponentLevel;
	public UITexture OpponentEgg;

	public int SearchSteps = 20;
	public float SearchStepTime = 0.1f;
	public float ShowTime = 2f;

	void OnEnable()
	{
		Singleton<MusicManager>.Instance.StopMusicForVersus();
		UserPicture.mainTexture = FacebookManager.ProfilePic;
		UserName.text = FacebookManager.FullName;
		UserLevel.text = "Lvl " + ObjManager.CurrentLevel;
		UserEgg.mainTexture = Singleton<UserManager>.Instance.ChoosenEggGuy.EggTexture;

		if (NetworkManager.IsConnectedToPeer)
		{
			if (NetworkManager.IsOpponentReady)
			{
				StartMultiOpponent();
			}
		}
		else if (MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
		{
			OpponentPicture.mainTexture = Singleton<OpponentManager>.Instance.OfflineOpponentIcons[6];
			OpponentName.text = Localization.Get("EndlessProfileName");
			StartCoroutine(LoadFight());
		}
		else
		{
			StartCoroutine(SearchOpponent());
		}
	}

	// Both players of a local multiplayer game are ready: the opponent is the peer.
	public void StartMultiOpponent()
	{
		ShowOpponent(Singleton<OpponentManager>.Instance.CurrentOpponent);
		StartCoroutine(LoadFight());
	}

	IEnumerator SearchOpponent()
	{
		for (int i = 0; i < SearchSteps; i++)
		{
			ShowOpponent(Singleton<OpponentManager>.Instance.GetPlayerToShowOnly());
			yield return new WaitForSeconds(SearchStepTime);
		}
		Singleton<OpponentManager>.Instance.SelectRandomOpponent();
		ShowOpponent(Singleton<OpponentManager>.Instance.CurrentOpponent);
		yield return StartCoroutine(LoadFight());
	}

	void ShowOpponent(OpponentHolder opponent)
	{
		OpponentPicture.mainTexture = opponent.ProfilePic;
		OpponentName.text = opponent.FullName;
		OpponentLevel.text = "Lvl " + opponent.Level;
		OpponentEgg.mainTexture = opponent.OpponentEggGuy.EggTexture;
	}

	IEnumerator LoadFight()
	{
		Singleton<MapManager>.Instance.PreloadNewMap();
		Singleton<UserManager>.Instance.ChoosenEggGuy.CurrentHeat += Singleton<UserManager>.Instance.ChoosenEggGuy.HeatPerEnergy; // each fight the player plays heats the egg (the tutorial's has no versus screen)
		yield return new WaitForSeconds(ShowTime);
		Application.LoadLevel("GameScene01");
	}
}
