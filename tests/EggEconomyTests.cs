// Egg Fight (002): gold, energy, store, daily bonus, server time and gifts, egg heat, missions, analytics and ads,
// through the example's scenes.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Item = StoreManager.StoreItemObject;

/// <summary>
/// Drives the game's scenes through its own click, wait and prefs calls and checks gold, energy,
/// egg heat, missions, the store, gifts and purchase outcomes against fixed numbers. Most tests
/// start from Menu, which writes the prefs before the menu opens and, online, waits for the config
/// and server time before waiting game time. Click, Text, Texts, ClickCard and Until read or press
/// scene objects by name after each step has had time to settle. The Parse config path is an
/// environment variable shared across tests, so Dispose clears it after each test.
/// </summary>
public class EggEconomyTests : IDisposable
{
	/// <summary>
	/// The sample config beside the test build; Menu uses it online unless a test passes its own
	/// file.
	/// </summary>
	static readonly string Config = Path.Combine(AppContext.BaseDirectory, "parse-config.json");
	/// <summary>
	/// xUnit calls Dispose after every test, so clearing the variable makes each test start offline
	/// unless its Menu call says otherwise.
	/// </summary>
	public void Dispose() => Environment.SetEnvironmentVariable(Parse.ParseConfig.PathVariable, null);

	/// <summary>The menu of a player past the tutorial (a first launch unless `prefs` says otherwise) 2.5 s after it opened
	/// (daily bonus and gifts checked), online with the sample config (or `config`), or offline.</summary>
	static void Menu(Action prefs = null, bool online = false, string config = null)
	{
		// Offline sets the variable to null; online picks the given config or the sample one.
		Environment.SetEnvironmentVariable(Parse.ParseConfig.PathVariable, online ? config ?? Config : null);
		EggPlay.Start(() =>
		{
			// TutorialDone is written before the test's own prefs, so a test callback can still
			// override it or set other keys on top.
			CryptoPlayerPrefsX.SetBool("TutorialDone", true);
			prefs?.Invoke();
		}, 0.75f);
		// Parse answers on worker threads: the config and the server time arrive (game time stands) before the menu.
		var epoch = typeof(StoreManager).GetField("ServerEpoch", BindingFlags.NonPublic | BindingFlags.Instance);
		// Up to 5000 passes of 1 ms (about 5 s of wall time), only when online; the loop ends once
		// the internet flag is up and the private ServerEpoch field, read by reflection, is no
		// longer 0.
		for (int i = 0; i < 5000 && online && (!AdManager.internetAvailable || (long)epoch.GetValue(StoreManager.Instance) == 0); i++)
		{
			System.Threading.Thread.Sleep(1);
			// Frames run only every tenth pass and only after the internet flag is up.
			if (AdManager.internetAvailable && i % 10 == 0) Player.Frame();
		}
		Player.Wait(3.75f);
		// Fails the test at once if the start did not end on the menu scene.
		Assert.Equal(EggFightScenes.Menu, Application.loadedLevelName);
	}

