/*
 * Runs the end-of-match screen. When MatchManager raises GameEnded, it shows the panel and starts
 * a coroutine that counts up gold rewards line by line, credits the gold to the user, flies coin
 * sprites to the top bar, and then reveals the navigation buttons and, unless an objective reward
 * was granted, an ad. Button clicks and the peer's RemoteWantsNextMatch request both lead toward
 * the next match. Before that, they charge energy to cool an overheated egg and open the energy
 * store for any shortfall. EnergyNeeded is the state these paths share; ShowEndGameScreen sets it,
 * so it must run before either path. Each of these actions also logs an analytics event with the
 * match outcome.
 */
using Facebook.MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndGameGuiHandler : MonoBehaviour
{
    /// <summary>
    /// Seconds each reward line spends counting up; also passed as the MaxDuration of
    /// IncreaseLabelWithEffect.
    /// </summary>
    private const float GoldCountDuration = 0.5f;
    /// <summary>
    /// Pause used instead of a count-up when a reward line is zero, so the lines still appear one
    /// after another.
    /// </summary>
    private const float DelayBetween = 0.3f;

    public UILabel CollectedLabel;
    public UILabel CollectedPriceLabel;
    public UILabel ComboLabel;
    public UILabel ComboPriceLabel;
    public UITexture EggPicture;
    public GameObject EndGamePanel;
    /// <summary>
    /// True when the chosen egg ended at full heat; the next-match paths then charge
    /// EnergyNeededToClean before going on.
    /// </summary>
    private bool EnergyNeeded = false;
    public GameObject EnergyNeededGroup;
    public UILabel EnergyNeededToCoolLabel;
    public UIButton EveryplayButton;
    public GameObject EveryplayRewardGroup;
    public UIButton FacebookButton;
    public UILabel FirstHitLabel;
    public UILabel FirstHitPriceLabel;
    public UISprite GoldPieceSprite;
    public TweenPosition MainMenuButton;
    public TweenPosition NextFightButton;
    public UILabel PerfectLabel;
    public UILabel PerfectPriceLabel;
    public UITexture RacePicture;
    public UITexture Thumbnail;
    public UILabel TotalLabel;
    public UILabel TotalPriceLabel;
    public UIButton TwitterButton;
    public UILabel WinLabel;
    public UILabel WinPriceLabel;

	public UILabel EndlessModeLabel;
    public UILabel EndlessModeAmonthLabel;

    /// <summary>
    /// Hooks the five buttons to one shared click handler and subscribes to the static network and
    /// match events; OnDestroy undoes each of these, since static events would otherwise keep
    /// calling a destroyed handler.
    /// </summary>
    private void Start()
    {
        UIEventListener.Get(EveryplayButton.gameObject).onClick += ButtonClicked;
        UIEventListener.Get(FacebookButton.gameObject).onClick += ButtonClicked;
        UIEventListener.Get(TwitterButton.gameObject).onClick += ButtonClicked;

        UIEventListener.Get(MainMenuButton.gameObject).onClick += ButtonClicked;
		UIEventListener.Get(NextFightButton.gameObject).onClick += ButtonClicked;
		
        NetworkManager.RemoteWantsNextMatch += RemoteWantsNextMatch;
        MatchManager.GameEnded += ShowEndGameScreen;

        // The coin pool must exist before the reward coroutines call Spawn on GoldFlyPref.
        ObjectPoolExtensions.CreatePool<CoinFlyAnimator>(StoreHandler.Instance.GoldFlyPref);

        // Shows the cleaning cost up front; endless mode overwrites this label at the end of its
        // reward sequence.
        EnergyNeededToCoolLabel.text = UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean.ToString();
    }

    private void OnDestroy()
    {
        UIEventListener.Get(EveryplayButton.gameObject).onClick -= ButtonClicked;
        UIEventListener.Get(FacebookButton.gameObject).onClick -= ButtonClicked;
        UIEventListener.Get(TwitterButton.gameObject).onClick -= ButtonClicked;

        UIEventListener.Get(MainMenuButton.gameObject).onClick -= ButtonClicked;
		UIEventListener.Get(NextFightButton.gameObject).onClick -= ButtonClicked;

        MatchManager.GameEnded -= ShowEndGameScreen;
        NetworkManager.RemoteWantsNextMatch -= RemoteWantsNextMatch;
    }

    /// <summary>
    /// Invoked through GameEnded. It computes EnergyNeeded first, because the click and remote
    /// handlers read it later.
    /// </summary>
    public void ShowEndGameScreen()
    {
        MusicManager.Instance.PlayEndGameMusic();

        // Exact comparison: only a heat of exactly 1 counts as overheated.
        EnergyNeeded = UserManager.Instance.ChoosenEggGuy.CurrentHeat==1f;
        EndGamePanel.SetActive(true);
        // Stops the user's super power while the screen is up.
        GameManager.Instance.EggControllerUser.SuperPowerController.FrozenFromPower = true;

        if (EveryplayHelper.IsSupported)
            Thumbnail.mainTexture = MapMainHandler.Instance.MapThumbnail;
        else
            EveryplayButton.gameObject.SetActive(false);

        // A win shows the race portrait in RacePicture; a loss loads the cracked-egg texture into
        // the separate EggPicture.
        if (MatchManager.Instance.DidUserWin())
            RacePicture.mainTexture = UserManager.Instance.ChoosenEggGuy.Race.RaceProfileImage;
        else
            EggPicture.mainTexture = Resources.Load<Texture>("GO_CrackedEgg");

        AdManager.ShowBanner(true);

		// The reward coroutine keeps running while this method finishes, so EnergyNeededGroup can
		// appear before any gold is counted.
		if(MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
			StartCoroutine(GiveGoldForEndlessMode());
		else
			StartCoroutine(GiveGoldWithShinyEffects());

        if(EnergyNeeded)
            EnergyNeededGroup.SetActive(true);
    }

    /// <summary>
    /// Single handler for every end-screen button, told apart by comparing the clicked GameObject
    /// with each button's.
    /// </summary>
    private void ButtonClicked(GameObject go)
    {
        if (go == EveryplayButton.gameObject)
        {
            Everyplay.PlayLastRecording();
			
            // The 100-gold bonus is paid only while the reward group is visible; hiding it right
            // after means a second replay pays nothing.
            if (EveryplayRewardGroup.activeSelf)
                UserManager.GoldCount += 100;
            
			EveryplayRewardGroup.SetActive(false);

			{
				string name = "Button:EndGame:ButtonClicked";
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("OpponentEgg", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
				param.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
				param.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
				param.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
				AnalyticsManager.AddCreditsWithDefaultParameters(name, param);
			}
        }
        else if (go == FacebookButton.gameObject)
        {
			FacebookManager.Instance.SharePostOnFacebook();
			
			{
				string name = "Button:EndGame:FacebookButton";
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("OpponentEgg", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
				param.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
				param.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
				param.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
				AnalyticsManager.AddCreditsWithDefaultParameters(name, param);
			}
        }
        else if (go == TwitterButton.gameObject)
        {
            FacebookManager.Instance.SharePostOnTwitter();
			
			{
				string name = "Button:EndGame:TwitterButton";
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("OpponentEgg", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
				param.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
				param.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
				param.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
				AnalyticsManager.AddCreditsWithDefaultParameters(name, param);
			}
        }
        else if (go == MainMenuButton.gameObject)
        {
			{
				string name = "Button:EndGame:MainMenuButton";
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("OpponentEgg", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
				param.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
				param.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
				param.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
				AnalyticsManager.AddCreditsWithDefaultParameters(name, param);
			}
			
	        // Hides the banner, disables the tween so it cannot replay, tells the peer, then loads
	        // the menu scene, whose load makes MatchManager destroy itself.
	        AdManager.ShowBanner(false);
			
			MainMenuButton.enabled = false;
			
	        NetworkManager.Instance.ResetNetworkBoolsForANewGame();
	        NetworkManager.Instance.SendGoToMainMenu();
	        Application.LoadLevel("MainMenu01");
        }
        else if (go == NextFightButton.gameObject)
        {
            // With an overheated egg, enough energy is spent at once; otherwise the store opens
            // asking for the shortfall, e.g. a cost of 5 with 2 owned requests 3.
            if (EnergyNeeded)
            {
                if (UserManager.EnergyCount >= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean)
                {
                    UserManager.EnergyCount -= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean;
                    UserManager.Instance.ChoosenEggGuy.CurrentHeat = 0f;
                }
                else
                {
                    StoreHandler.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.EnergyPack, (bought) =>
                    {
                        // After a purchase the balance is checked again, and the match starts from
                        // this callback only if it now covers the cost; a cancelled or too-small
                        // purchase leaves the screen as it is.
                        if (bought)
                        {
                            if (UserManager.EnergyCount >= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean)
                            {
                                UserManager.EnergyCount -= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean;
                                UserManager.Instance.ChoosenEggGuy.CurrentHeat = 0f;
								
								GoToNextMatch();	
                            }
                        }
                    }, UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean - UserManager.EnergyCount);

                    // Returning here keeps GoToNextMatch from running before the store callback
                    // decides.
                    return;
                }
            }
			
			GoToNextMatch();
        }
    }

	/// <summary>
	/// Starts the next match from this side: disables the button and its collider so repeated taps
	/// cannot send the request twice, notifies the peer, opens the fight searcher and dims the
	/// light after 0.8 seconds.
	/// </summary>
	private void GoToNextMatch()
	{
		NextFightButton.enabled = false;
		NextFightButton.collider.enabled = false;
		 
		NetworkManager.Instance.ResetNetworkBoolsForANewGame();
		NetworkManager.Instance.SendGotoNextMatch();
		

        string name = "Button:EndGame:NextFightButton";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("OpponentEgg", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
        param.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
        param.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
        param.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
        AnalyticsManager.AddCreditsWithDefaultParameters(name, param);


        AdManager.ShowBanner(false);

		FightSceenGUISummoner.Instance.SummonFightSearcher();

		// Invoke looks the method up by name, so renaming DimLights stops the dimming without a
		// compile error.
		Invoke("DimLights",0.8f);
	}

    private void DimLights()
    {
        // Depends on a scene object with exactly this name that has a light component.
        GameObject.Find("11 Directional light").light.intensity = 0.21f;
    }

    /// <summary>
    /// Runs when the peer asks for the next match. The energy rule is the same as for the button,
    /// but a failed or declined purchase resets the network to the main page instead of leaving the
    /// screen waiting.
    /// </summary>
    private void RemoteWantsNextMatch()
    {
        if (EnergyNeeded)
        {
            if (UserManager.EnergyCount >= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean)
            {
                UserManager.EnergyCount -= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean;
                UserManager.Instance.ChoosenEggGuy.CurrentHeat = 0f;
            }
            else
            {
                StoreHandler.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.EnergyPack, (bought) =>
                {
                    if (bought)
                    {
                        if (UserManager.EnergyCount >= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean)
                        {
                            UserManager.EnergyCount -= UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean;
                            UserManager.Instance.ChoosenEggGuy.CurrentHeat = 0f;
                            // Clearing EnergyNeeded before the recursive call makes the second
                            // pass skip the energy check and go straight on to the ready signal.
                            EnergyNeeded = false;
                            RemoteWantsNextMatch();
                        }
                        else
                        {
                            NetworkManager.Instance.ResetAllNetworkToMainPage ();
                            return;
                        }
                    }
                    else
                    {
                        NetworkManager.Instance.ResetAllNetworkToMainPage ();
                        return;
                    }
                }, UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean - UserManager.EnergyCount);

                return;
            }
        }
		
        string name = "Button:EndGame:RemoteNextFight";
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("OpponentEgg", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
        param.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
        param.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
        param.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
        AnalyticsManager.AddCreditsWithDefaultParameters(name, param);

        AdManager.ShowBanner(false);


        FightSceenGUISummoner.Instance.SummonFightSearcher();

        // Unlike GoToNextMatch, this side answers with a ready signal rather than a next-match
        // request.
        NetworkManager.Instance.SendReadySignal();

        Invoke("DimLights", 0.8f);
    }

    /// <summary>
    /// Normal-mode rewards come in five lines: 100 for a win, 20 per first hit, max combo squared,
    /// 5 per perfect hit, and the gold collected, each times the multiplier. For each line the
    /// total label counts from the old total to the new one in parallel, while the line's own label
    /// is awaited, so the lines appear in sequence.
    /// </summary>
    private IEnumerator GiveGoldWithShinyEffects()
    {
		// Base multiplier is 3, doubled to 6 with the coin doubler; e.g. a win pays 100 × 6 = 600.
		int multiplier = 3;
		
		if(StoreManager.HasCoinDubler)
			multiplier*=2;
		
        int TotalReward = 0;

        WinLabel.enabled = true;
        WinPriceLabel.enabled = true;
        int reward = MatchManager.Instance.DidUserWin() ? 100 : 0;
		reward *= multiplier;
        TotalReward += reward;
        if (reward != 0)
        {
            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
            yield return StartCoroutine(IncreaseLabelWithEffect(WinPriceLabel, reward, GoldCountDuration));
        }
        else
            yield return new WaitForSeconds(DelayBetween);


        FirstHitLabel.enabled = true;
        FirstHitPriceLabel.enabled = true;
        reward = 20 * MatchManager.FirstHitCount;
		reward *= multiplier;
        TotalReward += reward;
        if (reward != 0)
        {
            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
            yield return StartCoroutine(IncreaseLabelWithEffect(FirstHitPriceLabel, reward, GoldCountDuration));
        }
        else
            yield return new WaitForSeconds(DelayBetween);


        ComboLabel.enabled = true;
        ComboPriceLabel.enabled = true;
        // Grows with the square: a max combo of 4 gives 16, or 48 at multiplier 3.
        reward = MatchManager.MaxCombo * MatchManager.MaxCombo;
		reward *= multiplier;
        TotalReward += reward;
        if (reward != 0)
        {
            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
            yield return StartCoroutine(IncreaseLabelWithEffect(ComboPriceLabel, reward, GoldCountDuration));
        }
        else
            yield return new WaitForSeconds(DelayBetween);


        PerfectLabel.enabled = true;
        PerfectPriceLabel.enabled = true;
        reward = 5 * MatchManager.PerfectHitCount;
		reward *= multiplier;
        TotalReward += reward;
        if (reward != 0)
        {
            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
            yield return StartCoroutine(IncreaseLabelWithEffect(PerfectPriceLabel, reward, GoldCountDuration));
        }
        else
            yield return new WaitForSeconds(DelayBetween);


        CollectedLabel.enabled = true;
        CollectedPriceLabel.enabled = true;
        reward = MatchManager.CollectedGold;
		reward *= multiplier;
        TotalReward += reward;
		
		// The running total stored here already includes collected gold, added before that last
		// line is animated.
		CryptoPlayerPrefs.SetInt("CollectXCoins", CryptoPlayerPrefs.GetInt("CollectXCoins", 0)+TotalReward);
		
        if (reward != 0)
        {
            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
            yield return StartCoroutine(IncreaseLabelWithEffect(CollectedPriceLabel, reward, GoldCountDuration));
        }
        else
            yield return new WaitForSeconds(DelayBetween);

        if (TotalReward != 0)
        {
            // Gold is credited once, after all lines, then 16 coin sprites fly to the top bar 0.12
            // seconds apart.
            UserManager.GoldCount += TotalReward;

            int flyAmonth = 16;
            for (int i = 0; i < flyAmonth; i++)
            {
                StoreHandler.Instance.GoldFlyPref.Spawn().FlyTo(GoldPieceSprite.transform.position, TopBarGuiHandler.GoldFlyEndPos.position, GoldPieceSprite, duration: 1.9f);
                yield return new WaitForSeconds(0.12f);
            }
        }
        else
            TotalPriceLabel.text = "0";

        // In normal mode the next-fight button appears only past level 1.
        if (ObjManager.CurrentLevel > 1)
            NextFightButton.gameObject.SetActive(true);

        MainMenuButton.gameObject.SetActive(true);
        // Waits one frame before the objective check; the end-game ad is shown only when no
        // objective reward was given.
        yield return null;

        if (!ObjManager.Instance.CheckAndRewardObjectiveCompletion())
            AdManager.Instance.ShowEndGameAd();
    }

    /// <summary>
    /// Endless-mode rewards come as one line per egg race with its crack count, then a percentage
    /// bonus, all credited together. Index i into EndlessCrackCounts matches
    /// EggTypeManager.Instance.EggRace, since MatchManager sizes the array from that list.
    /// </summary>
    private IEnumerator GiveGoldForEndlessMode()
    {
		int multiplier = 1;

		if(StoreManager.HasCoinDubler)
			multiplier*=2;
		
        int TotalReward = 0;

        EndlessModeLabel.enabled = true;
        EndlessModeAmonthLabel.enabled = true;

        EndlessModeLabel.text=string.Empty;
        EndlessModeAmonthLabel.text=string.Empty;

		for(int i=0;i<MatchManager.EndlessCrackCounts.Length;i++)
		{
            if(i!=0)
            {
                EndlessModeLabel.text+="\n";
                EndlessModeAmonthLabel.text+="\n";
            }

            EndlessModeLabel.text+=Localization.Get(EggTypeManager.Instance.EggRace[i].RaceType.ToString())+" x "+MatchManager.EndlessCrackCounts[i];

            // Races later in the list pay more: race index 2 cracked 3 times with the doubler
            // gives (60 + 40) × 2 × 3 = 600.
            int reward = (60+20*i)*multiplier*MatchManager.EndlessCrackCounts[i];

            EndlessModeAmonthLabel.text+=reward;

	        TotalReward += reward;

	        if (reward != 0)
	        {
	            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
	            yield return StartCoroutine(IncreaseLabelWithEffect(WinPriceLabel, reward, GoldCountDuration));
	        }
	        else
	            yield return new WaitForSeconds(DelayBetween);
		}

        if(TotalReward!=0)
		{
            EndlessModeLabel.text+="\n"+Localization.Get("EndlessBonus");
            EndlessModeAmonthLabel.text+="\n%"+MatchManager.EndlessTotalEggCount;

            // The bonus percent equals the eggs cracked, using integer division: a 600 total with
            // 5 eggs adds 30, while small totals can round down to 0.
            int reward=TotalReward*MatchManager.EndlessTotalEggCount/100;

            TotalReward += reward;
            
            if (reward != 0)
	        {
	            StartCoroutine(IncreaseLabelWithEffect(TotalPriceLabel, TotalReward, GoldCountDuration, TotalReward - reward));
	            yield return StartCoroutine(IncreaseLabelWithEffect(WinPriceLabel, reward, GoldCountDuration));
	        }
	        else
	            yield return new WaitForSeconds(DelayBetween);

            UserManager.GoldCount += TotalReward;
            
            int flyAmonth = 16;
            
            for (int i = 0; i < flyAmonth; i++)
            {
                StoreHandler.Instance.GoldFlyPref.Spawn().FlyTo(GoldPieceSprite.transform.position, TopBarGuiHandler.GoldFlyEndPos.position, GoldPieceSprite, duration: 1.9f);
                yield return new WaitForSeconds(0.12f);
            }
        }
        else
            TotalPriceLabel.text = "0";

        // Shows the energy needed to play on: the endless price, plus the cleaning cost if the egg
        // overheated; in endless mode this group is shown on every run.
        EnergyNeededToCoolLabel.text = (MatchManager.EndlessModePrice+(EnergyNeeded ? UserManager.Instance.ChoosenEggGuy.Race.EnergyNeededToClean : 0)).ToString();
        EnergyNeededGroup.SetActive(true);

        NextFightButton.gameObject.SetActive(true);
        MainMenuButton.gameObject.SetActive(true);
        yield return null;

        if (!ObjManager.Instance.CheckAndRewardObjectiveCompletion()) //show ad if there is not any in completed obj
            AdManager.Instance.ShowEndGameAd();
    }
	
	/// <summary>
	/// Counts label up from startingValue to ToAmonth over about MaxDuration seconds. The step
	/// interval is clamped to 0.033–0.1 s and each step adds at least 1; e.g. a diff of 600 over
	/// 0.5 s gives 0.033 s steps of about 39.6, about 16 updates, while a diff of 3 gives 0.1 s
	/// steps of 1. Callers start it only for a nonzero reward, and the last line writes the exact
	/// target because float steps can overshoot.
	/// </summary>
	private IEnumerator IncreaseLabelWithEffect(UILabel label, int ToAmonth, float MaxDuration = 1f, int startingValue = 0)
	{
		int diff = ToAmonth - startingValue;
		
		float TimeBetween = Mathf.Clamp(MaxDuration / diff, 0.033f, 0.1f);

		float currentValue = startingValue;

		float DiffPerInterval = diff / MaxDuration * TimeBetween;
		if (DiffPerInterval < 1f)
			DiffPerInterval = 1f;

		while (currentValue < ToAmonth)
		{
			currentValue += DiffPerInterval;
			label.text = ((int)(currentValue)).ToString();
			
			yield return new WaitForSeconds(TimeBetween);
		}
		label.text = ToAmonth.ToString();
	}
}
