/*
 * Runs in-app purchasing through Unibiller and the daily login bonus, and keeps their state in
 * encrypted player prefs. Start records the build, starts a delayed server time sync and
 * initialises the billing service. Once billing reports ready, the local StoreItemObject lists are
 * linked to store products by AppleId and the purchase result handlers are attached. BuyItem
 * either starts a paid purchase or hands a sponsored item to the ad or social managers; for a paid
 * purchase, the caller's callback and promotion flag wait in fields until the success, failure or
 * cancel handler reports back. Granting and refunds switch on item type, and all time checks go
 * through GetEpochTime, which uses server time once it has synced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Parse;

public class StoreManager : Singleton<StoreManager>
{
    /// <summary>
    /// Scales the Amonth of gold and energy packs bought with promotionActive; with 0.5, a 1000
    /// gold pack grants 500.
    /// </summary>
    public const float PromotionMultiplier = 0.5f;
    /// <summary>
    /// Set in Start from the native plugin; when true, HasBoughtSomething reads false, purchase
    /// analytics are skipped and a video ad is shown after each purchase.
    /// </summary>
    public static bool IsJailBroken = false;

    /// <summary>
    /// Guards OnLevelWasLoaded so the daily bonus check starts only once per session, on the first
    /// main menu load.
    /// </summary>
    private bool GoldChecked = false;
    private StoreManager.StoreItemObject StoreItemInProgress;
    /// <summary>
    /// FindObjectFromAppleId searches these lists in gold, energy, products order, so the first
    /// list that holds an AppleId wins.
    /// </summary>
    public List<StoreManager.StoreItemObject> StoreGoldItems;
    public List<StoreManager.StoreItemObject> StoreEnergyItems;
    public List<StoreManager.StoreItemObject> Products;
    /// <summary>
    /// Promotion flag of the purchase in progress; BuyItem sets it, granting reads it, and it is
    /// reset after each completed grant.
    /// </summary>
    private bool Promotion = false;
    private static string BUILD_NO
    {
        get
        {
            return "1.1.0";
        }
    }
    /// <summary>
    /// True only in the session where FirstBuild was first written; it makes CheckDailyGold skip
    /// the bonus.
    /// </summary>
    public static bool FirstLunch = false;
    /// <summary>
    /// Set once billing initialisation succeeds; stays false after a critical error.
    /// </summary>
    public static bool StoreInitComplate;

    /// <summary>
    /// Callback of the pending paid purchase; each result handler invokes it once and clears it, so
    /// a later event cannot fire it again.
    /// </summary>
    System.Action<bool> Callback;

    public event StoreManager.EventHandler StoreReady;
    public event StoreManager.EventHandler DailyBonusCheckComplete;

    public event StoreManager.PurchaseCompleteHandler PurchaseComplete;

    /// <summary>
    /// Raised with the streak day (1 to 5) before the matching reward is added.
    /// </summary>
    public static event GameEventManager.GameEventWithIntParameter DailyGoldAvailable;

    public static bool HasBoughtSomething
    {
        get
        {
            // Jailbroken devices always read false here, whatever value is stored.
            return StoreManager.IsJailBroken ? false : CryptoPlayerPrefsX.GetBool("HasBoughtSomething", false);
        }
        private set
        {
            CryptoPlayerPrefsX.SetBool("HasBoughtSomething", value);
        }
    }

    public static bool HasCoinDubler
    {
        get
        {
            return CryptoPlayerPrefsX.GetBool("HasCoinDubler", false);
        }
        private set
        {
            CryptoPlayerPrefsX.SetBool("HasCoinDubler", value);
        }
    }

    public StoreItemObject ObjectiveSkipItem
    {
        get
        {
            // First ObjectiveSkip entry in Products, or null if there is none.
            return Products.Find(x=>x.Type == StoreItemObject.StoreItemType.ObjectiveSkip);
        }
    }

    void Start()
    {

        print("Build No " + BUILD_NO);
        // Build is overwritten on every launch, while FirstBuild is written only when absent, so
        // it keeps the first build installed.
        CryptoPlayerPrefs.SetString("Build", BUILD_NO);

        if (!CryptoPlayerPrefs.HasKey("FirstBuild"))
        {
            FirstLunch = true;
            CryptoPlayerPrefs.SetString("FirstBuild", BUILD_NO);
        }

        GA.SettingsGA.Build = BUILD_NO;

        // Invoke by name delays the server time request by half a second; until the server
        // answers, GetEpochTime uses the device clock.
        Invoke("GetTimeStampFromServer", 0.5f);

        // The handler is subscribed before Initialise so the ready notification has a listener.
        Unibiller.onBillerReady += onInitialised;
        Unibiller.Initialise();

        IsJailBroken = OBJCPlugin.IsJailbroken();

        if (IsJailBroken) { print("Device is JAILBROKEN"); return; }
    }

    void OnLevelWasLoaded(int level)
    {
        if (!GoldChecked && level == (int)Scenes.MainMenu)
        {
            GoldChecked = true;
            StartCoroutine(CheckDailyGold());
        }
    }

    void onInitialised(UnibillState result)
    {
        // Product matching, handler wiring and StoreReady happen only when initialisation is not a
        // critical error; otherwise items keep a null UnibillItem and BuyItem rejects paid items.
        if (result != UnibillState.CRITICAL_ERROR)
        {
            MatchReceivedProductsWithLocal(StoreGoldItems);
            MatchReceivedProductsWithLocal(StoreEnergyItems);
            MatchReceivedProductsWithLocal(Products);
            Unibiller.onPurchaseComplete += purchaseSuccessfulEvent;
            Unibiller.onPurchaseFailed += purchaseFailedEvent;
            Unibiller.onPurchaseCancelled += purchaseCancelledEvent;
            Unibiller.onPurchaseRefunded += HandleonPurchaseRefunded;
            StoreInitComplate = true;
            if (StoreReady != null)
            {
                StoreReady();
            }
        }
    }

    /// <summary>
    /// Links each local item to the store product with the same AppleId and stops at the first
    /// match; an item with no match keeps a null UnibillItem, so GetFormatedPrice falls back to
    /// PriceUnity.
    /// </summary>
    void MatchReceivedProductsWithLocal(List<StoreItemObject> ItemList)
    {
        foreach (StoreItemObject item in ItemList)
        {
            foreach (PurchasableItem pItem in Unibiller.AllPurchasableItems)
            {
                if (item.AppleId == pItem.Id)
                {
                    item.UnibillItem = pItem;
                    break;
                }
            }
        }
    }

    public void RestorePurchases()
    {
        Unibiller.restoreTransactions();
    }

    public void BuyItem(StoreItemObject storeItem, System.Action<bool> callback = null, bool promotionActive = false)
    {
        // Promotion and the in-progress item are recorded before any check, so they are set even
        // when the purchase is rejected.
        Promotion = promotionActive;
        StoreItemInProgress = storeItem;

        if (storeItem.Sponsor == StoreItemObject.SponsorType.None)
        {
            // Without internet or a matched store product the call returns silently: no wait
            // screen, no callback and no analytics event.
            if (!AdManager.internetAvailable) { return; }
            if (storeItem.UnibillItem == null) { return;	}

            StoreHandler.OpenPleaseWait(true);
            Callback = callback;
            print("Item Buy is called for " + storeItem.AppleId);
            // The result arrives later through the handlers attached in onInitialised, which close
            // the wait screen and call the stored callback.
            Unibiller.initiatePurchase(storeItem.UnibillItem);

            Singleton<StoreHandler>.Instance.CloseTheShop();
        }
        else if (storeItem.Sponsor == StoreItemObject.SponsorType.Everyplay)
        {
            Singleton<AdManager>.Instance.ShowAddForItem(storeItem);
        }
        else if (storeItem.Sponsor == StoreItemObject.SponsorType.Facebook)
        {
            // When the user is not logged in, only the login starts; the caller still gets
            // callback(true) below.
            if (!FB.IsLoggedIn) { Singleton<FacebookManager>.Instance.LoginWithFacebook(); }
            else { Singleton<FacebookManager>.Instance.MakeASocialBuy(storeItem); }
        }
        else if (storeItem.Sponsor == StoreItemObject.SponsorType.FacebookFriend)
        {
            if (!FB.IsLoggedIn) { Singleton<FacebookManager>.Instance.LoginWithFacebook(); }
            else { Singleton<FacebookManager>.Instance.MakeASocialBuy(storeItem); }
        }
        else if (storeItem.Sponsor == StoreItemObject.SponsorType.Twitter)
        {
            //Login part is moved to inner method since we have to handle new Twitter connection also.
            Singleton<FacebookManager>.Instance.MakeASocialBuy(storeItem);
        }

        if (storeItem.Sponsor == StoreItemObject.SponsorType.None)
        {
            string Name = "BuyItem:Clicked:" + storeItem.AppleId; ;
            var Paramters = new Dictionary<string, string>();
            Paramters.Add("Scene", Application.loadedLevelName);
            AnalyticsManager.AddCreditsWithDefaultParameters(Name,
                Paramters, false);
        }
        else
        {
            // Sponsored items report success to the caller as soon as the ad or social flow is
            // dispatched, not when it finishes.
            if (callback != null)
            {
                callback(true);
            }

            string Name = "BuyFreeItem:" + storeItem.Sponsor;
            var Paramters = new Dictionary<string, string>();
            Paramters.Add("Scene", Application.loadedLevelName);
            AnalyticsManager.AddCreditsWithDefaultParameters(Name,
                Paramters, false);
        }

    }

    void purchaseSuccessfulEvent(PurchasableItem purchasedItem)
    {
        // The wait screen closes first, so it also closes when the product id is unknown.
        StoreHandler.OpenPleaseWait(false);

        StoreManager.StoreItemObject item = FindObjectFromAppleId(purchasedItem.Id);
        if (item == null)
        {
            Debug.LogError("Product id in inn app purchase is wrong :" + purchasedItem.Id);
            return;
        }
        HandleStoreItemPurchaseComplete(item);

        if (!StoreManager.IsJailBroken)
        {
            // Revenue is sent in whole cents: PriceUnity minus one cent, times 100, truncated by
            // the int cast.
            GA.API.Business.NewEvent(item.Type + ":" + purchasedItem.Id, "USD", (int)((item.PriceUnity - .01f) * 100));
            if (FB.IsLoggedIn)
            {
                FB.AppEvents.LogPurchase((float)purchasedItem.priceInLocalCurrency, purchasedItem.isoCurrencySymbol);
            }
        }
    }

    void HandleonPurchaseRefunded(PurchasableItem purchasedItem)
    {
        // Reverses the grant made in HandleStoreItemPurchaseComplete for each item type; refunds
        // for unknown ids are only logged.
        StoreManager.StoreItemObject item = FindObjectFromAppleId(purchasedItem.Id);
        if (item == null)
        {
            Debug.LogError("Product id in HandleonPurchaseRefunded is wrong :" + purchasedItem.Id);
            return;
        }

        switch (item.Type)
        {
            case StoreManager.StoreItemObject.StoreItemType.EnergyPack:
                UserManager.EnergyCount -= item.Amonth;
                break;
            case StoreManager.StoreItemObject.StoreItemType.GoldPack:
                UserManager.GoldCount -= item.Amonth;
                break;
            case StoreManager.StoreItemObject.StoreItemType.ObjectiveSkip:
                // An objective skip is undone by stepping the current level back by one.
                ObjManager.CurrentLevel--;
                break;
            case StoreManager.StoreItemObject.StoreItemType.OwlUnlock:
                Singleton<EggTypeManager>.Instance.EggRace.First(x => x.RaceType == RaceTypes.Owl).isBought = false;
                break;
            case StoreManager.StoreItemObject.StoreItemType.SnakeUnlock:
                Singleton<EggTypeManager>.Instance.EggRace.First(x => x.RaceType == RaceTypes.Snake).isBought = false;
                break;
            case StoreManager.StoreItemObject.StoreItemType.CoinDubler:
                HasCoinDubler = false;
                break;
            case StoreManager.StoreItemObject.StoreItemType.RacePack:
                Singleton<EggTypeManager>.Instance.HandleRacePackRefund(purchasedItem.Id);
                break;
        }

        // Reported to Parse for every known item, including types with no case above.
        Singleton<UserManager>.Instance.SendRefundToParse(item);
    }

    void purchaseFailedEvent(PurchasableItem purchasedItem)
    {
        Debug.Log("purchaseFailedEvent: " + purchasedItem.Id);

        StoreHandler.OpenPleaseWait(false);
        // The caller gets false and the callback is cleared; analytics then record the failure by
        // product id.
        if (Callback != null)
        {
            Callback(false);
            Callback = null;
        }
        AnalyticsManager.AddCredit("BuyItem:Failed:" + purchasedItem.Id);
    }

    void purchaseCancelledEvent(PurchasableItem purchasedItem)
    {

        Debug.Log("purchaseCancelledEvent: " + purchasedItem.Id);

        StoreHandler.OpenPleaseWait(false);
        if (Callback != null)
        {
            // The cancel path mirrors the failure path: the caller gets false and the callback is
            // cleared.
            Callback(false);
            Callback = null;
        }
        AnalyticsManager.AddCredit("BuyItem:Cancelled:" + purchasedItem.Id);
    }


    /// <summary>
    /// Grants the item, updates ads and the bought flag, raises PurchaseComplete, answers the
    /// caller and logs analytics; Promotion is reset last so the next purchase does not inherit it.
    /// </summary>
    private void HandleStoreItemPurchaseComplete(StoreManager.StoreItemObject storeItem)
    {

        if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.GoldPack)
        {
            if (Promotion)
            {
                // The cast truncates: a 1001 pack at 0.5 gives 500.
                UserManager.GoldCount += (int)(storeItem.Amonth * StoreManager.PromotionMultiplier); ;
            }
            else
            {
                UserManager.GoldCount += storeItem.Amonth;
            }
        }
        else if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.EnergyPack)
        {
            if (Promotion)
            {
                UserManager.EnergyCount += (int)(storeItem.Amonth * StoreManager.PromotionMultiplier); ;
            }
            else
            {
                UserManager.EnergyCount += storeItem.Amonth;
            }
        }
        else if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.ObjectiveSkip)
        {
            // Holder is set by the caller before buying; the as cast passes null if Holder is not
            // an ObjectiveHolder.
            Singleton<ObjManager>.Instance.SkipObjective(storeItem.Holder as ObjectiveHolder);
        }
        else if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.OwlUnlock)
        {
            Singleton<EggTypeManager>.Instance.HandleBuyNowRace(Singleton<EggTypeManager>.Instance.EggRace.First(x => x.RaceType == RaceTypes.Owl));
        }
        else if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.SnakeUnlock)
        {
            Singleton<EggTypeManager>.Instance.HandleBuyNowRace(Singleton<EggTypeManager>.Instance.EggRace.First(x => x.RaceType == RaceTypes.Snake));
        }
        else if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.CoinDubler)
        {
            HasCoinDubler = true;
        }
        else if (storeItem.Type == StoreManager.StoreItemObject.StoreItemType.RacePack)
        {
            Singleton<EggTypeManager>.Instance.HandleRacePackBuy(storeItem.AppleId);
        }

        if (!StoreManager.IsJailBroken)
        {
            // For paying users the banner is hidden and HasBoughtSomething is stored.
            AdManager.ShowBanner(false, true);
            HasBoughtSomething = true;
        }
        else //show video ad for jailbroken devices 
        {
            AdManager.ShowVideoAd();
        }
        if (PurchaseComplete != null)
            PurchaseComplete(storeItem);

        if (Callback != null)
        {
            Callback(true);
            Callback = null;
        }

        if (!StoreManager.IsJailBroken)
        {
            AnalyticsManager.AddCredit("BuyItem:Complete:" + storeItem.AppleId);
        }

        Promotion = false;


    }

    public static bool HasItemFromIOS(StoreManager.StoreItemObject item)
    {
        return true;
    }



    /// <summary>
    /// Linear search over the three lists; returns null when no item has this id.
    /// </summary>
    public StoreManager.StoreItemObject FindObjectFromAppleId(string productId)
    {

        foreach (StoreManager.StoreItemObject item in StoreGoldItems)
        {
            if (item.AppleId == productId)
            {
                return item;
            }
        }

        foreach (StoreManager.StoreItemObject item in StoreEnergyItems)
        {
            if (item.AppleId == productId)
            {
                return item;
            }
        }

        foreach (StoreManager.StoreItemObject item in Products)
        {
            if (item.AppleId == productId)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Only Owl and Snake have unlock products; any other race returns null.
    /// </summary>
    public StoreItemObject GetObjectForRace(RaceTypes Race)
    {
        switch (Race)
        {
            case RaceTypes.Owl:
                return Products.Find(x => x.Type == StoreItemObject.StoreItemType.OwlUnlock);
            case RaceTypes.Snake:
                return Products.Find(x => x.Type == StoreItemObject.StoreItemType.SnakeUnlock);
        }
        return null;
    }

    public StoreManager.StoreItemObject GetProductByType(StoreItemObject.StoreItemType itemType)
    {
        return Products.Find(x => x.Type == itemType);
    }

    public StoreManager.StoreItemObject GetRacePackForRace(EggRaceData Race)
    {
        // Matches by AppleId rather than by type, because all race packs share the RacePack type.
        return Products.Find(x => x.AppleId == Race.RacePackStoreID);
    }

    void Log(object txt)
    {

        print(txt);
    }

    /// <summary>
    /// Waits one second after the main menu loads, then grants at most one bonus. dayCount is the
    /// truncated number of elapsed days: exactly 1 extends the streak, more than 1 restarts it at
    /// 1, and 0 only raises DailyBonusCheckComplete.
    /// </summary>
    private IEnumerator CheckDailyGold()
    {
        yield return new WaitForSeconds(1);
        // On the first launch no bonus is granted and nothing is stored.
        if (FirstLunch)
        {
            SendDailyBonusDoneEvent();
            yield break;
        }

        DateTime LastDay = StoreManager.GetDateFromEpoch(CryptoPlayerPrefs.GetLong("LastBonusTime"));
        int dayCount = (int)(GetNow() - LastDay).TotalDays;
        if (dayCount > 0)
        {
            int BonusLenght = 1;
            if (dayCount == 1)
            {
                BonusLenght = (CryptoPlayerPrefs.GetInt("BonusLenght", 0) + 1);
            }

            // The streak wraps after day five: a stored 5 plus 1 gives 6, which is reset to 1.
            if (BonusLenght > 5) { BonusLenght = 1; }

            // The timestamp and streak are saved before the reward is added.
            CryptoPlayerPrefs.SetLong("LastBonusTime", GetEpochTime());
            CryptoPlayerPrefs.SetInt("BonusLenght", BonusLenght);

            // This branch raises DailyGoldAvailable and does not call SendDailyBonusDoneEvent
            // itself.
            if (DailyGoldAvailable != null)
                DailyGoldAvailable(BonusLenght);

            switch (BonusLenght)
            {
                case 1:
                    UserManager.GoldCount += 1000;
                    break;
                case 2:
                    UserManager.GoldCount += 2500;
                    break;
                case 3:
                    UserManager.EnergyCount += 5;
                    break;
                case 4:
                    UserManager.GoldCount += 7500;
                    break;
                case 5:
                    UserManager.EnergyCount += 10;
                    break;
            }
        }
        else
        {
            SendDailyBonusDoneEvent();
        }
    }

    public void SendDailyBonusDoneEvent()
    {
        if (DailyBonusCheckComplete != null)
            DailyBonusCheckComplete();
    }

    /// <summary>
    /// Calls the Parse cloud function getTime, whose result the code divides by 1000 to get
    /// seconds; errors are only logged, and the device clock stays in use.
    /// </summary>
    public void GetTimeStampFromServer()
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        ParseCloud.CallFunctionAsync<string>("getTime", Params).ContinueWith(t =>
            {
                if (t.Exception != null)
                {
                    Debug.LogError("Exception at GetTimeStampFromServer " + t.Exception.ToString());
                    return;
                }
                long time = long.Parse(t.Result.ToString()) / 1000;
                // ContinueWith runs off Unity's main thread, so the fields and Time.time are set
                // through Loom on the main thread.
                Loom.QueueOnMainThread(() =>
                    {
                        ServerEpoch = time;
                        ServerSyncLocal = Time.time;
                    });
            });


    }

    /// <summary>
    /// Zero means not yet synced; otherwise this holds the server seconds at the local Time.time
    /// stored in ServerSyncLocal.
    /// </summary>
    long ServerEpoch = 0;
    float ServerSyncLocal = 0;



    /// <summary>
    /// After sync, elapsed game time is added to the server value: synced at 1000 when Time.time
    /// was 20, at Time.time 50.5 this returns 1030.
    /// </summary>
    public long GetEpochTime()
    {
        if (ServerEpoch == 0)
        {
            // Before sync, returns seconds since the epoch by the device clock.
            DateTime converted = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
            TimeSpan span = DateTime.Now - converted;
            return (long)span.TotalSeconds;
        }
        return ServerEpoch + (long)(Time.time - ServerSyncLocal);
    }

    public static DateTime GetDateFromEpoch(long epochToParse)
    {
        DateTime converted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
        // GetNow adds the same hour, so the hour cancels out in differences between the two, as in
        // the bonus and reshare checks.
        return converted.AddSeconds(epochToParse).AddHours(1);
    }

    public static DateTime GetNow()
    {
        DateTime converted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
        return converted.AddSeconds(Singleton<StoreManager>.Instance.GetEpochTime()).AddHours(1);
    }

    /// <summary>
    /// Seconds from a fixed reference date to GetNow, cast to int.
    /// </summary>
    public static int GetIntFakeEpoch()
    {
        DateTime converted = new DateTime(2014, 4, 15, 0, 0, 0, 0).ToLocalTime();
        TimeSpan span = (StoreManager.GetNow() - converted);
        return (int)(span.TotalSeconds);
    }


    public static bool IsLowEndDevice()
    {
        // systemMemorySize is in megabytes; anything below 900 counts as low end.
        return SystemInfo.systemMemorySize < 900;
    }

    /// <summary>
    /// Unity serializes the fields only; UnibillItem and Holder are runtime properties, filled by
    /// product matching and by callers.
    /// </summary>
    [Serializable]
    public class StoreItemObject
    {
        public enum StoreItemType
        {
            GoldPack,//0
            EnergyPack,//1
            ObjectiveSkip,//2
            OwlUnlock,//3
            CoinDubler,//4
            RacePack,//5
            SnakeUnlock,//6
        }

        public enum SponsorType
        {
            None,//0
            Everyplay,//1
            Facebook,//2
            FacebookFriend,//3
            Twitter,//4
        }

        public string ImageSpriteName;

        public StoreItemType Type;

        public SponsorType Sponsor;

        /// <summary>
        /// Quantity granted for gold and energy packs and removed again on refund.
        /// </summary>
        public int Amonth;

        /// <summary>
        /// Store product id used to match Unibiller products and purchase events.
        /// </summary>
        public string AppleId;

        /// <summary>
        /// Reference price: shown minus one cent when no store price is known, and used for revenue
        /// analytics.
        /// </summary>
        public float PriceUnity;

        public object Holder
        {
            get;
            set;
        }

        public PurchasableItem UnibillItem
        {
            get;
            set;
        }

        /// <summary>
        /// Everyplay items follow video ad availability, social items become available once the
        /// reshare wait has run out, and all others are always available.
        /// </summary>
        public bool Available
        {
            get
            {
                if (Sponsor == SponsorType.Everyplay)
                {
                    return AdManager.VideoAdAvailable();
                }
                else if (Sponsor == SponsorType.Twitter
                    || Sponsor == SponsorType.Facebook
                    || Sponsor == SponsorType.FacebookFriend)
                {
                    return DaysLeftForReshare.TotalDays <= 0;
                }

                return true;
            }

            // The assigned value is not read: any assignment stores the current epoch time under
            // the sponsor's key and restarts its reshare wait.
            set
            {
                if (Sponsor == SponsorType.Twitter)
                    CryptoPlayerPrefs.SetLong("TwitterBonusTime", Singleton<StoreManager>.Instance.GetEpochTime());
                else if (Sponsor == SponsorType.Facebook)
                    CryptoPlayerPrefs.SetLong("FacebookBonusTime", Singleton<StoreManager>.Instance.GetEpochTime());
                else if (Sponsor == SponsorType.FacebookFriend)
                    CryptoPlayerPrefs.SetLong("FacebookFriendBonusTime", Singleton<StoreManager>.Instance.GetEpochTime());
            }
        }

        /// <summary>
        /// Time until a social item can be shared again: last share plus SocialShareRate days,
        /// minus now. With a rate of 1 and a share 10 hours ago, 14 hours remain; zero or less
        /// means available. Other sponsors return zero.
        /// </summary>
        public TimeSpan DaysLeftForReshare
        {
            get
            {
                if (Sponsor == SponsorType.Twitter)
                {
                    return GetDateFromEpoch(CryptoPlayerPrefs.GetLong("TwitterBonusTime")).AddDays(AdManager.SocialShareRate) - GetNow();
                }
                else if (Sponsor == SponsorType.Facebook)
                {
                    return GetDateFromEpoch(CryptoPlayerPrefs.GetLong("FacebookBonusTime")).AddDays(AdManager.SocialShareRate) - GetNow();
                }
                else if (Sponsor == SponsorType.FacebookFriend)
                {
                    return GetDateFromEpoch(CryptoPlayerPrefs.GetLong("FacebookFriendBonusTime")).AddDays(AdManager.SocialShareRate) - GetNow();
                }

                return new TimeSpan();
            }
        }

        public string GetFormatedPrice()
        {
            if (!AdManager.internetAvailable)
            {
                return Localization.Get("No Connection");
            }

            // Without a store price, the fallback subtracts one cent from PriceUnity as a double.
            if (UnibillItem == null || string.IsNullOrEmpty(UnibillItem.localizedPriceString))
            {
                return "$ " + (this.PriceUnity - .01);
            }
            else
            {
                return UnibillItem.localizedPriceString.Replace("₺","TL");
            }
        }
    }

    /// <summary>
    /// Signature for StoreReady and DailyBonusCheckComplete; PurchaseCompleteHandler receives the
    /// granted item.
    /// </summary>
    public delegate void EventHandler();
    public delegate void PurchaseCompleteHandler(StoreItemObject StoreItem);
}
