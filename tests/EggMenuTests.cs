// Egg Fight (002): the start (loading scene, tutorial) and the main menu, through the example's scenes.
using System.Linq;
using UnityEngine;
using Xunit;

public class EggMenuTests
{
	static void Click(string name, float seconds = 0) => EggPlay.Click(name, seconds);
	static bool Shown(string name) => EggPlay.Shown(name);
	/// <summary>
	/// Finds a race card by its object name.
	/// </summary>
	static RaceCard Card(string race) => GameObject.Find(race).GetComponent<RaceCard>();

	/// <summary>The menu after "Play as guest" and "Play": the race cards.</summary>
	static void RaceSelect(System.Action prefs = null)
	{
		EggPlay.Menu(prefs);
		Click("LoginGuest", 1);
		Click("PlayButton", 0.6f);
	}

	[Fact]
	public void FirstLaunchPlaysTheTutorialLaterLaunchesGoToTheMenu()
	{
		// At 1.9 s the tap prompt is not shown yet; 0.2 s later it reads "Tap to continue". On a
		// first launch the tap starts the tutorial fight.
		EggPlay.Start(seconds: 1.9f);
		Assert.False(Shown("TapToContinue"));
		Player.Wait(0.2f);
		Assert.Equal("Tap to continue", EggPlay.Text("TapToContinueLabel"));
		Click("TapToContinue");
		EggPlay.Until(EggFightScenes.Game);
		Assert.True(TutorialManager.TutorialInAction);
		Player.Wait(4);
		Click("PauseButton"); // leaving the tutorial fight ends the tutorial
		Assert.True(CryptoPlayerPrefsX.GetBool("TutorialDone"));

		// With TutorialDone set, the loading scene moves to the menu by itself. A tap also goes
		// there, and no tutorial runs.
		EggPlay.Start(() => CryptoPlayerPrefsX.SetBool("TutorialDone", true), 1.9f);
		Assert.Equal(EggFightScenes.Loading, Application.loadedLevelName);
		EggPlay.Until(EggFightScenes.Menu, 0.2f);
		EggPlay.Start(() => CryptoPlayerPrefsX.SetBool("TutorialDone", true), 0.5f);
		Click("TapToContinue");
		EggPlay.Until(EggFightScenes.Menu, 0.1f);
		Assert.False(TutorialManager.TutorialInAction);
	}

	[Fact]
	public void LoginWithFacebookOrAsGuestLeadsToThePlayButtonsAndBackReturns()
	{
		EggPlay.Menu();
		Assert.True(Shown("LoginFacebook") && !Shown("PlayButton"));
		Click("LoginFacebook", 1);
		// The Facebook login sends a request starting with "Login" and swaps the login button for
		// Play.
		Assert.Contains(FB.Requests, r => r.StartsWith("Login"));
		Assert.True(Shown("PlayButton") && !Shown("LoginFacebook"));
		Click("PlayButton", 1);
		Click("BackButton", 1); // the race cards, then the play buttons (where Back shows while Facebook is not logged in)
		Click("BackButton", 1);
		Assert.True(Shown("LoginGuest") && !Shown("PlayButton"));
		Click("LoginGuest", 1);
		// As a guest below level 20, only the disabled endless button shows.
		Assert.True(Shown("PlayButton") && Shown("PlayEndlessDisabled") && !Shown("PlayEndless"));
	}

	[Fact]
	public void PlayShowsRacesAndEggsByStateAndFightsAnOpponentOfTheVersusScreen()
	{
		RaceSelect();
		// Default cards: Chicken chosen, Duck unlocked but not bought, Chameleon locked, the last
		// one coming soon.
		Assert.Equal(new[] { EggItemStatus.CharacterSelectionSelected, EggItemStatus.UnlockedNotBought, EggItemStatus.Locked, EggItemStatus.ComingSoon },
			new[] { "Chicken", "Duck", "Chameleon", "Coming Soon" }.Select(r => Card(r).status));
		Assert.Equal("1500", Card("Duck").Pricelabel.text);
		Assert.Equal("Level 5 needed", Card("Chameleon").LevelNeededLabel.text);
		Assert.Equal("No Connection", Card("Owl").Pricelabel.text); // in app, offline
		// After the level change, the chosen egg's card must appear exactly once under the Chicken
		// card.
		ObjManager.CurrentLevel = 2; // a level up resets the cards: the chosen egg's card shows once
		Assert.Equal(1, Card("Chicken").EggGuyCardLoadingPlace.childCount);

		Click("Chicken", 2);
		// An egg card is the grandparent of the object named "Chicken No i".
		EggCardHandler Egg(int i) => GameObject.Find("Chicken No " + i).transform.parent.parent.GetComponent<EggCardHandler>();
		// Only the second egg shows a price; the third says it needs level 3.
		Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(i => Egg(i).PriceObject.activeSelf));
		Assert.Equal("Level 3 needed", EggPlay.Text("EggLevelNeeded"));
		Assert.Equal(100, EggPlay.Y("FightButton"));

