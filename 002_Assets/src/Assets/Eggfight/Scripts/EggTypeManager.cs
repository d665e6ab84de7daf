/*
 * Builds the egg catalog from the EggRace array and handles buying eggs and races with gold or
 * store packs. Start links each egg to its race, assigns its indices, scales prices and marks the
 * starting eggs bought, then sorts all eggs by required level and splits them by whether their
 * race is InAppOnly. The buy methods purchase at once or ask through YesNoHandle, deduct gold,
 * select the new egg in UserManager and raise the static EggUnlocked or RaceUnlocked events; too
 * little gold opens the gold store with the missing amount instead. Start must run before the
 * lists, GetHighestRaceForLevel or any egg's stats are used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;



public class EggTypeManager : Singleton<EggTypeManager>
{
    public static GameEventManager.GameEvent EggUnlocked;
    public static GameEventManager.GameEvent RaceUnlocked = null;



    public EggRaceData[] EggRace;
   
    private bool initDone = false;

    public List<EggGuyData> ListOfAllGameEggs  { get; set; }
    public List<EggGuyData> ListOfAllPurchaseEggs { get; set; }
    public List<EggGuyData> ListOfAllEggsTotal { get; set; }

    public int MaxEggCountPerRace = 100;
    public static bool DemoMode = false;
    void Start()
    {
        ListOfAllEggsTotal = new List<EggGuyData>(EggRace.Length);
      
        for (int i = 0; i < EggRace.Length; i++)
        {
            var race = EggRace[i];
            for (int j = 0; j < race.GuyList.Length; j++)
            {
                var guy = race.GuyList[j];
                guy.Race = race;
                guy.indexInRace = j;
                // Unique across races while no race has more than MaxEggCountPerRace eggs; race 2,
                // egg 3 with 100 gives 203.
                guy.indexAll = i * MaxEggCountPerRace + j;
                ListOfAllEggsTotal.Add(guy);
                // Egg and race prices are multiplied by ten here, so the assigned values are a
                // tenth of what the player pays.
                guy.Price *= 10;
            }
            race.Price *= 10;
        }

        // The first race and each race's first egg are marked bought on every Start; isBought
        // builds its storage key from Race and indexInRace, which is why this comes after the loop
        // that sets them.
        EggRace[0].isBought = true;
        for (int i = 0; i < EggRace.Length; i++)
        {
            var race = EggRace[i];

            race.GuyList[0].isBought = true;
            foreach (var guy in race.GuyList)
            {
                // Init derives stats and heat rates from the race, which also needs the race link
                // set above.
                guy.Init();
            }
        }


        // OrderBy is stable, so eggs with equal requirements keep race order;
        // GetHighestRaceForLevel relies on this ascending order.
        ListOfAllEggsTotal = ListOfAllEggsTotal.OrderBy(x => x.MinLvlRequared).ToList();


        ListOfAllGameEggs = ListOfAllEggsTotal.Where(x => !x.Race.InAppOnly).ToList();
        ListOfAllPurchaseEggs = ListOfAllEggsTotal.Where(x => x.Race.InAppOnly).ToList();
    }

    public void BuyEggCard(EggGuyData eggToBuy, bool ShowQuestion = true, Action <bool> callback = null)
    {
        // Gold is checked before any prompt; with price 500 and 320 gold the store opens asking
        // for 180 and the callback gets false.
        if (UserManager.GoldCount >= eggToBuy.Price)
        {

            if (!ShowQuestion)
            {
                HandleBuyNowEgg(eggToBuy);
                if (callback != null)
                {
                    callback(true);
                }
                return;
            }


            // The callback receives the player's answer; gold is taken only on yes.
            Singleton<YesNoHandle>.Instance.AskBuyCardQuestion(eggToBuy, (buyNow) =>
            {
                if (buyNow)
                {
                    HandleBuyNowEgg(eggToBuy);
                }
                if (callback != null)
                {
                    callback(buyNow);
                }
            });

            return;
        }

        // prompt for insufficent gold
        Singleton<StoreHandler>.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.GoldPack ,null , eggToBuy.Price - UserManager.GoldCount);
        if (callback != null)
        {
            callback(false);
        }
    }

    private void HandleBuyNowEgg(EggGuyData eggToBuy)
    {
        // Analytics is sent before gold is deducted, so the event records the balance before
        // purchase.
        Singleton<AnalyticsManager>.Instance.SendEggPurchase(eggToBuy);
        eggToBuy.isBought = true;
        Singleton<UserManager>.Instance.ChoosenEggGuy = eggToBuy;
        UserManager.GoldCount -= eggToBuy.Price;
        if (EggUnlocked != null)
        {
            EggUnlocked();
        }
    }

    public void BuyEggRace(EggRaceData Race, bool ShowQuestion = true, Action<bool> callback = null)
    {
        if (UserManager.GoldCount >= Race.Price)
        {
            if (!ShowQuestion)
            {
                
                HandleBuyNowRace(Race);
                if (callback != null)
                {
                    callback(true);
                }
                return;
            }
            Singleton<YesNoHandle>.Instance.AskBuyRaceQuestion(Race, (buyNow) =>
            {
                if (buyNow)
                {
                    HandleBuyNowRace(Race);
                }
                if (callback != null)
                {
                    callback(buyNow);
                }
            });
        }
        else
        {
            // prompt for insufficent gold
            Singleton<StoreHandler>.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.GoldPack, null, Race.Price - UserManager.GoldCount);
            if (callback != null)
            {
                callback(false);
            }
        }
    }

    /// <summary>
    /// Does no gold check itself; BuyEggRace calls it only after confirming the balance.
    /// </summary>
    public void HandleBuyNowRace(EggRaceData Race)
    {
        
            Race.isBought = true;

            UserManager.GoldCount -= Race.Price;
            // Resets the race's remembered egg to its first one, which Start marks bought.
            Race.LastChoosenGuyIndex = 0;
            Singleton<UserManager>.Instance.ChoosenEggGuy = Race.GuyList[0];
            if (RaceUnlocked != null)
            {
                RaceUnlocked();
            }
       
    }


    public void HandleRacePackBuy(string StoreID)
    {

        // Races are found by RacePackStoreID; an unknown ID is logged and ignored.
        EggRaceData race = EggRace.FirstOrDefault(x => x.RacePackStoreID == StoreID);
        if (race == null)
        {
            Debug.LogError("HandleRacePackBuy has wrong ID " + StoreID);
            return;
        }
        race.isBought = true;
        foreach (var eggGuyData in race.GuyList)
        {
            eggGuyData.isBought = true;
        }
        // Selects the race's last egg once the whole pack is unlocked.
        Singleton<UserManager>.Instance.ChoosenEggGuy = race.GuyList[race.GuyList.Length-1];
    }

    public void HandleRacePackRefund(string StoreID)
    {
        EggRaceData race = EggRace.FirstOrDefault(x => x.RacePackStoreID == StoreID);
        if (race == null)
        {
            Debug.LogError("HandleRacePackBuy has wrong ID " + StoreID);
            return;
        }
        // Clears every bought flag in the race, including the first egg's until the next Start
        // marks it again, and leaves the current selection unchanged.
        race.isBought = false;
        foreach (var eggGuyData in race.GuyList)
        {
            eggGuyData.isBought = false;
        }
    }

    public static GameObject CreateShowEggInstance(EggGuyData guyType)
    {
        GameObject showInstance = Instantiate(guyType.Race.ModelFull) as GameObject;
        // Reading .material gives each renderer its own material instance, so the texture change
        // does not reach other objects sharing the model.
        foreach (var meshRenderer in showInstance.GetComponentsInChildren<MeshRenderer>())
        {
            meshRenderer.material.mainTexture = guyType.EggTexture;
        }
        // Only colliders on the root object are removed; children keep theirs.
        foreach (var collider in showInstance.GetComponents<Collider>())
        {
            Destroy(collider);
        }

        return showInstance;
    }

   public static EggGuyData GetSelectedEggOfRace(EggRaceData race)
   {
       
           // A negative index falls back to the first egg.
           if (race.LastChoosenGuyIndex < 0)
           {
               return race.GuyList[0];
           }
           return race.GuyList[race.LastChoosenGuyIndex];
       
   }


   public static EggRaceData GetRaceFromType(RaceTypes type)
   {
       // Array.Find returns null when no race has that type.
       return Array.Find(Singleton<EggTypeManager>.Instance.EggRace, x => x.RaceType == type);
   }
    public static EggRaceData GetHighestRaceForLevel(int level)
   {
     // FindLast on the level-sorted list returns the egg with the highest requirement not above
     // level, and its race is returned.
     return Singleton<EggTypeManager>.Instance.ListOfAllGameEggs.FindLast(x => x.MinLvlRequared <= level).Race;
   }

    #region prefetchImages

   void OnLevelWasLoaded(int levelNo)
   {
       if (Application.loadedLevelName == "MainMenu01")
       {
           Invoke("PreLoadRaceImages", 0.7f);
       }
   }

   void PreLoadRaceImages()
   {
       foreach (var race in EggRace)
       {
           Resources.LoadAsync(race.RaceProfileImageName);
           // Profile images are requested for every race, egg textures only for races reporting
           // isUnlocked; the async loads are started and not awaited.
           if (race.isUnlocked)
           {
               foreach (var guy in race.GuyList)
               {
                   Resources.LoadAsync(guy.TextureResourceName);
               }
           }
       }
   }
    #endregion
}
