/*
 * Sends gameplay and purchase events to GA.API.Design.NewEvent and Flurry, and keeps persistent
 * counters that enrich them: app opens, first-open date and total seconds played. Start loads and
 * updates those counters from CryptoPlayerPrefs, opens the Flurry session and subscribes to game
 * events in GetHooks, so events flow in from UserManager, MatchManager, ObjManager and
 * StoreManager without those classes calling analytics. Play time is a saved total plus the span
 * since a session marker, which OnApplicationPause folds into the total and saves. Flurry keys get
 * colons replaced by dashes, while GA keys keep their colon-separated form.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class AnalyticsManager : Singleton<AnalyticsManager>
{

    /// <summary>
    /// Static so SetDefaultParameters can read it; incremented once per Start and persisted, so it
    /// counts app launches.
    /// </summary>
    static int NumberOfAppOpen;
    public DateTime FirstOpenDate;

    private float _TimeThisSeassionLoged;
    private long _TotalGamePlayLogged;

    public long TotalGamePlay
    {
        // Seconds played: saved total plus Time.time since the marker; saved 100, Time.time 250
        // and marker 50 give 300.
        get { return _TotalGamePlayLogged + (long)(Time.time - _TimeThisSeassionLoged); }
    }

    public int TotalDaysInGame
    {
        // Whole days since first open, truncated, so 1.9 days reads 1.
        get { return (int)(DateTime.Now - FirstOpenDate).TotalDays; }
    }

    void Start()
    {
        NumberOfAppOpen = CryptoPlayerPrefs.GetInt("NumberOfAppOpen", 0) + 1;
        CryptoPlayerPrefs.SetInt("NumberOfAppOpen", NumberOfAppOpen);

        if (!CryptoPlayerPrefs.HasKey("FirstOpenDate"))
        {
            // Stored as ticks so later launches rebuild it with new DateTime(ticks).
            CryptoPlayerPrefs.SetLong("FirstOpenDate", DateTime.Now.Ticks);
            FirstOpenDate = DateTime.Now;
        }
        else
        {
            FirstOpenDate = new DateTime(CryptoPlayerPrefs.GetLong("FirstOpenDate", 0L));
        }

        _TotalGamePlayLogged = CryptoPlayerPrefs.GetLong("GamePlayTime", 0);

        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false);
        // Flurry age is only set when MinAge is nonzero.
        FacebookManager.FacebookInfoReceived += () => {
            if (FacebookManager.MinAge != 0)
            {
                FlurryAndroid.setAge(FacebookManager.MinAge);
            }
        };
        GetHooks();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Adds the span since the marker, then moves the marker to now so neither the next
            // pause nor TotalGamePlay counts that span twice.
            _TotalGamePlayLogged += (long)(Time.time - _TimeThisSeassionLoged);

            _TimeThisSeassionLoged = Time.time;
            
            CryptoPlayerPrefs.SetLong("GamePlayTime", _TotalGamePlayLogged);
            CryptoPlayerPrefs.Save();
        }
    }

    #region FLURRY

    public static void AddCreditsWithDefaultParameters(string key, Dictionary<string, string> parameters = null, bool isTimed = false)
    {
        // The helper does all its work before its first yield, so the event is logged during this
        // StartCoroutine call.
        Singleton<AnalyticsManager>.Instance.StartCoroutine(Singleton<AnalyticsManager>.Instance.AddCreditsWithDefaultParametersHelper(key, parameters, isTimed));
    }

    IEnumerator AddCreditsWithDefaultParametersHelper(string key, Dictionary<string, string> parameters = null, bool isTimed = false)
    {
        AddCredit(key, SetDefaultParameters(parameters), isTimed);
        yield break;
    }
    
    public static void StopTimedEventWithDefaultParameters(string key, Dictionary<string, string> parameters = null)
    {
        StopTimedEvent(key, SetDefaultParameters(parameters));
    }

    /// <summary>
    /// Mutates and returns the caller's dictionary; Dictionary.Add throws if it already holds any
    /// of the four default keys.
    /// </summary>
    static Dictionary<string, string> SetDefaultParameters(Dictionary<string, string> parameters)
    {
        if (parameters == null)
            parameters = new Dictionary<string, string>();
        parameters.Add("NumberOfAppOpen", NumberOfAppOpen.ToString());
        parameters.Add("Level", ObjManager.CurrentLevel.ToString());
        parameters.Add("Egg", Singleton<UserManager>.Instance.ChoosenEggGuy.ToString());
        parameters.Add("Race", Singleton<UserManager>.Instance.ChoosenEggGuy.Race.RaceType.ToString());
        return parameters;
    }


    public static void AddCredit(string key, Dictionary<string, string> parameters = null, bool isTimed = false)
    {

        // GA receives the key before colon replacement; Flurry receives "a:b" as "a-b".
        GA.API.Design.NewEvent(key);
        key = key.Replace(":", "-");
        if (parameters != null)
        {
            FlurryAndroid.logEvent(key, parameters, isTimed);
        }
        else
        {
            FlurryAndroid.logEvent(key, isTimed);
        }
    }

    public static void StopTimedEvent(string key, Dictionary<string, string> parameters = null)
    {
        // Same replacement as AddCredit, so the key matches the one the timed event was started
        // with.
        key = key.Replace(":", "-");
        if (parameters != null)
        {
            FlurryAndroid.endTimedEvent(key, parameters);
        }
        else
        {
            FlurryAndroid.endTimedEvent(key);
        }
    }

    void GetHooks()
    {
        UserManager.ChoosenEggChanged += () => AddCreditsWithDefaultParameters("EggChosen");
        // Logged as timed so HandleGameEnd can close it with StopTimedEventWithDefaultParameters.
        MatchManager.GameStarted += () => AddCreditsWithDefaultParameters("MatchStarted",null, true);
        MatchManager.GameEnded += HandleGameEnd;
        ObjManager.LevelComplete += HandleLevelComplete;
        ObjManager.ObjSkipped += HandleObjSkipped;
        Singleton<StoreManager>.Instance.PurchaseComplete += HandlePurchaseComplete;
    }

    void HandleObjSkipped(ObjectiveHolder objective)
    {
        // Levels are grouped into buckets of 20 rounded up: level 23 gives 40, levels 1 and 20
        // give 20; minutes are whole minutes of play since the objective started, so 150 seconds
        // gives 2.
        var levelBracket = Mathf.CeilToInt(objective.LevelStarted / 20f) * 20;
        var minutesToComplete = (int)(TotalGamePlay - objective.ObjectiveStartTime) / 60;
        GA.API.Design.NewEvent("ObjSkip:" + objective.Type + ":" + levelBracket+":"+minutesToComplete);
    }

    void HandleLevelComplete(ObjectiveHolder objective)
    {
        int levelBracket = Mathf.CeilToInt(objective.LevelStarted / 20f) * 20;
        // Same bucketing and minute count as HandleObjSkipped, under the ObjComplete prefix.
        var minutesToComplete = (int)(TotalGamePlay - objective.ObjectiveStartTime) / 60;
        GA.API.Design.NewEvent("ObjComplete:" + objective.Type + ":" + levelBracket + ":" + minutesToComplete);
    }

    void HandleGameEnd()
    {
        // Closes the timed MatchStarted event before logging MatchEnded with opponent, win and
        // finish details.
        StopTimedEventWithDefaultParameters("MatchStarted");
        int superCount;
        var parameters = new Dictionary<string, string>();
        parameters.Add("OpponentEgg", Singleton<OpponentManager>.Instance.CurrentOpponent.OpponentEggGuy.ToString());
        parameters.Add("DidWin", MatchManager.Instance.DidUserWin().ToString());
        parameters.Add("SuperFinish", MatchManager.Instance.SuperFinish.ToString());
        parameters.Add("PerfectWin", MatchManager.Instance.PerfectFinish.ToString());
        AddCredit("MatchEnded", parameters);
        // The super power use count comes from the user's egg controller and is sent as its own GA
        // event with match type, egg and collected gold.
        superCount = Singleton<GameManager>.Instance.EggControllerUser.SuperPowerController.SuperPowerUseCount;

        GA.API.Design.NewEvent("Match:MatchType:" + (NetworkManager.IsConnectedToPeer ? "Local" : "Single"));
        GA.API.Design.NewEvent("Match:SuperPowerUsePerMatch:" + superCount);
        GA.API.Design.NewEvent("Match:EggUsedOnMatch:" + Singleton<UserManager>.Instance.ChoosenEggGuy);
        GA.API.Design.NewEvent("Match:GoldCollected:" + MatchManager.CollectedGold);
    }  
    
    void HandlePurchaseComplete(StoreManager.StoreItemObject StoreItem)
    {
        // Each purchase emits five GA events keyed by the item's AppleId, recording level, gold,
        // energy, days in game and app opens at that moment.
        GA.API.Design.NewEvent("InAppPurhcase:" + StoreItem.AppleId + ":Level:" + ObjManager.CurrentLevel);
        GA.API.Design.NewEvent("InAppPurhcase:" + StoreItem.AppleId + ":Gold:" + UserManager.GoldCount);
        GA.API.Design.NewEvent("InAppPurhcase:" + StoreItem.AppleId + ":Energy:" + UserManager.EnergyCount);
        GA.API.Design.NewEvent("InAppPurhcase:" + StoreItem.AppleId + ":Days:" + TotalDaysInGame);
        GA.API.Design.NewEvent("InAppPurhcase:" + StoreItem.AppleId + ":Session:" + CryptoPlayerPrefs.GetInt("NumberOfAppOpen", 0));
    }

    public void SendEggUnlock(EggGuyData egg)
    {
        // Egg names in these keys come from EggGuyData.ToString, the race type and index in race.
        GA.API.Design.NewEvent("EggUnlock:" + egg + ":Days:" + TotalDaysInGame);
        GA.API.Design.NewEvent("EggUnlock:" + egg + ":Gold:" + UserManager.GoldCount);
        GA.API.Design.NewEvent("EggUnlock:" + egg + ":Energy:" + UserManager.EnergyCount);
        GA.API.Design.NewEvent("EggUnlock:" + egg + ":Session:" + CryptoPlayerPrefs.GetInt("NumberOfAppOpen", 0));
    }   
    
    public void SendEggPurchase(EggGuyData egg)
    {
        GA.API.Design.NewEvent("EggBought:" + egg + ":Days:" + TotalDaysInGame);
        GA.API.Design.NewEvent("EggBought:" + egg + ":Level:" + ObjManager.CurrentLevel);
        GA.API.Design.NewEvent("EggBought:" + egg + ":Gold:" + UserManager.GoldCount);
        GA.API.Design.NewEvent("EggBought:" + egg + ":Session:" + CryptoPlayerPrefs.GetInt("NumberOfAppOpen", 0));
    }
    #endregion
}