		AudioSource music = MusicManager.Instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Click("FightButton", 1.1f);
		Assert.False(Shown("MainMenu") || music.isPlaying); // the versus screen stops the music
		// The search takes 1.2 s, then the chosen opponent's name is shown and it is one of the
		// local names.
		Player.Wait(1.2f); // the search is over: the opponent is chosen
		var opponent = OpponentManager.Instance.CurrentOpponent;
		Assert.Equal(opponent.FullName, EggPlay.Text("OpponentName"));
		Assert.Contains(opponent.FullName, OpponentManager.Instance.LocalOpponentNames);
		EggPlay.Until(EggFightScenes.Game, 2);
		// With an empty list, the pick fetches the lists again and keeps the current opponent.
		OpponentManager.Instance.OpponentList.Clear(); // no opponent left: the pick fetches the lists again, the opponent stays
		OpponentManager.Instance.SelectRandomOpponent();
		Assert.Same(opponent, OpponentManager.Instance.CurrentOpponent);
	}

	[Fact]
	public void SideMenuSwitchesSoundMusicAndLanguageAndOpensItsPanels()
	{
		EggPlay.Menu();
		Click("SideMenuButton", 1.1f);
		Assert.Equal(42, GameObject.Find("SidePanel").transform.localPosition.x);
		Click("SoundButton");
		// Turning sound off also turns music off and mutes the listener.
		Assert.True(PlayerPrefs.GetInt("PlaySound") == 0 && PlayerPrefs.GetInt("PlayMusic") == 0 && AudioListener.volume == 0);
		Assert.Equal("IconSoundOff IconMusicOff", GameObject.Find("SoundIcon").GetComponent<UISprite>().spriteName + " " + GameObject.Find("MusicIcon").GetComponent<UISprite>().spriteName);
		Click("SoundButton");
		Click("MusicButton");
		Assert.True(MusicManager.Instance.IsMusicOn && PlayerPrefs.GetInt("PlayMusic") == 1);

		Click("LanguageButton");
		// The language switch goes to Turkish, so the icon offers English and the guest name and
		// mission texts are in Turkish.
		Assert.Equal("IconEN", GameObject.Find("LanguageIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal("Misafir", FacebookManager.FullName);
		Assert.EndsWith("kaldı)", EggPlay.Text("Mission2Progress"));

		int boards = Social.leaderboardRequests;
		Click("LeaderboardButton");
		Assert.Equal(boards, Social.leaderboardRequests); // not signed in: no leaderboard
		Click("InfoButton");
		Assert.Equal("Info_GF_TR", GameObject.Find("GirisimLogo").GetComponent<UISprite>().spriteName);
		Click("InfoClose");
		Assert.False(Shown("InfoPanel"));
		// Captures console output to catch the OpenURL the buttons print, then restores it.
		var (stdout, log) = (System.Console.Out, new System.IO.StringWriter());
		System.Console.SetOut(log);
		Click("EveryplayButton");
		Click("SyritiaButton");
		System.Console.SetOut(stdout);
		Assert.Contains("OpenURL itms-apps://", log.ToString());
		Click("HelpButton");
		// Help reloads the loading scene and starts the tutorial without the tap prompt.
		EggPlay.Until(EggFightScenes.Loading);
		Player.Frame();
		Assert.True(TutorialManager.TutorialInAction && !Shown("TapToContinue"));
	}

	[Fact]
	public void BackAndEscapeGoFromEggsToRacesToStartToLogin()
	{
		RaceSelect();
		Click("Chicken", 1.5f);
		// Escape steps back like Back: from eggs to races to the start stage.
		Host.Execute("key Escape");
		Assert.Equal(MainMenuHandler.MenuStages.RaceSelect, MainMenuHandler.Instance.CurrentStage);
		Assert.False(Shown("EggSelectionPanel"));
		Host.Execute("key Escape");
		Assert.False(Shown("CharacterSelectionPanel"));
		Host.Execute("key Escape");
		Assert.Equal(MainMenuHandler.MenuStages.Start, MainMenuHandler.Instance.CurrentStage);
		Click("PlayButton", 0.6f);
		Click("Chicken", 1.5f);
		Click("BackButton");
		Click("BackButton");
		Assert.Equal(MainMenuHandler.MenuStages.Start, MainMenuHandler.Instance.CurrentStage);
		Click("BackButton", 1);
		Assert.True(Shown("LoginGuest") && !Shown("PlayButton"));
	}

	[Fact]
	public void TopBarShowsThePlayerAndItsMissionsTab()
	{
		EggPlay.Menu(() => { CryptoPlayerPrefs.SetInt("Gold", 1234); CryptoPlayerPrefs.SetInt("Energy", 7); CryptoPlayerPrefs.SetInt("Level", 3); });
		Assert.Equal("1234 7 Lvl 3 Guest", string.Join(" ", new[] { "Gold_Count", "Energy_Count", "Level", "Name" }.Select(EggPlay.Text)));
		Click("ObjectivesButton", 1.1f);
		// The missions tab slides to y -103 when opened, and back to 330.4, to three decimals,
		// when its shadow is clicked.
		Assert.Equal(-103, EggPlay.Y("ObjectivesButton"));
		var missions = ObjManager.Instance.CurrentObjectiveList;
		Assert.Equal(missions.Select(m => m.GetFormatedDescription()), new[] { 1, 2, 3 }.Select(i => EggPlay.Text("Mission" + i + "Text")));
		Assert.EndsWith("egg!", EggPlay.Text("Mission1Text"));
		Click("ObjectivesShadow", 1.1f);
		Assert.Equal(330.4f, EggPlay.Y("ObjectivesButton"), 3);
	}

	[Fact]
	public void EndlessIsFreeOnceADayThenCostsThreeEnergy()
	{
		RaceSelect(() => CryptoPlayerPrefs.SetInt("Level", 20));
		Click("BackButton", 0.6f);
		// Level 20 unlocks endless, and the first game of the day goes straight to race selection.
		Click("PlayEndless");
		Assert.Equal(MatchManager.GameType.Endless, MatchManager.CurrentGameMode);
		Assert.Equal(MainMenuHandler.MenuStages.RaceSelect, MainMenuHandler.Instance.CurrentStage);
		Click("BackButton", 0.6f);
		Assert.True(Shown("EndlessPriceTag") && !Shown("EndlessFreeTag"));
		// With 2 energy, below the cost of 3, the store opens showing its energy items.
		UserManager.EnergyCount = 2;
		Click("PlayEndless");
		Assert.Equal(StoreManager.Instance.StoreEnergyItems, Object.FindObjectsOfType<StoreCardHandler>().Select(c => c.StoreItemInside));
		Click("StoreClose");
		UserManager.EnergyCount = 5;
		Click("PlayEndless");
		Assert.Equal("Play the endless mode for 3 energy?", EggPlay.Text("Question"));
		Click("YesButton", 0.5f);
		// With 5 energy, accepting costs 3 and leaves 2, and three coin animations fly.
		Assert.Equal(2, UserManager.EnergyCount);
		Assert.Equal(3, Object.FindObjectsOfType<CoinFlyAnimator>().Length);
		Player.Wait(1);
		Assert.Equal(MainMenuHandler.MenuStages.RaceSelect, MainMenuHandler.Instance.CurrentStage);
	}

	[Fact]
	public void EndlessIsFreeAfterADayAndLockedBelowLevelTwenty()
	{
		foreach (var (level, daysAgo, free) in new[] { (20, 2.0, true), (20, 0.5, false), (19, 2.0, false) })
		{
			// LastEndlessTime is set daysAgo × 86400 seconds before now. 2 days shows the free tag
			// and 0.5 days does not; at level 19 endless is hidden.
			EggPlay.Menu(() => { CryptoPlayerPrefs.SetInt("Level", level); CryptoPlayerPrefs.SetLong("LastEndlessTime", (long)(System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - daysAgo * 86400)); });
			Click("LoginGuest", 1);
			Assert.Equal(free, Shown("EndlessFreeTag"));
			Assert.Equal(level >= 20, Shown("PlayEndless"));
		}
	}

	/// <summary>Every key the game asks for: the literal ones in its sources, the races, the missions, the egg facts
	/// (by race and place) and the tutorial's steps. Each has a Turkish text of its own (a missing key answers itself).</summary>
	[Fact]
	public void LocalizationHasEveryKeyTheGameAsksFor()
	{
		EggPlay.Start();
		// Captures the string argument of each literal Localization.Get call.
		var literal = new System.Text.RegularExpressions.Regex("Localization\\.Get\\(\"([^\"]*)\"\\)");
		var keys = System.IO.Directory.GetFiles(Sources(), "*.cs", System.IO.SearchOption.AllDirectories)
			.SelectMany(f => literal.Matches(System.IO.File.ReadAllText(f)).Select(m => m.Groups[1].Value))
			.Concat(System.Enum.GetNames(typeof(RaceTypes))).Concat(System.Enum.GetNames(typeof(ObjManager.ObjTypes)))
			.Concat(Enumerable.Range(1, 28).Select(i => "EggFact" + i))
			.Concat(new[] { "TutorialJump", "TutorialKick", "TutorialHit", "TutorialSuper", "TutorialMenu", "AfterTutorialExit", "ExitMatch", "Ok", "Yes" }).ToList();
		Assert.Contains("EndlessModeQuestion", keys);
		Localization.language = "Turkish";
		// A key missing from Turkish comes back unchanged, so no key may equal its own lookup.
		Assert.DoesNotContain(keys.Distinct(), k => Localization.Get(k) == k);
	}

	/// <summary>
	/// Finds the sources relative to this file's compile-time path.
	/// </summary>
	static string Sources([System.Runtime.CompilerServices.CallerFilePath] string here = "") =>
		System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "../002_Assets/src");
}
