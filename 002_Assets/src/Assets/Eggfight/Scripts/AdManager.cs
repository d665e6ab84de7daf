/*
 * Shows video ads through Unity Ads and interstitials and banners through AdMob, and fetches
 * remote settings that tune how often ads appear and which timed rewards are offered. Start
 * initializes both ad services, counts ended matches through MatchManager.GameEnded and starts
 * GetParseConfig, which is rerun on every resume from pause. GetParseConfig first probes a URL to
 * set the shared internetAvailable flag, then copies Parse config values into the rate fields and
 * RewardJson on the main thread. Loading the main menu later turns RewardJson into one-time reward
 * prompts, and loading the game scene preloads an interstitial. End-of-match video, interstitial
 * and banner paths are skipped once StoreManager.HasBoughtSomething is true; rewarded item videos
 * do not check it.
 */
using System;
using UnityEngine;
using System.Collections;

using Parse;
using UnityEngine.Advertisements;

public class AdManager : Singleton<AdManager>
{
    private string GameId = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// Default frequencies used until the remote config overrides them: an interstitial every
    /// second match and a video every sixth, checked by ShowEndGameAd against MatchCount.
    /// </summary>
    private int InterstitialRate = 2;
    private  int VideoRate = 6;
    public static int SocialShareRate = 3;
    /// <summary>
    /// Static and shared: cleared at the start of each GetParseConfig, set from the probe result,
    /// and set again when the Parse fetch succeeds; the static show methods read it.
    /// </summary>
    public static bool internetAvailable;
    public static bool AdsEveryRound = false;
    /// <summary>
    /// Incremented only by HandleGameEnded and never reset, so it counts matches ended since this
    /// instance started.
    /// </summary>
    int MatchCount;

    private StoreManager.StoreItemObject itemToGift;

    public bool EveryPlayAvailable
    {
        get { return Advertisement.isReady(); }
    }

    private bool isInterstitialLoading;
    void Start()
    {

        Advertisement.Initialize(GameId, false);
        // Unity Ads precaching is turned off on devices that StoreManager reports as low-end.
        Advertisement.allowPrecache = !StoreManager.IsLowEndDevice();

        AdMob.init("YOUR_ADMOB_ANDROID_PUBLISHER_ID", "YOUR_ADMOB_IOS_PUBLISHER_ID");
        AdMob.setTestDevices(new string[] { "YOUR_TEST_DEVICE_ID_1", "YOUR_TEST_DEVICE_ID_2", "YOUR_TEST_DEVICE_ID_3" });

        // This subscription makes MatchCount grow once per ended match, which ShowEndGameAd then
        // reads.
        MatchManager.GameEnded += HandleGameEnded;
        StartCoroutine(GetParseConfig());

    }

    IEnumerator GetParseConfig()
    {
        internetAvailable = false;
        print("Parse Config Started");
        WWW www = new WWW("http://config.example/gameconfig");
        yield return www;
        // Any request error, including no connection, leaves internetAvailable false; only an
        // error-free response sets it true and preloads an interstitial.
        internetAvailable = string.IsNullOrEmpty(www.error);

        if (!internetAvailable)
        {
            print("Internet is gone");
        }
        else
        {
            RequestInterstitial();
        }

        // The Parse fetch runs whatever the probe result was.
        ParseConfig.GetAsync().ContinueWith(t =>
        {
            ParseConfig config = null;
            if (t.IsFaulted)
            {
                Console.WriteLine("Failed to fetch. Using Cached Config.");
                config = ParseConfig.CurrentConfig;
                return;
            }
      
        
        
            config = t.Result;
            internetAvailable = true;
            // The continuation may run off Unity's main thread, so the rate fields and the store
            // list are updated through Loom on the main thread.
            Loom.QueueOnMainThread(delegate
        {
            InterstitialRate = config.Get<int>("AndrFullAd");
            VideoRate = config.Get<int>("AndrVideoAd");
            SocialShareRate = config.Get<int>("AndrSocialShare");
            AdsEveryRound = config.Get<bool>("AndrAdsEveryRound");

            var showEveryPlayForEnergy = config.Get<bool>("UseVideoAdForEnergy");
            // When video ads for energy are disabled, only the first Everyplay-sponsored energy
            // item is removed; the loop stops right after RemoveAt, so the shifted indices are
            // never used.
            if (!showEveryPlayForEnergy)
            {
                for (int i = 0; i < Singleton<StoreManager>.Instance.StoreEnergyItems.Count; i++)
                {
                    StoreManager.StoreItemObject item = Singleton<StoreManager>.Instance.StoreEnergyItems[i];
                    if (item.Sponsor == StoreManager.StoreItemObject.SponsorType.Everyplay)
                    {
                        Singleton<StoreManager>.Instance.StoreEnergyItems.RemoveAt(i);
                        break;
                    }
                }
            }
                // set general values
            RewardJson = config.Get<string>("Rewards");
            
                print("Config is " + InterstitialRate + " - " + VideoRate + " - " + RewardJson);
        });
        });
    }