	/// <summary>
	/// A click followed by a settle time in seconds, 0.2 s by default.
	/// </summary>
	static void Click(string name, float seconds = 0.2f) => EggPlay.Click(name, seconds);
	static string Text(string name) => EggPlay.Text(name);
	/// <summary>
	/// Reads the UILabel text of every active object with that name, so a test can check several
	/// labels or that there is exactly one.
	/// </summary>
	static string[] Texts(string name) => Player.AllObjects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<UILabel>().text).ToArray();
	static StoreCardInterface[] Cards => UnityEngine.Object.FindObjectsOfType<StoreCardInterface>();
	static void ClickCard(Func<Item, bool> which)
	{
		// Sends OnClick to the first card whose item matches; First throws if no card matches,
		// which fails the test.
		Cards.First(c => which(c.StoreItemInside)).gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Player.Wait(0.2f);
	}
	static Item Product(string id) => StoreManager.Instance.FindObjectFromAppleId(id);
	static EggRaceData Race(RaceTypes race) => EggTypeManager.GetRaceFromType(race);
	static EggGuyData Egg => UserManager.Instance.ChoosenEggGuy;
	/// <summary>
	/// Wall-clock Unix seconds, not the game's clock; tests use it to set times in the prefs
	/// relative to now.
	/// </summary>
	static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	static void Until(Func<bool> done, float seconds)
	{
		// Polls every 0.25 s of game time, so Until(x, 300) waits at most 1200 steps; the final
		// assert fails the test on timeout.
		for (float t = 0; !done() && t < seconds; t += 0.25f) Player.Wait(0.25f);
		Assert.True(done());
	}

	[Fact]
	public void BuyingAnEggOrARaceAsksItsPriceTakesTheGoldAndSelectsItOrOpensTheGoldStoreWithTheShortfall()
	{
		// A first launch has 0 gold, so the Duck's 1500 price opens the gold store.
		Menu();
		Click("LoginGuest", 1);
		Click("PlayButton", 1);
		Click("Duck");
		Assert.True(EggPlay.Shown("StorePanel"));
		// The shortfall is 1500 - 0 = 1500, and half of the 5000 pack, 2500, is the smallest
		// promotion that covers it.
		Assert.Equal(5000, Cards.Single(c => c.PromotionActive).StoreItemInside.Amonth); // its half covers the 1500 missing
		Assert.Equal(new[] { "2500" }, Texts("PromotionAmount"));
		Click("StoreClose");

		UserManager.GoldCount = 2000;
		Click("Chicken", 1.5f);
		Click("Chicken No 1");
		Assert.Equal("Buy this Chicken egg for 300 gold?", Text("Question"));
		Click("YesButton");
		// 2000 - 300 = 1700 after the Chicken egg.
		Assert.Equal(1700, UserManager.GoldCount);
		Assert.True(Race(RaceTypes.Chicken).GuyList[1].isBought);
		Assert.Equal("Chicken No 1", Egg.ToString());
		Click("Chicken No 2", 1.1f); // locked by level, first race: see the missions
		Assert.Equal(-103, EggPlay.Y("ObjectivesButton"));
		Click("BackButton", 1);
		Click("Duck");
		Assert.Equal("Unlock the Duck race for 1500 gold?", Text("Question"));
		Click("YesButton");
		// 1700 - 1500 = 200 after unlocking the Duck race, whose first egg is then selected.
		Assert.True(UserManager.GoldCount == 200 && Race(RaceTypes.Duck).isBought);
		Assert.Equal("Duck No 0", Egg.ToString());

		Click("Duck", 1.5f);
		Click("Duck No 2"); // locked by level, other race: the race packs, from the Duck's
		Assert.Equal("com.eggfight.pack.duck", UnityEngine.Object.FindObjectsOfType<RacePackHandler>()[0].StoreItemInside.AppleId);
		Assert.Equal(0, StoreHandler.Instance.springPanel.target.x);
		Click("StoreClose");
		Click("BackButton", 1);
		Click("Chameleon"); // a race locked by level: the race packs, at its own
		Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<RacePackHandler>().Length);
		Assert.Equal(-325, StoreHandler.Instance.springPanel.target.x);
	}

	[Fact]
	public void StoreShowsPricesOnlineAndAPurchaseAnswersUnpaidUntilTheTestCompletesItThenARefundTakesItBack()
	{
		Menu();
		Click("CoinButton");
		// Offline, every paid card shows "No Connection"; free cards are filtered out.
		Assert.Equal(new[] { "No Connection" }, Texts("Price").Distinct().Where(p => p != "Free"));
		Menu(online: true);
		Click("YesButton"); // the config's gift
		Click("CoinButton");
		// Online, the three paid gold products show their store prices.
		Assert.Equal(new[] { "$ 0.99", "$ 2.99", "$ 4.99" }, Texts("Price").Where(p => p != "Free"));
		ClickCard(i => i.AppleId == "com.eggfight.gold1000");
		Assert.Equal(new[] { "com.eggfight.gold1000" }, Unibiller.PurchaseRequests);
		Assert.False(EggPlay.Shown("PleaseWait") || EggPlay.Shown("StorePanel"));
		// The 500 is the config gift; the purchase is still pending, so no gold is added yet.
		Assert.Equal(500, UserManager.GoldCount);

		Unibiller.CompletePurchaseForTest("com.eggfight.gold1000");
		// 500 + 1000 once the test completes the purchase.
		Assert.True(UserManager.GoldCount == 1500 && StoreManager.HasBoughtSomething);
		Unibiller.RefundForTest("com.eggfight.gold1000");
		Assert.Equal(500, UserManager.GoldCount);
	}

	[Fact]
	public void FreeOffersGrantNothingHereAndAShareWaitsSocialShareRateDays()
	{
		Menu();
		Click("CoinButton");
		// Offline there is no video to offer, so the video card is disabled.
		Assert.Equal(new[] { "No video left" }, Texts("DisabledText"));
		ClickCard(i => i.Sponsor == Item.SponsorType.Everyplay);
		ClickCard(i => i.Sponsor == Item.SponsorType.Facebook);
		ClickCard(i => i.Sponsor == Item.SponsorType.Twitter);
		// None of the sponsor cards grants gold here; FB records only the login and feed requests.
		Assert.Equal(0, UserManager.GoldCount);
		Assert.Equal(new[] { "Login", "Feed" }, FB.Requests.Skip(1).Select(r => r.Split(' ')[0])); // after "Init"

		// Stamping the Twitter share at the current game time makes the card count down.
		CryptoPlayerPrefs.SetLong("TwitterBonusTime", StoreManager.Instance.GetEpochTime());
		Click("CoinButton");
		// Offline, the share rate gives a 72-hour wait; 71:59:xx is also accepted because a second
		// may pass before the label is read.
		Assert.Matches(@"^Share again in\n(72:00:00|71:59:\d\d)$", Texts("DisabledText").Last());
	}

	[Fact]
	public void NoDailyBonusOnTheFirstLaunch()
	{
		Menu();
		Assert.Equal(0, UserManager.GoldCount);
	}

	[Fact]
	public void PrefsKeptInTheHostsFileMakeTheNextLaunchGoToTheMenuWithTheDailyBonus()
	{
		// A unique temp file per run, so parallel or repeated runs never share prefs.
		string file = Path.Combine(Path.GetTempPath(), "eggfight-prefs-" + Guid.NewGuid() + ".json");
		Environment.SetEnvironmentVariable("EGGFIGHT_PREFS", file);
		try
		{
			EggPlay.Start(null, 2.1f); // the first launch: the tutorial, left at once
			Click("TapToContinue", 4);
			Click("PauseButton");
			Click("YesButton");
			Host.Execute("pause true"); // the phone leaves the app, which saves its prefs
			EggPlay.Start(null, 3.5f);
			Assert.Equal(EggFightScenes.Menu, Application.loadedLevelName);
			// The second launch skips the tutorial and pays the first day of the bonus streak:
			// 1000 gold and a streak of 1.
			Assert.Equal((1000, 1), (UserManager.GoldCount, CryptoPlayerPrefs.GetInt("BonusLenght")));
		}
		finally
		{
			// The finally block removes the variable and the file even when an assert fails.
			Environment.SetEnvironmentVariable("EGGFIGHT_PREFS", null);
			File.Delete(file);
		}
	}

	[Fact]
	public void DailyBonusStreakRunsFiveDaysThenRestartsAndAMissedDayRestartsIt()
	{
		// Each tuple is (streak, hours since the last bonus, gold, energy, next streak). For
		// example, (2, 25, 0, 5, 3): a day later, a streak of 2 pays 5 energy and moves to 3. (5,
		// 25, 1000, 0, 1): the fifth day pays 1000 gold and restarts at 1. (3, 49, ...): a missed
		// day restarts the streak. (2, 23, ...): under a day pays nothing and keeps the streak at
		// 2.
		var days = new[] { (2, 25, 0, 5, 3), (3, 25, 7500, 0, 4), (4, 25, 0, 10, 5), (5, 25, 1000, 0, 1), (3, 49, 1000, 0, 1), (2, 23, 0, 0, 2) };
		foreach (var (streak, hours, gold, energy, next) in days)
		{
			// FirstBuild marks a player who is not on a first launch, so the bonus check runs.
			Menu(() => { CryptoPlayerPrefs.SetString("FirstBuild", "1.1.0"); CryptoPlayerPrefs.SetLong("LastBonusTime", Now - hours * 3600); CryptoPlayerPrefs.SetInt("BonusLenght", streak); });
			Assert.Equal((gold, energy, next), (UserManager.GoldCount, UserManager.EnergyCount, CryptoPlayerPrefs.GetInt("BonusLenght")));
		}
	}

	[Fact]
	public void ServerTimeSetsTheClockAndTheConfigSetsTheShareRateAndTheVideoItemAndOffersItsGiftOnce()
	{
		Menu(online: true);
		Assert.True(AdManager.internetAvailable);
		Assert.Equal(("A gift from Egg Fight: 500 gold!", "500", "Ok"), (Text("Question"), Text("QuestionPrice"), Text("YesLabel")));
		Click("YesButton");
		Assert.Equal(500, UserManager.GoldCount);
		// The online config sets the share rate to 2 days and removes the video item from the
		// energy store.
		Assert.Equal(2, AdManager.SocialShareRate);
		Assert.DoesNotContain(StoreManager.Instance.StoreEnergyItems, i => i.Sponsor == Item.SponsorType.Everyplay);
		Player.Wait(60); // the game's clock is the server's, and runs with the game's time
		// Sixty seconds of game time pass while little wall time does, so the game clock runs 50
		// to 70 s ahead of Now.
		Assert.InRange(StoreManager.Instance.GetEpochTime() - Now, 50, 70);

		Application.LoadLevel(EggFightScenes.Menu);
		Player.Wait(3);
		// After a reload the accepted gift is not offered again and the gold stays at 500.
		Assert.False(EggPlay.Shown("YesNoPopup"));
		Assert.Equal(500, UserManager.GoldCount);
	}

	[Fact]
	public void AGiftSeenBeforeItsStartIsOfferedOnceItHasStarted()
	{
		long start = Now - 3600 + 8; // the game reads the dates an hour on: it starts in 8 s
		string config = Path.Combine(Path.GetTempPath(), "eggfight-config-" + Guid.NewGuid() + ".json");
		// The copy of the sample config has that value replaced with start, so the gift starts 8 s
		// from now.
		File.WriteAllText(config, File.ReadAllText(Config).Replace("1735689600", start.ToString()));
		Menu(online: true, config: config);
		File.Delete(config);
		// The gift has not started yet, so no question is shown.
		Assert.False(EggPlay.Shown("Question"));
		while (StoreManager.GetDateFromEpoch(start) > DateTime.Now) System.Threading.Thread.Sleep(100);
		// Reloading the menu once the start has passed makes the game offer the gift.
		Application.LoadLevel(EggFightScenes.Menu);
		Player.Wait(3);
		Assert.Equal("A gift from Egg Fight: 500 gold!", Text("Question"));
	}

	/// <summary>Race select, Chicken's egg chosen, at level 2 (no mission is reached by one fight).</summary>
	static void ChickenChosen(Action prefs = null, bool online = false)
	{
		// Level 2 is set before the test's own prefs, which can override it.
		Menu(() => { CryptoPlayerPrefs.SetInt("Level", 2); prefs?.Invoke(); }, online);
		Click("LoginGuest", 1);
		Click("PlayButton", 1);
		Click("Chicken", 1.5f);
	}

	static void Fight()
	{
		Click("FightButton");
		// A fight counts as finished when NextFightButton shows; it may take up to 300 s of game
		// time.
		Until(() => EggPlay.Shown("NextFightButton"), 300);
	}

	[Fact]
	public void EachFightHeatsTheEggAndAFullHotEggNeedsEnergyToCoolBeforeTheNextFight()
	{
		ChickenChosen();
		Egg.CurrentHeat = 1 / 3f;
		Fight();
		// 1/3 + 1/3: each fight adds a third of full heat.
		Assert.InRange(Egg.CurrentHeat, 0.666f, 0.667f);
		Click("NextFightButton", 1);
		Until(() => EggPlay.Shown("NextFightButton") && EggPlay.Shown("EnergyNeededCount"), 300);
		// The second fight leaves the egg at full heat, and cooling it costs 3 energy.
		Assert.Equal("3", Text("EnergyNeededCount"));
		Click("NextFightButton");
		Assert.Equal(new[] { "5" }, Texts("PromotionAmount")); // the energy store: 3 missing, the 10 pack's half covers it
		UserManager.EnergyCount = 5;
		Click("StoreClose");
		Click("NextFightButton", 1);
		// 5 - 3 = 2 energy left after cooling.
		Assert.Equal(2, UserManager.EnergyCount);
		Assert.True(EggPlay.Shown("OpponentName")); // the versus screen, then the next match (cooled, and heated by it)
		Player.Wait(4);
		Assert.False(EggPlay.Shown("EndGamePanel"));
		Assert.Equal(1, MatchManager.Instance.RoundCount);
		// The egg cooled to 0 and the new match heated it back to a third.
		Assert.InRange(Egg.CurrentHeat, 0.333f, 0.334f);
	}

	[Fact]
	public void EggCoolsOneEnergyStepPerMinutesNeededOverThreeAndAFullHotOneCannotFightFromTheMenu()
	{
		ChickenChosen();
		Player.Wait(0.5f);
		// A cool egg's FightButton sits at y 100; a full hot one moves it to -120.
		Assert.Equal(100, Math.Round(EggPlay.Y("FightButton")));
		EggGuyData egg = Egg;
		// Each tuple is (minutes since heating, heat, minutes left). With 30 minutes for a full
		// cool, each third takes 10: 9 minutes leave heat 1 and 21 minutes; 10 minutes drop it to
		// 2/3 with 20 left; 25 give 1/3 with 5 left; 30 give 0.
		foreach (var (minutes, heat, left) in new[] { (9, 1f, 21f), (10, 2 / 3f, 20f), (25, 1 / 3f, 5f), (30, 0f, 0f) })
		{
			egg.CurrentHeat = 1;
			CryptoPlayerPrefs.SetInt("Engy0-0t", StoreManager.GetIntFakeEpoch() - minutes * 60); // MinutesNeededForFullFill 30
			Assert.InRange(egg.GetRemainingMinsToCool(), left - 0.1f, left + 0.1f);
			Assert.InRange(egg.CurrentHeat, heat - 0.001f, heat + 0.001f);
			// An egg counts as cool only below 2/3 heat.
			Assert.Equal(heat < 2 / 3f - 0.001f, egg.isCool);
		}
		egg.CurrentHeat = 1;
		Click("BackButton", 1);
		Click("Chicken", 2f);
		Assert.Equal(-120, Math.Round(EggPlay.Y("FightButton")));
		// With a full hot egg the cool-down tab takes clicks.
		Assert.True(GameObject.Find("CoolDownTab").collider.enabled);
	}

	[Fact]
	public void MissionsShowTextRewardAndCountAndAReachedOneIsRewardedRaisesTheLevelAndIsReplaced()
	{
		Menu();
		// A first launch offers a Duck fight mission and a Win 2 fights mission, each with 2 left.
		Assert.Equal(("Fight 2 times with a Duck egg!", "6", "(2 left)"), (Text("Mission1Text"), Text("Mission1Reward"), Text("Mission1Progress")));
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Text("Mission1CountDown"));
		Assert.Equal(("Win 2 fights", "2000", "(2 left)"), (Text("Mission2Text"), Text("Mission2Reward"), Text("Mission2Progress")));
		// Writing the win count to 2 completes Mission 2 when the menu reloads.
		CryptoPlayerPrefs.SetInt("WinFight", 2);
		Application.LoadLevel(EggFightScenes.Menu); // as the end screen's Main Menu button
		Player.Wait(1.1f);
		// The reward is 2000 gold and one level, from 1 to 2.
		Assert.True(UserManager.GoldCount == 2000 && ObjManager.CurrentLevel == 2);
		Assert.Equal(("Lvl 2", "Win 2 fights"), (Text("LevelUpLevel"), Text("LevelUpMission")));
		Assert.Equal("Lvl 2", Text("Level"));
		Assert.NotEqual("Win 2 fights", Text("Mission2Text"));
		Player.Wait(2);
		// After 2 s the new Mission 2 text matches the mission shown on the level-up card.
		Assert.Equal(Text("Mission2Text"), Text("LevelUpMission"));
	}

	[Fact]
	public void ADailyMissionGivesEnergyAndThreeLevelsThenWaitsForTheNextDaily()
	{
		Menu(() => CryptoPlayerPrefs.SetInt("Level", 10));
		ObjectiveHolder daily = ObjManager.Instance.CurrentObjectiveList[0];
		// Setting the count to the daily's target completes it on the next menu load.
		CryptoPlayerPrefs.SetInt("FigWR" + daily.eggRaceValue, daily.value1);
		Application.LoadLevel(EggFightScenes.Menu);
		Player.Wait(1.1f);
		// The daily pays 6 energy and three levels (10 to 13) and no gold.
		Assert.True(UserManager.EnergyCount == 6 && ObjManager.CurrentLevel == 13 && UserManager.GoldCount == 0);
		Assert.True(EggPlay.Shown("Mission1NextDaily") && !EggPlay.Shown("Mission1Frame"));
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Text("Mission1NextDaily"));
		Player.Wait(2); // the level-up card: the mission that replaces it, the daily's placeholder as it reads
		Assert.Equal(("Daily mission done! The next one comes in", Text("Mission1NextDaily")), (Text("LevelUpMission"), Text("LevelUpProgress")));

		// Two days back, in ticks, makes a new daily due.
		CryptoPlayerPrefs.SetLong("DailyGivenTime", DateTime.Now.AddDays(-2).Ticks);
		CryptoPlayerPrefs.SetInt("WChicParrot", 1); // a win with a Chicken egg over a Parrot one, before the next daily
		Player.SendToAll("OnApplicationPause", false); // back from the background after two days
		Assert.True(EggPlay.Shown("Mission1Frame") && !EggPlay.Shown("Mission1NextDaily"));
		Assert.Equal((ObjManager.ObjTypes.WinAFightWithChickenToX, RaceTypes.Parrot), (ObjManager.Instance.CurrentObjectiveList[0].Type, ObjManager.Instance.CurrentObjectiveList[0].eggRaceValue));
		// The earlier win does not count toward the new daily.
		Assert.False(ObjManager.Instance.CheckAndRewardObjectiveCompletion()); // its count starts at 0
	}

	[Fact]
	public void SkippingAMissionCostsHalfItsLevelInEnergyOrOpensTheEnergyStoreWithTheShortfall()
	{
		Menu(() => CryptoPlayerPrefs.SetInt("Level", 5));
		UserManager.EnergyCount = 1;
		Click("Mission2Skip");
		// At level 5 the skip costs 3 energy.
		Assert.Equal("3", Text("QuestionPrice"));
		Click("YesButton");
		// 1 energy leaves 2 missing, covered by half of the 10 pack.
		Assert.Equal(5, Cards.Single(c => c.PromotionActive).StoreItemInside.Amonth / 2); // 2 missing: the 10 pack's half
		Click("StoreClose");
		string skipped = Text("Mission2Text");
		UserManager.EnergyCount = 4;
		Click("Mission2Skip");
		Click("YesButton");
		// 4 - 3 = 1 energy; the skip also raises the level from 5 to 6 and pays the 2000 gold
		// asserted here.
		Assert.True(UserManager.EnergyCount == 1 && ObjManager.CurrentLevel == 6 && UserManager.GoldCount == 2000);
		Assert.Equal("Lvl 6", Text("Level"));
		Assert.NotEqual(skipped, Text("Mission2Text"));
	}

	[Fact]
	public void CompletedPurchasesGrantEachProductAndRefundsTakeThemBack()
	{
		Menu(online: true);
		bool? heard = null;
		StoreManager.Instance.BuyItem(Product("com.eggfight.energy10"), ok => heard = ok);
		// BuyItem reports failure at once; the purchase completes only through the test call
		// below.
		Assert.False(heard);
		ObjectiveHolder mission = ObjManager.Instance.CurrentObjectiveList[2];
		StoreManager.Instance.ObjectiveSkipItem.Holder = mission; // nothing in the game sets it
		foreach (var id in new[] { "com.eggfight.energy10", "com.eggfight.pack.duck", "com.eggfight.owl", "com.eggfight.coindoubler", "com.eggfight.skip" })
			Unibiller.CompletePurchaseForTest(id);
		// The energy pack grants 10, the skip raises the level from 1 to 2, and the doubler is
		// set.
		Assert.Equal((10, 2, true), (UserManager.EnergyCount, ObjManager.CurrentLevel, StoreManager.HasCoinDubler));
		Assert.True(Race(RaceTypes.Duck).GuyList.All(e => e.isBought) && Race(RaceTypes.Owl).isBought);
		Assert.Equal("Owl No 0", Egg.ToString());
		Assert.DoesNotContain(mission, ObjManager.Instance.CurrentObjectiveList);
		Click("CoinButton");
		// Once the doubler is owned, it is no longer offered in the store.
		Assert.False(EggPlay.Shown("CoinDoubler(Clone)"));

		foreach (var id in new[] { "com.eggfight.energy10", "com.eggfight.pack.duck", "com.eggfight.owl", "com.eggfight.coindoubler", "com.eggfight.skip" })
			Unibiller.RefundForTest(id);
		// Each refund takes back what its purchase granted.
		Assert.Equal((0, 1, false), (UserManager.EnergyCount, ObjManager.CurrentLevel, StoreManager.HasCoinDubler));
		Assert.False(Race(RaceTypes.Duck).GuyList.Any(e => e.isBought) || Race(RaceTypes.Owl).isBought);
	}

	[Fact]
	public void AnalyticsAndAdsGoToTheirStandInsAndAPurchaseStopsTheAds()
	{
		ChickenChosen(online: true);
		Click("CoinButton");
		ClickCard(i => i.AppleId == "com.eggfight.gold1000");
		Assert.Contains(GA.Events, e => e.Id == "BuyItem:Clicked:com.eggfight.gold1000");
		Assert.Contains(FlurryAndroid.Events, e => e.Name == "BuyItem-Failed-com.eggfight.gold1000");
		Fight();
		// The ad request counts are kept so the later fight can be checked for new requests.
		var asked = (AdMob.InterstitialRequests, AdMob.BannerRequests);
		Assert.True(asked.InterstitialRequests > 0 && asked.BannerRequests > 0 && AdMob.BannerWanted && AdMob.InterstitialDisplayRequests == 0);
		Assert.Contains(FlurryAndroid.Events, e => e.Name == "MatchEnded");

		Unibiller.CompletePurchaseForTest("com.eggfight.gold1000");
		// A completed purchase turns the banner off.
		Assert.False(AdMob.BannerWanted);
		Click("NextFightButton", 1);
		Until(() => EggPlay.Shown("NextFightButton"), 300);
		// The fight after the purchase asks for no more interstitials or banners.
		Assert.Equal(asked, (AdMob.InterstitialRequests, AdMob.BannerRequests));
	}
}
