/*
 * Keeps three active objectives: slot 0 is drawn from the daily pool, slots 1 and 2 from the main
 * pool, and each slot is saved by index in CryptoPlayerPrefs. Game events (match and round ends,
 * shares, head blocks, kicks, supers) add to progress counters, most stored under the objective
 * type's name. CheckAndRewardObjectiveCompletion compares each slot's counter with its target,
 * pays out the first one met, raises CurrentLevel and replaces that slot. The daily slot is
 * renewed at 17:00 local time. GenericEqualityComparer lets SetNewObjective skip types already
 * active, and ObjectiveHolder carries each objective's settings, reward and localized text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class ObjManager : Singleton<ObjManager>
{

    /// <summary>
    /// Values are saved as ints under "objType"+index, and their names serve as prefs keys and
    /// localization keys, so renaming or reordering members changes what saved data means.
    /// </summary>
    public enum ObjTypes
    {
        WinFight,
        FightXTimesTotal,
        WinFightForDays,
        FightWithRace,
        UnlockRace,
        ShareOnEveryPlay,
        ShareOnFacebook,
        ShareOnTwitter,
        FightLocalFight,
        FightAgainstOtherPeople,
        WinXFightsInARow,
        WintWithSuperpower,
        WinPerfectMatch,
        CollectXCoins,
        MakeXHeadBlocksInTotal,
        MakeXAssKickInTotal,
        WinAFightWithChickenToX,
        UnlockAllEggsOfARace,
        UseSuperPower,
        WinWithLessHeathThanX,
        WinUnderXSeconds,
        WinWithoutGettingHitBySuper,
        FightAgainstStrongerRace,
        WinWithoutUsingSuper,
        WinWithoutHeadBlock,
        WinWithoutAssKick,
        LoseRoundToOpponentWithXHealth,
        DontDealDamageForXSeconds,
        AirTime,
        DailyComplete
    }

    /// <summary>
    /// Raised by the CurrentLevel setter on every assignment.
    /// </summary>
    public static event GameEventManager.GameEvent LevelChanged;
    /// <summary>
    /// Raised after every completion check and by UpdateMissionCards, so mission cards can redraw.
    /// </summary>
    public static event GameEventManager.GameEvent MissionDataChanged;

    public delegate void LevelCompleteEvent(ObjectiveHolder CompletedObj);
    /// <summary>
    /// Raised from CompleteObjective before the slot is replaced, so handlers still receive the
    /// finished objective.
    /// </summary>
    public static event LevelCompleteEvent LevelComplete;
    /// <summary>
    /// Raised before CompleteObjective runs, so a skipped objective also raises LevelComplete and
    /// pays its reward.
    /// </summary>
    public static event LevelCompleteEvent ObjSkipped;


    public ObjectiveHolder[] ObjectiveList;
    public ObjectiveHolder[] DailyObjectiveList;
    /// <summary>
    /// Three slots built by Init: index 0 holds a daily objective or DailyCompleteObj, and indexes
    /// 1 and 2 hold main objectives. Entries are references to pool objects, so writing value1 or
    /// LevelStarted on a slot also changes the pool entry.
    /// </summary>
    public ObjectiveHolder[] CurrentObjectiveList;
    public ObjectiveHolder DailyCompleteObj;
    /// <summary>
    /// Stored under "Level" with a default of 1. The setter raises LevelChanged before saving
    /// prefs.
    /// </summary>
    public static int CurrentLevel
    {
        get { return CryptoPlayerPrefs.GetInt("Level", 1); }
        set
        {
            CryptoPlayerPrefs.SetInt("Level", value);
            if (LevelChanged != null)
            {
                LevelChanged();
            }
            CryptoPlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Device IDs of distinct opponents, loaded in Init from "UniqueOpponents". They let
    /// FightAgainstOtherPeople count each opponent only once.
    /// </summary>
    private List<string> OpponentIDS;

#region Unity Overriden Methods



    void Start()
    {
        // Filtering runs before Init, so a saved network objective that is no longer in the pools
        // fails the lookup in LoadCurrentObjective and its slot is rerolled.
        RemoveImpossibleMissions();
        Init();
        // Runs one second later through Unity's name-based Invoke, so the string must match the
        // method name.
        Invoke("InitDaily", 1.0f);

        MatchManager.GameEnded += GameEndHandler;
        MatchManager.RoundEnded += HandleRoundEnded;
        EveryplayHelper.VideoUploadComplete += HandleVideoUploadComplete;
        FacebookManager.FacebookShared += HandleFacebookShared;
        FacebookManager.TwitterShared += HandleTwitterShared;
        InGameComboManager.HeadBlock += HandleHeadBlock;
        GameEventManager.AssKick    += HandleAssKick;
        GameEventManager.SuperBarFinishUser += HandleSuperBarFinishUser;
        // Unlocks are read from live race data rather than counters, so completion is checked at
        // once.
        EggTypeManager.RaceUnlocked += CheckAndRewardObjectiveCompletionHelper;
        EggTypeManager.EggUnlocked += CheckAndRewardObjectiveCompletionHelper;
        FacebookManager.LanguageChanged += UpdateMissionCards;
        MatchManager.PerfectWin += HandlePerfectWin;
        MatchManager.SuperWin += HandleSuperWin;
    }

    /// <summary>
    /// Counters raised during a match do not check completion themselves. Rewards are granted here,
    /// one second after the main menu loads, except on the first menu visit.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {

        if (Application.loadedLevelName == "MainMenu01" && !MainMenuHandler.FirstTimeMenu)
        {
            Invoke("CheckAndRewardObjectiveCompletion", 1.0f);
        }
    }

    /// <summary>
    /// On resume the 17:00 timer is rebuilt, and a new daily is given if a boundary passed while
    /// the app was paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {

        if (!pauseStatus)
        {
            InitDaily();
        }
    }
#endregion

    void RemoveImpossibleMissions()
    {
        if (!NetworkManager.NetworkPossible())
        {

            // Offline, both local-fight and other-people objectives are dropped from the main and
            // daily pools.
            ObjectiveList = Array.FindAll(ObjectiveList, x => x.Type != ObjTypes.FightLocalFight && x.Type != ObjTypes.FightAgainstOtherPeople);
            DailyObjectiveList = Array.FindAll(DailyObjectiveList, x => x.Type != ObjTypes.FightLocalFight && x.Type != ObjTypes.FightAgainstOtherPeople);
        }

    }

    /// <summary>
    /// Returns "(N left)" with N = target minus current, clamped to at least 1. For example, target
    /// 10 and current 7 gives 3, and current 12 gives 1. UnlockRace, and a null obj, give an empty
    /// string.
    /// </summary>
    public string GetObjectiveComplitionRateText(ObjectiveHolder obj)
    {
        if (obj == null)
        {
            GA.API.Error.NewEvent(GA_Error.SeverityType.critical , "GetObjectiveComplitionRateText obj is null");
            Debug.LogError("GetObjectiveComplitionRateText obj is null");
            return String.Empty;
        }
        int retValue = 1;
        switch (obj.Type)
        {
            case ObjTypes.UnlockRace:
                return String.Empty;
            default:
                retValue = Mathf.Max(1, (GetObjectiveFullValue(obj) - GetObjectiveCurrentValue(obj)));
                break;
        }

        return String.Format(Localization.Get("({0} left)"), retValue);
    }


    /// <summary>
    /// The objective is matched by reference. If it is not in a slot, nothing happens.
    /// </summary>
    public void SkipObjective(ObjectiveHolder obj)
    {
        for (int i = 0; i < CurrentObjectiveList.Length; i++)
        {
            if (CurrentObjectiveList[i] == obj)
            {
                if (ObjSkipped != null)
                {
                    ObjSkipped(CurrentObjectiveList[i]);
                }
                CompleteObjective(i);
                UpdateMissionCards();
                break;
            }
        }
    }


    /// <summary>
    /// Parameterless wrapper that matches the unlock events' signature and discards the bool
    /// result.
    /// </summary>
    private void CheckAndRewardObjectiveCompletionHelper()
    {
        CheckAndRewardObjectiveCompletion();
    }
    /// <summary>
    /// Walks the slots in order and completes at most one objective per call because of the break.
    /// Several finished objectives therefore need repeated calls. Returns true when one was
    /// completed.
    /// </summary>
    public bool CheckAndRewardObjectiveCompletion()
    {
        bool retVal = false;
        if (CurrentObjectiveList == null)
        {
            Debug.LogError("Objective list is null at CheckAndRewardObjectiveCompletion");
            return false;
        }
        for (int i = 0; i < CurrentObjectiveList.Length; i++)
        {

            if (CurrentObjectiveList[i] == null)
            {
                Debug.LogError("Objective list at " + i + " is null at CheckAndRewardObjectiveCompletion");
                // A null slot is reloaded from prefs, or rerolled, before it is read.
                LoadCurrentObjective(i);
            }

            // DailyCompleteObj is only a placeholder until the next daily and is never rewarded.
            if (CurrentObjectiveList[i].Type == ObjTypes.DailyComplete)
                continue;
            int currentValue = GetObjectiveCurrentValue(CurrentObjectiveList[i]);
            if (currentValue >= GetObjectiveFullValue(CurrentObjectiveList[i]))
            {
                CompleteObjective(i);
                retVal = true;
                break;

            }
        }
        // Raised whether or not anything completed.
        if (MissionDataChanged != null)
        {
            MissionDataChanged();
        }

        return retVal;


    }

    private void CompleteObjective(int index)
    {

        if (CurrentObjectiveList[index].RewardType == ObjectiveHolder.RewardTypes.Gold)
        {
            UserManager.GoldCount += CurrentObjectiveList[index].Reward;
            // Gold rewards also feed the CollectXCoins counter, so paid-out objectives count
            // toward a coin-collecting objective.
            CryptoPlayerPrefs.SetInt("CollectXCoins", CryptoPlayerPrefs.GetInt("CollectXCoins") + CurrentObjectiveList[index].Reward);
        }
        else
        {
            UserManager.EnergyCount += CurrentObjectiveList[index].Reward;
        }
        // Read before the slot is overwritten below: a daily completion adds 3 levels, any other
        // adds 1.
        int levelGain = CurrentObjectiveList[index].ObjectiveType == ObjectiveHolder.ObjectiveGroupType.Daily ? 3 : 1;
        if (LevelComplete != null)
        {
            LevelComplete(CurrentObjectiveList[index]);
        }
        // Slot 0 becomes the DailyCompleteObj placeholder until SetNewDaily. Other slots get a
        // fresh objective at once.
        if (index != 0)
            SetNewObjective(index);
        else
        {
            SetDailyComplete();
        }

        // The level rises after the replacement, so the new objective's LevelStarted uses the old
        // level. For example, completing a main objective at level 5 starts the next one at 5 and
        // then sets the level to 6.
        CurrentLevel += levelGain;
    }

    /// <summary>
    /// Threshold objectives count qualifying rounds, so their target is 1 and value1 acts as the
    /// threshold checked in HandleRoundEnded. UnlockAllEggsOfARace targets the race's guy count.
    /// Every other type targets value1.
    /// </summary>
    private int GetObjectiveFullValue(ObjectiveHolder Obj)
    {
        switch (Obj.Type)
        {
            case ObjTypes.WinWithLessHeathThanX:
            case ObjTypes.WinUnderXSeconds:
            case ObjTypes.LoseRoundToOpponentWithXHealth:
            case ObjTypes.DontDealDamageForXSeconds:
            case ObjTypes.AirTime:
            case ObjTypes.UnlockRace:
                return 1;
            case ObjTypes.UnlockAllEggsOfARace:
                return EggTypeManager.GetRaceFromType(Obj.eggRaceValue).GuyList.Length;
            default:
                return Obj.value1;
        }
    }
    /// <summary>
    /// Per-race types read "FigWR"/"WChic" keys, and the unlock types read live race data. All
    /// others read the key named after the type, defaulting to 0.
    /// </summary>
    private int GetObjectiveCurrentValue(ObjectiveHolder Obj)
    {
        switch (Obj.Type)
        {
            case ObjTypes.FightWithRace:
                return GetFightWithRace(Obj.eggRaceValue);
            case ObjTypes.UnlockRace:
                return EggTypeManager.GetRaceFromType(Obj.eggRaceValue).isUnlocked ? 1 : 0;
            case ObjTypes.WinAFightWithChickenToX:
                return GetFightWithChickenToRace(Obj.eggRaceValue);
            case ObjTypes.UnlockAllEggsOfARace:
                return Array.FindAll(EggTypeManager.GetRaceFromType(Obj.eggRaceValue).GuyList, x => x.isBought).Length;
            default:
                return CryptoPlayerPrefs.GetInt(Obj.Type.ToString(), 0);
        }
    }
    /// <summary>
    /// Zeroes the counter that the new objective reads, so progress starts from nothing. Per-race
    /// types clear only their own race's key.
    /// </summary>
    private void ResetObjectiveValue(ObjectiveHolder Obj)
    {
        switch (Obj.Type)
        {
            case ObjTypes.FightWithRace:
                CryptoPlayerPrefs.SetInt("FigWR" + Obj.eggRaceValue, 0);
                break;
            case ObjTypes.WinAFightWithChickenToX:
                CryptoPlayerPrefs.SetInt("WChic" + Obj.eggRaceValue, 0);
                break;
            default:
                CryptoPlayerPrefs.SetInt(Obj.Type.ToString(), 0);
                break;
        }

    }

    public void UpdateMissionCards()
    {
        if (MissionDataChanged != null)
        {
            MissionDataChanged();
        }
    }

    /// <summary>
    /// Key is "FigWR" plus the race enum name, incremented after every non-tutorial, non-endless
    /// match, won or lost.
    /// </summary>
    public int GetFightWithRace(RaceTypes race)
    {
        return CryptoPlayerPrefs.GetInt("FigWR" + race, 0);
    }
    /// <summary>
    /// Key is "WChic" plus the opponent's race name, incremented when the user wins with a Chicken
    /// egg.
    /// </summary>
    public int GetFightWithChickenToRace(RaceTypes race)
    {
        return CryptoPlayerPrefs.GetInt("WChic" + race, 0);
    }

    /// <summary>
    /// Adds 1 to the stored int. Persisting is left to the next CryptoPlayerPrefs.Save.
    /// </summary>
    void IncreaseIntInPrefs(string key)
    {
        CryptoPlayerPrefs.SetInt(key, CryptoPlayerPrefs.GetInt(key) + 1);
    }

    /// <summary>
    /// Counts the event unless the daily slot has this same type and the chosen egg's race differs
    /// from the daily's race. For example, a daily WinFight for race A ignores wins with race B,
    /// while a WinFight in a main slot, with any other daily, counts every win.
    /// </summary>
    void CheckRaceAndIncrease(ObjTypes Type)
    {
        if (CurrentObjectiveList[0].Type != Type || CurrentObjectiveList[0].eggRaceValue == UserManager.Instance.ChoosenEggGuy.Race.RaceType)
        {
            IncreaseIntInPrefs(Type.ToString());
        }
    }

    /// <summary>
    /// Same check as CheckRaceAndIncrease. StartCoroutine runs the body up to yield break
    /// immediately, so the increment happens in the calling frame.
    /// </summary>
    IEnumerator CheckRaceAndIncreaseAsync(ObjTypes Type)
    {
        if (CurrentObjectiveList[0].Type != Type || CurrentObjectiveList[0].eggRaceValue == UserManager.Instance.ChoosenEggGuy.Race.RaceType)
        {
            IncreaseIntInPrefs(Type.ToString());
        }
        yield break;
    }

    /// <summary>
    /// Tutorial and endless matches are ignored.
    /// </summary>
    void GameEndHandler()
    {
        if (TutorialManager.TutorialInAction || MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
            return;
        if (MatchManager.Instance.DidUserWin())
        {

            CheckRaceAndIncrease(ObjTypes.WinFight);
            DateTime date = StoreManager.GetDateFromEpoch(CryptoPlayerPrefs.GetLong("LastWinTime", 0));
            // Whole days since the last counted win. More than one day restarts the streak at 1,
            // and exactly one day extends it. The same day changes neither the counter nor the
            // timestamp, so several wins in one day count once. For example, 30 hours gives
            // TotalDays 1.25, which truncates to 1 and extends the streak, while 50 hours gives 2
            // and restarts it.
            int days = (int)(StoreManager.GetNow() - date).TotalDays;
            print("Win for days " + days);
            if (days > 1)
            {

                CryptoPlayerPrefs.SetInt("WinFightForDays", 1);
                CryptoPlayerPrefs.SetLong("LastWinTime", StoreManager.Instance.GetEpochTime());

            }
            else if (days == 1)
            {
                IncreaseIntInPrefs("WinFightForDays");
                CryptoPlayerPrefs.SetLong("LastWinTime", StoreManager.Instance.GetEpochTime());
            }
            CheckRaceAndIncrease(ObjTypes.WinXFightsInARow);
            if (UserManager.Instance.ChoosenEggGuy.Race.RaceType == RaceTypes.Chicken)
            {
                IncreaseIntInPrefs("WChic" + OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.Race.RaceType);
            }
            // A lower race Index for the user's egg than for the opponent's counts as a fight
            // against a stronger race.
            if (UserManager.Instance.ChoosenEggGuy.Race.Index < OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.Race.Index)
            {
                IncreaseIntInPrefs("FightAgainstStrongerRace");
            }
        }
        else
        {
            // Any loss resets the win streak counter.
            CryptoPlayerPrefs.SetInt("WinXFightsInARow", 0);
        }
        if (NetworkManager.IsConnectedToPeer)
        {
            IncreaseIntInPrefs("FightLocalFight");
        }
        IncreaseIntInPrefs("FigWR" + UserManager.Instance.ChoosenEggGuy.Race.RaceType);

        // Each opponent device ID is counted once, and the updated list is persisted immediately.
        if (NetworkManager.Instance.OpponentDeviceId != null)
        {
            if (!OpponentIDS.Exists(x => x == NetworkManager.Instance.OpponentDeviceId))
            {
                OpponentIDS.Add(NetworkManager.Instance.OpponentDeviceId);
                IncreaseIntInPrefs("FightAgainstOtherPeople");
                CryptoPlayerPrefsX.SetStringArray("UniqueOpponents", OpponentIDS.ToArray());
            }
        }
        // Counted for wins and losses alike.
        IncreaseIntInPrefs("FightXTimesTotal");

    }

    /// <summary>
    /// Checks every active slot each round. A threshold counter advances only when a slot of that
    /// type exists, and it is compared with that slot's value1.
    /// </summary>
    void HandleRoundEnded()
    {
        if (TutorialManager.TutorialInAction || MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
            return;
        EggController userController = GameManager.Instance.EggControllerUser;

        foreach (ObjectiveHolder obj in CurrentObjectiveList)
        {
            if (MatchManager.LastWinnerWasUser)
            {
                if (obj.Type == ObjTypes.WinWithLessHeathThanX)
                {
                    // Health is compared with a percentage of MaxHealth. For example, value1 25
                    // with MaxHealth 200 needs Health below 50.
                    if (userController.Health < userController.MaxHealth * obj.value1 / 100f)
                        CheckRaceAndIncrease(ObjTypes.WinWithLessHeathThanX);
                }
                else if (obj.Type == ObjTypes.WinUnderXSeconds)
                {
                    // Elapsed round time is TIME_ROUND minus the remaining time. For example, 99
                    // minus 80 gives 19 seconds, which qualifies when value1 is 20.
                    if (GameManager.TIME_ROUND - GameManager.TimeReaminingForEndOfRound < obj.value1)
                        CheckRaceAndIncrease(ObjTypes.WinUnderXSeconds);
                }
                else if (obj.Type == ObjTypes.WinWithoutGettingHitBySuper)
                {
                    if (!userController.GotHitBySuper)
                        CheckRaceAndIncrease(ObjTypes.WinWithoutGettingHitBySuper);
                }
                else if (obj.Type == ObjTypes.WinWithoutUsingSuper)
                {
                    // Increments directly, without the race check used by the neighbouring
                    // branches.
                    if (!userController.UsedSuperPower)
                        IncreaseIntInPrefs("WinWithoutUsingSuper");
                }
                else if (obj.Type == ObjTypes.WinWithoutHeadBlock)
                {
                    if (!userController.HeadBlockUsed)
                        CheckRaceAndIncrease(ObjTypes.WinWithoutHeadBlock);
                }
                else if (obj.Type == ObjTypes.WinWithoutAssKick)
                {
                    if (!userController.AssKickUsed)
                        CheckRaceAndIncrease(ObjTypes.WinWithoutAssKick);
                }
            }
            else
            {
                if (obj.Type == ObjTypes.LoseRoundToOpponentWithXHealth && !MatchManager.LastWinnerWasUser)
                {
                    if (GameManager.Instance.EggControllerOpponent.Health < GameManager.Instance.EggControllerOpponent.MaxHealth * obj.value1 / 100f)
                        CheckRaceAndIncrease(ObjTypes.LoseRoundToOpponentWithXHealth);
                }
            }
            // These two types are checked after every round, whether it was won or lost.
            if (obj.Type == ObjTypes.DontDealDamageForXSeconds)
            {
                // Qualifies when the user's first hit came later than value1.
                if (userController.FirstHitGameTime > obj.value1)
                {
                    IncreaseIntInPrefs("DontDealDamageForXSeconds");
                }
            }
            else if (obj.Type == ObjTypes.AirTime)
            {
                if (userController.MaxAirTime >= obj.value1)
                {
                    IncreaseIntInPrefs("AirTime");
                }
            }
        }

    }

    /// <summary>
    /// Sharing happens outside matches, so the completion check runs right away.
    /// </summary>
    void HandleVideoUploadComplete()
    {
        IncreaseIntInPrefs("ShareOnEveryPlay");
        CheckAndRewardObjectiveCompletion();
    }

    void HandleTwitterShared()
    {
        IncreaseIntInPrefs("ShareOnTwitter");
        CheckAndRewardObjectiveCompletion();
    }
    void HandleFacebookShared()
    {
        IncreaseIntInPrefs("ShareOnFacebook");
        CheckAndRewardObjectiveCompletion();
    }

    /// <summary>
    /// Head blocks are counted only in normal matches. Completion is checked later, in the main
    /// menu.
    /// </summary>
    void HandleHeadBlock()
    {
        if (TutorialManager.TutorialInAction || MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
            return;
        StartCoroutine(CheckRaceAndIncreaseAsync(ObjTypes.MakeXHeadBlocksInTotal));
    }

    void HandleAssKick()
    {
        if (TutorialManager.TutorialInAction || MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
            return;
        StartCoroutine(CheckRaceAndIncreaseAsync(ObjTypes.MakeXAssKickInTotal));
    }
    void HandlePerfectWin()
    {
        // Counted without the daily race check.
        IncreaseIntInPrefs("WinPerfectMatch");
    }
    void HandleSuperWin()
    {
        CheckRaceAndIncrease(ObjTypes.WintWithSuperpower);
    }

    void HandleSuperBarFinishUser()
    {
        IncreaseIntInPrefs("UseSuperPower");

    }

    /// <summary>
    /// Loads slots 0, 1 and 2 in order. Any reroll excludes types already in the earlier slots.
    /// </summary>
    void Init()
    {
        CurrentObjectiveList = new ObjectiveHolder[3];
        LoadCurrentObjective(0);
        LoadCurrentObjective(1);
        LoadCurrentObjective(2);
        OpponentIDS = new List<string>(CryptoPlayerPrefsX.GetStringArray("UniqueOpponents"));

    }

    /// <summary>
    /// Only type, LevelStarted and start time are saved. value1 is rebuilt from LevelStarted on
    /// load.
    /// </summary>
    void SaveCurrentObjective(int index)
    {
        if (CurrentObjectiveList[index] == null)
            return;
        CryptoPlayerPrefs.SetInt("objType" + index, (int)CurrentObjectiveList[index].Type);
        CryptoPlayerPrefs.SetInt("objLevel" + index, CurrentObjectiveList[index].LevelStarted);
        CryptoPlayerPrefs.SetLong("objTime" + index, CurrentObjectiveList[index].ObjectiveStartTime);
    }

    /// <summary>
    /// Restores a slot from prefs. A saved DailyComplete is restored as the placeholder in slot 0
    /// and rerolled elsewhere. A type missing from the current pool, such as a network type removed
    /// offline, is also rerolled.
    /// </summary>
    void LoadCurrentObjective(int index)
    {
        if (CryptoPlayerPrefs.HasKey("objType" + index))
        {
            ObjTypes objectiveType = (ObjTypes)CryptoPlayerPrefs.GetInt("objType" + index);
            if (objectiveType == ObjTypes.DailyComplete)
            {
                if (index == 0)
                    CurrentObjectiveList[0] = DailyCompleteObj;
                else
                {
                    SetNewObjective(index);
                }
                return;
            }
            // The first pool entry of the saved type is reused, and its level and start time are
            // overwritten below.
            CurrentObjectiveList[index] = (index == 0 ? DailyObjectiveList : ObjectiveList).FirstOrDefault(x => x.Type == objectiveType);
            if (CurrentObjectiveList[index] == null)
            {
                SetNewObjective(index);
            }
            else
            {
                CurrentObjectiveList[index].LevelStarted = CryptoPlayerPrefs.GetInt("objLevel" + index);
                CurrentObjectiveList[index].ObjectiveStartTime = CryptoPlayerPrefs.GetLong("objTime" + index);
                SetObjectiveValues(index);
            }
        }
        else
        {
            SetNewObjective(index);
        }


    }

    ObjectiveHolder GetObjectiveByType(ObjTypes type)
    {

        return Array.Find(ObjectiveList, x => x.Type == type);
    }
    /// <summary>
    /// Picks a random objective whose MinLevel is at or below CurrentLevel and whose type is not in
    /// any slot, including the slot being replaced, so the new type differs from the old one. With
    /// no candidates it logs and leaves the slot unchanged.
    /// </summary>
    void SetNewObjective(int index)
    {
        if (index == 0)
            CryptoPlayerPrefs.SetLong("DailyGivenTime", DateTime.Now.Ticks);
        var filteredObj = (index == 0 ? DailyObjectiveList : ObjectiveList).Where(x => x.MinLevel <= CurrentLevel);
        ObjectiveHolder[] possible = null;
        if (CurrentObjectiveList == null || CurrentObjectiveList.Length == 0)
        {
            possible = filteredObj.ToArray();
        }
        else
        {
            // Objectives are compared by Type only. With no hash function every hash is 0, so
            // Except relies entirely on this delegate.
            GenericEqualityComparer<ObjectiveHolder> typeComparer = new GenericEqualityComparer<ObjectiveHolder>(
                    (a, b) =>
                    {
                        return (a != null && b != null && a.Type == b.Type);
                    }
                );
            possible = filteredObj.Except(CurrentObjectiveList, typeComparer).ToArray();

        }

        if (possible.Length == 0)
        {
            Debug.LogError("GetNewObjective is left with zero objectives for " + index + " posible was " + filteredObj.Count() + " currenlvl: " + CurrentLevel + " currenobjective was " + CurrentObjectiveList);
            return;
        }
        ObjectiveHolder newObj = possible[UnityEngine.Random.Range(0, possible.Length)];
        // While a network objective is active, a second network pick is redrawn recursively as
        // long as a non-network candidate exists.
        if (CurrentObjectiveList.Any(x => x != null && (x.Type == ObjTypes.FightLocalFight || x.Type == ObjTypes.FightAgainstOtherPeople)))
        {
            if ((newObj.Type == ObjTypes.FightLocalFight || newObj.Type == ObjTypes.FightAgainstOtherPeople) && possible.Any(x => x.Type != ObjTypes.FightLocalFight && x.Type != ObjTypes.FightAgainstOtherPeople))
            {
                SetNewObjective(index);
                return;
            }
        }
        newObj.LevelStarted = CurrentLevel;
        newObj.ObjectiveStartTime = AnalyticsManager.Instance.TotalGamePlay;
        CurrentObjectiveList[index] = newObj;

        // Saved before value1 is set, since value1 is not persisted.
        SaveCurrentObjective(index);

        // At level 1 a FightXTimesTotal objective needs just one fight.
        if (CurrentLevel < 2 && newObj.Type == ObjTypes.FightXTimesTotal)
        {
            newObj.value1 = 1;
        }
        else
            SetObjectiveValues(index);
        ResetObjectiveValue(newObj);
    }

    /// <summary>
    /// Marks today's daily as done until SetNewDaily runs.
    /// </summary>
    void SetDailyComplete()
    {
        CurrentObjectiveList[0] = DailyCompleteObj;
        SaveCurrentObjective(0);
    }
    /// <summary>
    /// Schedules SetNewDaily at the next 17:00 and then every 86400 seconds. CancelInvoke keeps
    /// resume calls from stacking schedules. A daily given before the previous boundary is replaced
    /// at once. For example, at 10:00 Tuesday the boundary is Monday 17:00: a daily from Monday
    /// 12:00 is replaced, and one from Monday 18:00 is kept.
    /// </summary>
    void InitDaily()
    {
        SetToTime();
        TimeSpan difference = DailyToTime - DateTime.Now;
        CancelInvoke("SetNewDaily");
        InvokeRepeating("SetNewDaily", (float)difference.TotalSeconds, 24 * 60 * 60);
        // A missing key yields DateTime.MinValue, which is older than any boundary, so a first run
        // gets a new daily.
        DateTime savedDailyStart = new DateTime(CryptoPlayerPrefs.GetLong("DailyGivenTime", 0));
        if (DailyToTime.AddDays(-1) > savedDailyStart)
        {
            SetNewDaily();
        }
    }
    void SetNewDaily()
    {
        SetToTime();
        SetNewObjective(0);
        UpdateMissionCards();
    }

    public DateTime DailyToTime { get; private set; }
    void SetToTime()
    {
        DateTime now = DateTime.Now;
        // Example: at 16:59 the target is today at 17:00, and at 18:30 it is tomorrow at 17:00.
        DailyToTime = new DateTime(now.Year, now.Month, now.Day, 17, 0, 0);
        if (now.Hour >= 17)
        {
            DailyToTime = DailyToTime.AddDays(1);
        }
    }
    /// <summary>
    /// Derives value1 from LevelStarted, ValueConst and ValueDivider using float division truncated
    /// to int. For example, WinWithLessHeathThanX with ValueConst 50, divider 4 and level 30 gives
    /// 50 minus 7 = 43, which rounds up to 45. Health and time thresholds have floors of 5 and 20,
    /// and AirTime and DontDealDamage are capped at 60.
    /// </summary>
    void SetObjectiveValues(int index)
    {
        switch (CurrentObjectiveList[index].Type)
        {
            case ObjTypes.WinWithLessHeathThanX:
                CurrentObjectiveList[index].value1 = RoundToFive(Mathf.Max(5, (int)CurrentObjectiveList[index].ValueConst - (int)(CurrentObjectiveList[index].LevelStarted / CurrentObjectiveList[index].ValueDivider)));
                break;
            case ObjTypes.WinUnderXSeconds:
                CurrentObjectiveList[index].value1 = Mathf.Max(20, (int)CurrentObjectiveList[index].ValueConst - (int)(CurrentObjectiveList[index].LevelStarted / CurrentObjectiveList[index].ValueDivider));
                break;
            case ObjTypes.LoseRoundToOpponentWithXHealth:
                CurrentObjectiveList[index].value1 = RoundToFive(Mathf.Max(5, (int)CurrentObjectiveList[index].ValueConst - (int)(CurrentObjectiveList[index].LevelStarted / CurrentObjectiveList[index].ValueDivider)));
                break;

            case ObjTypes.DontDealDamageForXSeconds:
            case ObjTypes.AirTime:
                CurrentObjectiveList[index].value1 = Mathf.Min(60, (int)CurrentObjectiveList[index].ValueConst + (int)(CurrentObjectiveList[index].LevelStarted / CurrentObjectiveList[index].ValueDivider));
                break;
            case ObjTypes.CollectXCoins:
                // Example: ValueConst 500, divider 20 and level 37 give 500 + 30*20 = 1100.
                CurrentObjectiveList[index].value1 = (int)CurrentObjectiveList[index].ValueConst + (int)(RoundDownToTen(CurrentObjectiveList[index].LevelStarted) * CurrentObjectiveList[index].ValueDivider);
                break;
            default:
                CurrentObjectiveList[index].value1 = (int)CurrentObjectiveList[index].ValueConst + (int)(CurrentObjectiveList[index].LevelStarted / CurrentObjectiveList[index].ValueDivider);
                break;
        }
        if (index == 0)
        {
            // Only the daily slot takes its race from the start level. Main slots keep their own
            // eggRaceValue.
            CurrentObjectiveList[index].eggRaceValue = EggTypeManager.GetHighestRaceForLevel(CurrentObjectiveList[index].LevelStarted).RaceType;
        }
    }
    /// <summary>
    /// Rounds up to a multiple of 5: 43 becomes 45, and 45 stays 45.
    /// </summary>
    int RoundToFive(int input)
    {
        return Mathf.CeilToInt(input / 5f) * 5;
    }
    /// <summary>
    /// Rounds down to a multiple of 10: 37 becomes 30.
    /// </summary>
    int RoundDownToTen(int input)
    {
        return Mathf.FloorToInt(input / 10f) * 10;
    }
    public string TimeRemainingForNextDaily()
    {
        TimeSpan difference = DailyToTime - DateTime.Now;
        // Uses the Hours component, so whole days in the span are not shown.
        return String.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);
    }

}
/// <summary>
/// Wraps equality, and optionally hashing, in delegates. Without a hash function every non-null
/// value hashes to 0, so sets and Except fall back to the equality delegate. A null argument to
/// GetHashCode throws ArgumentNullException.
/// </summary>
public class GenericEqualityComparer<T> : IEqualityComparer<T>
{
    private readonly Func<T, T, bool> _comparer;
    private readonly Func<T, int> _hashCodeEvaluator;

    public GenericEqualityComparer(Func<T, T, bool> comparer)
    {
        _comparer = comparer;
    }

    public GenericEqualityComparer(Func<T, T, bool> comparer, Func<T, int> hashCodeEvaluator)
    {
        _comparer = comparer;
        _hashCodeEvaluator = hashCodeEvaluator;
    }

    public bool Equals(T x, T y)
    {
        return _comparer(x, y);
    }

    public int GetHashCode(T obj)
    {
        if (obj == null)
            throw new ArgumentNullException("obj");

        if (_hashCodeEvaluator == null)
            return 0;

        return _hashCodeEvaluator(obj);
    }
}
/// <summary>
/// Pool entries are configured through Unity serialization, which stores public fields but not
/// auto-properties. value1, value2, eggRaceValue, LevelStarted and ObjectiveStartTime are therefore
/// set only at runtime.
/// </summary>
[Serializable]
public class ObjectiveHolder
{
    public enum ObjectiveGroupType
    {
        Daily,
        Social,
        Main
    }
    public enum RewardTypes
    {
        Gold,
        Energy
    }
    public int value1 { get; set; }
    public int value2 { get; set; }
    public RaceTypes eggRaceValue { get; set; }
    public ObjectiveGroupType ObjectiveType = ObjectiveGroupType.Main;
    /// <summary>
    /// Daily objectives pay energy, and all others pay gold.
    /// </summary>
    public RewardTypes RewardType { get { return ObjectiveType == ObjectiveGroupType.Daily ? RewardTypes.Energy : RewardTypes.Gold; } }
    public int MinLevel;
    public int LevelStarted { get; set; }
    public long ObjectiveStartTime { get; set; }
    public ObjManager.ObjTypes Type;
    public float ValueConst;
    public float ValueDivider;
    /// <summary>
    /// Daily reward is 5 + ceil(level/10): level 23 gives 8. The main reward uses integer division:
    /// level 23 gives (100 + 2*10)*20 = 2400, and level 9 gives (100 + 10)*20 = 2200.
    /// </summary>
    public int Reward { get { return ((ObjectiveType == ObjectiveGroupType.Daily) ? (5 + Mathf.CeilToInt(LevelStarted / 10f)) : ((100 + (((LevelStarted + 1) / 10) * 10)) * 20)); } }
    /// <summary>
    /// Fills the localized template's placeholders. Daily objectives also get the egg race appended
    /// through a second localized format.
    /// </summary>
    public string GetFormatedDescription()
    {
        string value = Localization.Get(Type.ToString());
        value = value.Replace("{value1}", value1.ToString());
        value = value.Replace("{value2}", value2.ToString());
        value = value.Replace("{eggRaceValue}", Localization.Get(eggRaceValue.ToString()));
        if (ObjectiveType == ObjectiveGroupType.Daily)
        {
            value = String.Format(Localization.Get("{0} with a {1} egg!"), value, Localization.Get(eggRaceValue.ToString()));
        }
        return value;
    }
}