    private string RewardJson;
    /// <summary>
    /// The main menu gets reward prompts after a 1.5 second delay; the game scene requests an
    /// interstitial so one can be loaded by the time a match ends.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "MainMenu01")
        {
            Invoke("CheckParseReward" ,1.5f);
        }
        else if (Application.loadedLevelName == "GameScene01")
        {
            RequestInterstitial();
        }
    }
    private void CheckParseReward()
    {
        // Checked again because the scene may have changed during the Invoke delay.
        if (Application.loadedLevelName == "MainMenu01")
        {
            
            if (!string.IsNullOrEmpty(RewardJson))
            {
                JSONObject rewards = JSONObject.Create(RewardJson);
                foreach (var reward in rewards.list)
                {
                    bool isGold;
                    string start = string.Empty, end = string.Empty, type = string.Empty;
                    int rewardAmonth = 0;
 

                    // The start_date string serves both as the reward's identity, through the key
                    // "r" plus that string, and, parsed as an epoch value, as its opening time.
                    reward.GetField(ref start, "start_date");
                   

                    // give just one time
                    if (CryptoPlayerPrefs.HasKey("r" + start))
                    {
                        continue;
                    }

                  

                    reward.GetField(ref end, "end_date");

                    // Rewards outside their window are skipped without being marked, so a reward
                    // that has not opened yet can still be offered on a later visit.
                    if (StoreManager.GetDateFromEpoch(long.Parse(start)) > DateTime.Now || StoreManager.GetDateFromEpoch(long.Parse(end)) < DateTime.Now)
                    {
                        continue;
                    }
                    // Marked before the prompt is shown, so each reward is offered at most once
                    // even if the player leaves before answering.
                    CryptoPlayerPrefsX.SetBool("r" + start, true);
                    reward.GetField(ref type, "Type");
                 

                    reward.GetField(ref rewardAmonth, "Amonth");

                    // Any Type other than "gold" is credited as energy.
                    isGold = type == "gold";

                    var rewardText = string.Empty;

                    // Turkish players get the "Turkish" text field; every other language gets
                    // "English".
                    var scentece = reward.GetField("text");
                    // establish text
                    if (FacebookManager.LanguageToUse == SystemLanguage.Turkish)
                    {
                        scentece.GetField(ref rewardText, "Turkish");
                    }
                    else // default English
                    {
                        scentece.GetField(ref rewardText, "English");
                    }

                    // call question
                    Singleton<YesNoHandle>.Instance.AskQuestion(rewardText, answer =>
                    {
                        if (isGold)
                        {
                            UserManager.GoldCount += rewardAmonth;
                        }
                        else
                        {
                            UserManager.EnergyCount += rewardAmonth;
                        }

                        
                    }, null, 0, true);

                    Singleton<YesNoHandle>.Instance.SetPrice(rewardAmonth, !isGold);
                }

            }


        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        print("OnApplicationPause is called");
        // Only a resume (pauseStatus false) refetches, so connectivity and rates are refreshed
        // when the app returns to the foreground.
        if (!pauseStatus)
        {
            StartCoroutine(GetParseConfig());
        }
    }

    public void ShowEndGameAd()
    {
        // Video wins when both rates divide MatchCount: with the defaults 6 and 2, match 12 shows
        // a video, match 4 an interstitial, match 3 nothing, and a count of 0 selects the video.
        if (MatchCount % VideoRate == 0)
        {
            ShowVideoAd();
            return;
        }

        if (MatchCount % InterstitialRate == 0)
        {
            ShowInterstitialAd();
        }
    }

    void HandleGameEnded()
    {
        MatchCount++;
    }

    public static bool VideoAdAvailable()
    {
        return Singleton<AdManager>.Instance.EveryPlayAvailable;
    }

    /// <summary>
    /// When Unity Ads has nothing ready it falls back to an AdMob interstitial, which applies its
    /// own connectivity and purchase checks.
    /// </summary>
    public static void ShowVideoAd()
    {
        if (!internetAvailable || StoreManager.HasBoughtSomething)
        {
            return;
        }

        if (Advertisement.isReady())
        {
            var options = new ShowOptions();
            options.pause = true;
            options.resultCallback = result => Debug.Log(result.ToString());
            Advertisement.Show(null, options);
        }
        else
        {
            // fallback to AdMob 
            ShowInterstitialAd();
        }
    }

    /// <summary>
    /// Grants item.Amonth only when the ad reports Finished; skipped or failed views give nothing,
    /// and nothing is shown when no ad is ready.
    /// </summary>
    public void ShowAddForItem(StoreManager.StoreItemObject item)
    {
        if (Advertisement.isReady())
        {
            var options = new ShowOptions();
            options.pause = true;
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    if (item.Type == StoreManager.StoreItemObject.StoreItemType.GoldPack)
                    {
                        UserManager.GoldCount += item.Amonth;
                    }
                    else
                    {
                        UserManager.EnergyCount += item.Amonth;
                    }
                }
                
            };
            Advertisement.Show(null, options);
        }
    }

    public static void ShowBanner(bool show, bool showOnBottom = true)
    {
        if (StoreManager.HasBoughtSomething)
        {
            return;
        }

        if (show)
        {
            // showOnBottom false places the smart banner in the center, not at the top.
            AdMob.createBanner("YOUR_ANDROID_BANNER_AD_UNIT_ID", "YOUR_IOS_BANNER_AD_UNIT_ID", AdMobBanner.SmartBanner, showOnBottom ? AdMobLocation.BOTTOM : AdMobLocation.CENTER);
        }
        else
        {
            AdMob.destroyBanner();
        }
    }

    public static void ShowInterstitialAd()
    {
        print("Called ShowInterstitialAd");
        if (!StoreManager.HasBoughtSomething)
        {
            // Needs both connectivity and a loaded interstitial; otherwise only a warning is
            // logged and no new request is made here.
            if (internetAvailable && AdMob.isInterstitalReady())
            {
                print("calling AdMob.displayInterstital");
                AdMob.displayInterstital();
            }
            else
            {
                Debug.LogWarning("Interstital ad not ready :(");
            }
        }
    }

    public void RequestInterstitial()
    {
        // Avoids a new request while an interstitial is already loaded; called after a successful
        // probe and on each game scene load.
        if (internetAvailable && !StoreManager.HasBoughtSomething && !AdMob.isInterstitalReady())
        {
            AdMob.requestInterstital("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID");
        }
    }
}
