/*
 * Keeps score for a match as a singleton that survives scene loads; a match goes to the first
 * player with 2 round wins, and static fields hold the per-match stats the end-game screen pays
 * gold for. On the deciding side, MatchEndCalculation picks the round's winner and sends a result
 * code to the peer, which replays it through ReceiveRemoteMatchEnd with the sides swapped. Both
 * sides then either reload the game scene for the next round, or, once the match is decided, raise
 * GameEnded after 4 seconds and set toReset so the next scene load starts fresh through Init.
 * Loading the main menu destroys the instance.
 */
using System;
using UnityEngine;

public class MatchManager : MonoBehaviour
{
	public enum GameType
	{
		Single,
		Multi,
		Endless
	}
	
	public static GameEventManager.GameEvent GameStarted;
    public static GameEventManager.GameEvent GameEnded;
    public static GameEventManager.GameEvent RoundEnded;
    public static GameEventManager.GameEvent PerfectWin;
    public static GameEventManager.GameEvent SuperWin;
    public static GameEventManager.GameEvent NewSurvivalOpponentArrived;
    public static MatchManager Instance;
	
	/// <summary>
	/// Round wins needed; endless mode also writes it straight into Player1WinCount to end the
	/// match at once.
	/// </summary>
	private const int RoundCountToWin = 2;
	public const int EndlessModePrice = 3;
		
	public static bool isGameEnd;
	
	public static bool LastWinnerWasUser{ get; private set; }
	public static int FirstHitCount;
	public static int MaxCombo;
	public static int PerfectHitCount;
	public static int CollectedGold;
	
	public bool PerfectFinish;
	public int Player1WinCount;
	public int Player2WinCount;
    public int RoundCount;
	public bool SuperFinish;
	private bool toReset=false;

	public static GameType CurrentGameMode = GameType.Single;

	/// <summary>
	/// Stored encoded in _survival: setting 0 stores 14, and reading gives 14 / -2 + 7 = 0; setting
	/// 1 stores 12, which reads back as 1. The setter only produces even values, so reads
	/// round-trip exactly.
	/// </summary>
	public static int EndlessTotalEggCount
	{
		get
		{
			return _survival/-2+7;
		}
		set
		{
			_survival = (value-7)*-2;
		}
	}
	/// <summary>
	/// Cracks per egg race, indexed by race Index; Init sizes it from EggTypeManager's race list.
	/// </summary>
	public static int[] EndlessCrackCounts{ get; private set; }
	static int _survival=0;

	/// <summary>
	/// The first instance keeps the slot; later copies destroy themselves before reaching Init.
	/// </summary>
	void Start ()
    {
        if (Instance == null)
            Instance = this;
        else
        {
			Destroy(gameObject);
			return;
        }
		            
		DontDestroyOnLoad(gameObject);
		
		Init();

		Resources.UnloadUnusedAssets();
    }
	
	/// <summary>
	/// Resets all counters and raises GameStarted; runs on first start, and on the next scene load
	/// after a match is decided.
	/// </summary>
	private void Init()
	{
		toReset=false;
		EndlessTotalEggCount=0;
		EndlessCrackCounts=new int[EggTypeManager.Instance.EggRace.Length];
		
    	RoundCount = 1;
        Player1WinCount = 0;
        Player2WinCount = 0;
		
		FirstHitCount=0;
		PerfectHitCount=0;
		MaxCombo=0;
		CollectedGold=0;
		isGameEnd=false;
		if(GameStarted!=null)
			GameStarted();
		
		if(CurrentGameMode== GameType.Endless) //preload all eggs that will be showen to reduce lag 
			PreloadEndlessEggs();
	}

	void PreloadEndlessEggs()
	{
		// Loads textures asynchronously for every egg whose level requirement is at most 20 above
		// the current level.
		int maxEggLevelToGenerate = ObjManager.CurrentLevel+20;

		foreach (EggGuyData eggGuyData in EggTypeManager.Instance.ListOfAllEggsTotal)
		{
			if (eggGuyData.MinLvlRequared<=maxEggLevelToGenerate)
			{
				Resources.LoadAsync (eggGuyData.TextureResourceName);
			}
		}
	}

    /// <summary>
    /// Between rounds the counters are kept; only toReset, set when a match is decided, makes Init
    /// clear them.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        switch (Application.loadedLevelName)
        {
            // Clears Instance so a fresh manager can register in the next match.
            case "MainMenu01":
                Instance = null;
				Destroy(gameObject);
                break;
            default:
                isGameEnd = false;
			    if(toReset)
				    Init();
                break;
        }
    }

    public void EndlessModeOpponentCracked()
    {
        EndlessTotalEggCount++;

        // Counted by the current opponent egg's race before SpawnNewSurvivalEgg replaces it.
        EndlessCrackCounts[GameManager.Instance.EggControllerOpponent.SelectedEgg.Race.Index]++;

        GameManager.Instance.SpawnNewSurvivalEgg(EndlessTotalEggCount);

        if(NewSurvivalOpponentArrived!=null)
            NewSurvivalOpponentArrived();
    }

    public void MatchEndCalculation()
    {
		// Ignored unless a round is in progress; when connected, only the master decides, and the
		// other side waits for the result code.
		if(GameEventManager.GameStateCurrent != GameEventManager.GameState.GameRoundStarted)return;
	
		if(NetworkManager.IsConnectedToPeer && !NetworkManager.IsMasterClient) return;

		SuperFinish=false;
		PerfectFinish=false;

        switch (CurrentGameMode)
        {
            case GameType.Endless:
                {
                    // Endless mode ends the match after its one round with the user as winner, and
                    // the score sent is the number of eggs cracked.
                    Player1WinCount = RoundCountToWin;

                    LastWinnerWasUser = true;

                    GameCenterManager.Instance.SendEndlessScore(EndlessTotalEggCount);
                }
                break;
            default: //normal 
                // On timeout the higher health ratio wins and a tie goes to the user. Codes sent:
                // 0 user wins on timeout, 1 opponent wins on timeout, 2 user wins by KO, 3 user
                // loses by KO.
                if (GameManager.TimeReaminingForEndOfRound <= 0f) //timeout
                {
                    FightTextController.Instance.ShowTimeout();

                    var user = GameManager.Instance.EggControllerUser;
                    var oppenent = GameManager.Instance.EggControllerOpponent;

                    var usersHealthRatio = user.Health / user.MaxHealth;
                    var opponentHealthRatio = oppenent.Health / oppenent.MaxHealth;

                    if (usersHealthRatio >= opponentHealthRatio)
                    {
                        Player1WinCount++;

                        LastWinnerWasUser = true;

                        NetworkManager.Instance.SendEndGameResult(0);
                    }
                    else
                    {
                        Player2WinCount++;

                        LastWinnerWasUser = false;

                        NetworkManager.Instance.SendEndGameResult(1);
                    }
                }
                else
                {
                    var egg = GameManager.Instance.EggObjectUser.GetComponent<EggController>();
					FightTextController.Instance.ShowKo();
                    // Health at or below 1 counts as the user's egg being cracked.
                    if (egg.Health <= 1f) //user lost
                    {
						Player2WinCount++;

                        LastWinnerWasUser = false;

                        NetworkManager.Instance.SendEndGameResult(3);
                    }
                    else
                    {
                        NetworkManager.Instance.SendEndGameResult(2);

						Player1WinCount++;
                        LastWinnerWasUser = true;
						
						// A win can be both super and perfect; each raises its own event.
						if(egg.SuperPowerController.PowerImmunityOn)
						{
                            SuperFinish = true;

                            if (SuperWin != null)
                                SuperWin();
						}
						if(egg.Health==egg.MaxHealth)
						{
                            PerfectFinish = true;

                            if (PerfectWin != null)
                                PerfectWin();
						}
                   }
                }
                break;
        }

        RoundCount++;
        GameManager.GameInProgress = false;
        isGameEnd = true;

        if (RoundEnded != null)
            RoundEnded();

		GameEventManager.TriggerRoundOver();

        // A decided match gets the end screen after 4 s; otherwise the scene fades and reloads for
        // the next round, with an optional ad shortly before.
        if (Player1WinCount >= RoundCountToWin || Player2WinCount >= RoundCountToWin)
        {		
    		Invoke("ShowEndMatch", 4f);
			
		    toReset=true;

            if (DidUserWin())
                CryptoPlayerPrefs.IncrementInt("TotalWinCount");
		
			CryptoPlayerPrefs.IncrementInt("TotalMatchCount");
        }

        else
        {
            GameEventManager.TriggerCameraFadeOut();
			
			if (AdManager.AdsEveryRound)
	            Invoke("ShowRoundAd", 3.7f);
			
            Invoke("LoadNextRound", 4f);
		}
    }

    /// <summary>
    /// Lifetime wins over matches from stored prefs, e.g. 3 wins in 4 matches gives 0.75; returns
    /// 0.5 before any match is recorded.
    /// </summary>
    public static float GetWinRatio()
    {
        if (CryptoPlayerPrefs.HasKey("TotalMatchCount"))
            return (float)CryptoPlayerPrefs.GetInt("TotalWinCount", 0) / CryptoPlayerPrefs.GetInt("TotalMatchCount", 0);
        return 0.5f;
    }

    /// <summary>
    /// Mirror of MatchEndCalculation on the receiving side. Codes are from the sender's view, so a
    /// sender win (0, 2) counts for Player2 here and a sender loss (1, 3) for this user. Only code
    /// 3 can grant super or perfect finishes.
    /// </summary>
    public void ReceiveRemoteMatchEnd(byte result)
    {
		SuperFinish=false;
		PerfectFinish=false;
		
        if(GameManager.Instance==null || GameManager.Instance.EggObjectUser==null)
        {
            Debug.LogError("ReceiveRemoteMatchEnd GameManager or egg is null");
            return;
        }
        
        var egg = GameManager.Instance.EggObjectUser.GetComponent<EggController>();

        switch (result)
        {
			case 0: //user won because of time-out
				FightTextController.Instance.ShowTimeout();
				Player2WinCount++;
				LastWinnerWasUser=false;
				break;
			case 1: //opponent won because of time-out
				FightTextController.Instance.ShowTimeout();
				Player1WinCount++;
				LastWinnerWasUser=true;
				break;
			case 2: //user won because of cracking the opponents egg
				FightTextController.Instance.ShowKo();
				Player2WinCount++;
				LastWinnerWasUser=false;
				break;
			case 3: //opponent won 
				FightTextController.Instance.ShowKo();
				Player1WinCount++;
				LastWinnerWasUser=true;
				if(egg.SuperPowerController.PowerImmunityOn)
				{
                    SuperFinish = true;

                    if (SuperWin != null)
                        SuperWin();
				}
				if(egg.Health==egg.MaxHealth)
				{
					PerfectFinish = true;

                    if (PerfectWin != null)
                        PerfectWin();
				}
				break;
        }

        RoundCount++;
        GameManager.GameInProgress = false;
        isGameEnd = true;

        if (RoundEnded != null)
            RoundEnded();

		GameEventManager.TriggerRoundOver();

        if (Player1WinCount >= RoundCountToWin || Player2WinCount >= RoundCountToWin)
        {
			Invoke("ShowEndMatch", 4f);
			
		    toReset=true;

            if (DidUserWin())
                CryptoPlayerPrefs.IncrementInt("TotalWinCount");
		
			CryptoPlayerPrefs.IncrementInt("TotalMatchCount");
		}

        else
        {
            GameEventManager.TriggerCameraFadeOut();

            Invoke("LoadNextRound", 4f);
        }
    }

    public bool DidUserWin()
    {
        // True only once the user has 2 round wins, so it stays false mid-match.
        return Player1WinCount >= RoundCountToWin;
    }

    private void TakeScreenShot()
    {
        EveryplayHelper.TakeThumbnail();
    }

    private void ShowEndMatch()
    {
        FightSceenGUISummoner.Instance.SummonTopBar();

        if (GameEnded != null)
            GameEnded();
    }

    private void ShowRoundAd()
    {
        AdManager.ShowInterstitialAd();
    }

    private void LoadNextRound()
    {
        // Reloads the fight scene; OnLevelWasLoaded keeps the counts because toReset is still
        // false.
        Application.LoadLevel("GameScene01");
    }
}
