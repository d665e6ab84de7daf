// Egg Fight (002): the fight scene "GameScene01": match start, controls, AI, hits, super powers, round and match
// end, coins, end screen, pause, endless mode and the tutorial fight.
using System.Linq;
using UnityEngine;
using Xunit;
using F = Fight;

public class EggFightTests
{
	/// <summary>
	/// Read through F on every access, not cached here, so each use gets whatever eggs F reports at
	/// that moment.
	/// </summary>
	static EggController User => F.User;
	static EggController Opponent => F.Opponent;
	/// <summary>
	/// Passes when actual lies in the closed range expected ± within. With the default tolerance of
	/// 0.01, Near(90, 89.995f) holds.
	/// </summary>
	static void Near(float expected, float actual, float within = 0.01f) => Assert.InRange(actual, expected - within, expected + within);
	/// <summary>
	/// Stores the player level in CryptoPlayerPrefs. Power and the endless fight call it inside the
	/// callback passed to F.Start.
	/// </summary>
	static void Level(int level) => CryptoPlayerPrefs.SetInt("Level", level);

	[Fact]
	public void MatchStartPlacesTheMapRaisesBothEggsAndGivesControlAfter35Seconds()
	{
		// Goes through the menu and then loads the fight scene directly, so the fight starts with
		// the guest name and the default chicken egg checked below.
		EggPlay.Menu();
		Application.LoadLevel(EggFightScenes.Game);
		Player.Wait(1);
		Assert.StartsWith("Map ", MapSummonPlace.Instance.transform.GetChild(0).name);
		Assert.Equal("Chicken Egg(Clone)", User.EggFullObject.transform.GetChild(1).name);
		Assert.Equal("EggChicken0", User.transformEggForMaterial.renderer.material.mainTexture.name);
		Assert.Same(OpponentManager.Instance.CurrentOpponent.OpponentEggGuy, Opponent.SelectedEgg);
		Assert.Equal(Opponent.SelectedEgg.TextureResourceName, Opponent.transformEggForMaterial.renderer.material.mainTexture.name);
		// One second in, the player's egg is still below -6 and kinematic: it is rising into place
		// with physics off.
		Assert.True(User.transform.position.y < -6 && User.rigidbody.isKinematic, "rising");
		Assert.Equal("Round1", F.Picture);
		Assert.Equal("Guest", EggPlay.Text("NameUs"));
		Assert.Equal(OpponentManager.Instance.CurrentOpponent.FirstName, EggPlay.Text("NameOpponent"));
		Assert.Same(FacebookManager.ProfilePic, GameObject.Find("AvatarUs").GetComponent<UITexture>().mainTexture);
		Assert.False(GameManager.GameInProgress);
		// Control is not given at 1 s or at 2.5 s of waiting, but it is by 3.5 s. At that point
		// the eggs sit at x 6 and x -6 on y -6, with physics on for both.
		Player.Wait(1.5f);
		Assert.False(GameManager.GameInProgress);
		Player.Wait(1);
		Assert.True(GameManager.GameInProgress);
		Assert.Equal(new Vector3(6, -6, 0), User.transform.position);
		Assert.Equal(new Vector3(-6, -6, 0), Opponent.transform.position);
		Assert.False(User.rigidbody.isKinematic || Opponent.rigidbody.isKinematic);
	}

	[Fact]
	public void ATapDivesAtAnAngleFromItsXTheNextKicksAndSpaceWithTheAxisDoesTheSame()
	{
		F.Start();
		// The tap at x 768 tilts the egg 22.5 degrees, and its velocity becomes its up vector
		// times JumpStatMultiplier.
		F.Tap(768, 300);
		Player.Wait(0.1f);
		Near(22.5f, User.transform.eulerAngles.z);
		Assert.Equal(EggController.EggState.OnAirAfterFirstJump, User.currentEggState);
		Assert.Equal(User.transform.up * User.JumpStatMultiplier, User.rigidbody.velocity);
		// A second tap in the air turns the egg to 90 degrees, so it kicks sideways at about -2 ×
		// JumpStatMultiplier on x and enters the second-jump state.
		F.Tap(768, 300);
		Player.Wait(0.1f);
		Near(90, User.transform.eulerAngles.z);
		Assert.Equal(EggController.EggState.OnAirAfterSecondJump, User.currentEggState);
		Near(-2 * User.JumpStatMultiplier, User.rigidbody.velocity.x, 0.1f);
		Assert.True(User.FlyEffect.gameObject.activeSelf); // the chicken's fly effect, while the kick flies
		F.Contact(User, "Ground");
		Assert.False(User.FlyEffect.gameObject.activeSelf);
		// Space with the left arrow held gives the same first jump, tilted to 315 degrees (-45) by
		// the key instead of by a tap position.
		Input.PressKey(KeyCode.Space);
		Input.PressKey(KeyCode.LeftArrow);
		Player.Wait(0.3f);
		Near(315, User.transform.eulerAngles.z);
		Assert.Equal(EggController.EggState.OnAirAfterFirstJump, User.currentEggState);
	}

	[Fact]
	public void TheAIJumpsFromTheGroundByItsDifficultyAndUsesItsSuperPowerWhenItsBarIsFull()
	{
		F.Start();
		// The AI on the opponent takes its difficulty from the current opponent's data.
		var ai = Opponent.GetComponentInChildren<EggAIDiveKick>();
		Assert.Equal(OpponentManager.Instance.CurrentOpponent.Difficulty, ai.Difficulty);
		Player.Wait(1);
		// Before any ground contact the AI stays still. After touching the ground it jumps within
		// 1.5 s at a speed above 7.
		Assert.Equal(Vector3.zero, Opponent.rigidbody.velocity);
		F.Contact(Opponent, "Ground");
		Player.Wait(1.5f);
		Assert.Equal(EggController.EggState.OnAirAfterFirstJump, Opponent.currentEggState);
		Assert.True(Opponent.rigidbody.velocity.magnitude > 7);
		// A full bar makes the AI fire its power within 12 s, which also drains part of the bar.
		Opponent.SuperComboFillPercent = 1;
		Player.Wait(12);
		Assert.True(Opponent.UsedSuperPower);
		Assert.True(Opponent.SuperComboFillPercent < 1);
	}

	[Fact]
	public void AHeadBlockHurtsNoOneOtherHitsHurtWithBarsColourCracksCombosTextsAndDizziness()
	{
		F.Start();
		Player.Wait(5);
		F.Jump();
		// A hit at 0 degrees is a head block: no damage, a block effect and label, and one step
		// toward the head-block mission total.
		Assert.Equal(0, F.Hit(User, Opponent, 0));
		Assert.True(User.HeadBlockUsed);
		Assert.NotNull(GameObject.Find("HeadBlockEffect(Clone)"));
		Assert.Equal("Head Block!", EggPlay.Text("FightLabel"));
		float max = Opponent.MaxHealth;
		// A hit at 180 degrees with dive 14 deals 3 × 7 = 21. Being the first hit, it cracks the
		// egg, tints it and dizzies the opponent.
		Assert.Equal(21, F.Hit(User, Opponent, 180, 14));
		Assert.Equal("First Crack!", EggPlay.Text("FightLabel"));
		Assert.NotEqual(Color.white, Opponent.transformEggForMaterial.renderer.material.color);
		// The crack layer's alpha grows with health lost beyond 20. For MaxHealth 100 it is 1 -
		// (100 - 21 - 20)/(100 - 20) = 1 - 59/80 ≈ 0.26.
		Near(1 - (max - 21 - 20) / (max - 20), Opponent.transformEggForMaterial.renderer.materials[1].color.a);
		Assert.True(Opponent.SuperPowerController.FrozenFromDizzy);
		Assert.NotNull(Opponent.EggFullObject.transform.Find("Dizzy(Clone)"));
		// Two side hits with no dive deal 1 each, so the total loss is 0 + 21 + 1 + 1 = 23 and the
		// bar reads (max - 23)/max.
		F.Hit(User, Opponent, 90);
		F.Hit(User, Opponent, 90);
		Player.Wait(0.5f);
		Assert.Equal("Combo X2", GameObject.Find("ComboUser").GetComponent<TextMesh>().text);
		// Three damaging hits in a row give a max combo of 3; the first-hit and perfect counters
		// each stand at 1.
		Assert.Equal((1, 3, 1), (MatchManager.FirstHitCount, MatchManager.MaxCombo, MatchManager.PerfectHitCount));
		Near((max - 23) / max, MatchCountShowHandler.Instance.OpponentHealthBar.getFillRate(), 0.02f);
		Assert.Equal((1, 1), (CryptoPlayerPrefs.GetInt("MakeXHeadBlocksInTotal"), CryptoPlayerPrefs.GetInt("MakeXAssKickInTotal")));
	}

	[Fact]
	public void DamageGoesByTheContactAngleTheDiveAndTheDamageStatAndNeedsSpeed()
	{
		F.Start();
		F.Jump();
		// side x1, bottom x2, bottom peak x3; dive distance / 2 within 1..7; Damage stat 10 (x1); whole points.
		foreach (var (angle, dive, damage) in new[] { (90f, 0f, 1f), (130f, 6f, 6f), (150f, 2f, 2f), (170f, 14f, 21f), (100f, 30f, 7f), (44f, 14f, 0f) })
			Assert.Equal(damage, F.Hit(User, Opponent, angle, dive));
		// The opponent standing still deals nothing. Once it moves at speed 10, its side hit deals
		// its damage multiplier as a whole number.
		Assert.Equal(0, F.Hit(Opponent, User, 90));
		Opponent.rigidbody.velocity = Vector3.up * 10;
		Assert.Equal((int)Opponent.DamageStatMultiplier, F.Hit(Opponent, User, 90));
	}

	[Fact]
	public void TheSuperButtonLightsWithAFullBarAndStartsThePowerTheBarFillsAgainWithTimeAndCombos()
	{
		F.Start();
		var button = GameObject.Find("SuperButton").GetComponent<UIButton>();
		// The button is already enabled at the start here, so the click fires the power at once.
		Assert.True(button.isEnabled);
		EggPlay.Click("SuperButton", 0.3f);
		Assert.True(EggSuperPowerController.PowerActive && User.UsedSuperPower);
		Assert.Equal("Chicken Drill!", EggPlay.Text("FightLabel"));
		// Using the power disables the button until the bar fills again.
		Assert.False(button.isEnabled);
		Player.Wait(5);
		Assert.False(EggSuperPowerController.PowerActive);
		float fill = User.SuperComboFillPercent;
		// After the 5 s power, the bar has filled by 5 s at the 1.2 time scale over 45, about
		// 0.133, within 0.02.
		Near(5 * 1.2f / 45, fill, 0.02f);
		F.Hit(User, Opponent, 90);
		F.Hit(User, Opponent, 90);
		// Two side hits add 0.03 to the bar on top of what time adds.
		Near(fill + 0.03f, User.SuperComboFillPercent, 0.005f);
	}

	static void Power(RaceTypes race)
	{
		// Starts a fresh fight at level 5 with the given race chosen, fires its power and checks
		// that it became active.
		F.Start(() => { Level(5); CryptoPlayerPrefs.SetInt("ChoosenRace", (int)race); });
		EggPlay.Click("SuperButton", 0.3f);
		Assert.True(EggSuperPowerController.PowerActive);
	}

	/// <summary>
	/// Finds a spawned copy of a prefab by Unity's "(Clone)" suffix.
	/// </summary>
	static GameObject Clone(string name) => GameObject.Find(name + "(Clone)");

	[Fact]
	public void EachRacePowerRunsToItsEndAndDoesItsDamage()
	{
		Power(RaceTypes.Chicken);
		// Chicken: the opponent freezes in the air, the drill reaches speed 75 within 2.5 s, and
		// its bottom hit does damage.
		Assert.True(Opponent.SuperPowerController.FrozenInAir);
		Player.Wait(2.5f);
		Near(75, User.rigidbody.velocity.magnitude, 0.1f);
		Assert.True(F.Hit(User, Opponent, 180) > 0);

		Power(RaceTypes.Duck);
		// Duck: tapping the opponent places a target 15 units above it, to one decimal, and the
		// target's hit costs 2 health.
		F.Tap(Opponent.transform.position);
		Assert.Equal(15, Clone("DuckTarget").transform.position.y - Opponent.transform.position.y, 1);
		float health = Opponent.Health;
		Player.Collide(Clone("DuckTarget"), Opponent.gameObject, Opponent.transform.position);
		Assert.Equal(2, health - Opponent.Health);

		Power(RaceTypes.Chameleon);
		// Chameleon: the egg takes the camouflage material, and its first hit dizzies the opponent
		// and ends the power.
		Assert.Equal("CamouflageEgg", User.EggFullObject.GetComponentInChildren<MeshRenderer>().sharedMaterial.name);
		F.Jump();
		F.Hit(User, Opponent, 180);
		Assert.True(Opponent.SuperPowerController.FrozenFromDizzy);
		Assert.False(EggSuperPowerController.PowerActive);

		Power(RaceTypes.Parrot);
		// Parrot: a pirate ship appears. After 1.5 s a tap fires a bomb that costs 4 health and
		// dizzies the opponent.
		Assert.NotNull(Clone("PirateShip"));
		Player.Wait(1.5f);
		F.Tap(512, 300);
		health = Opponent.Health;
		Player.Collide(Clone("ParrotBomb"), Opponent.gameObject, Opponent.transform.position);
		Assert.Equal(4, health - Opponent.Health);
		Assert.True(Opponent.SuperPowerController.FrozenFromDizzy);
		int finished = 0;
		// Counts how often the ship reports the power's end; the three taps that follow must raise
		// it exactly once.
		Clone("PirateShip").GetComponent<PriteShipHandler>().PowerFinished += () => finished++;
		for (int i = 0; i < 3; i++) F.Tap(512, 300); // the last two cannons sail it away; a tap after that does not again
		Assert.Equal(1, finished);

		Power(RaceTypes.Penguin);
		// Penguin: six kamikaze penguins spawn, and one that strikes costs 2 health.
		Assert.Equal(6, Object.FindObjectsOfType<PenguenKamikazeHandler>().Length);
		health = Opponent.Health;
		Player.Collide(Clone("PenguinKamikaze"), Opponent.gameObject, Opponent.transform.position);
		Assert.Equal(2, health - Opponent.Health);

		Power(RaceTypes.Owl);
		health = Opponent.Health;
		// Owl: over 9 s the power deals 6 damage by itself and then ends.
		Player.Wait(9);
		Assert.Equal(6, health - Opponent.Health);
		Assert.False(EggSuperPowerController.PowerActive);

		Power(RaceTypes.Snake);
		Player.Wait(1);
		// Snake: a tap moves the egg under the opponent's x and launches it upward with its trail
		// emitting.
		F.Tap(Opponent.transform.position);
		Near(Opponent.transform.position.x, User.transform.position.x);
		Assert.True(User.rigidbody.velocity.y > 0);
		var trail = User.FlyEffect.GetComponent<ParticleSystem>();
		Assert.True(trail.isPlaying && trail.enableEmission);
		// The opponent is set 2 units above, so the collision point lies between the eggs, and the
		// strike must lower its health.
		Opponent.transform.position = User.transform.position + Vector3.up * 2;
		health = Opponent.Health;
		Player.Collide(User.gameObject, Opponent.gameObject, User.transform.position + Vector3.up);
		Assert.True(health > Opponent.Health);
		Host.Execute("move \"Egg Player\" 0 -11.5"); // pulled down (physics is not simulated)
		Assert.False(trail.enableEmission);
		Player.Wait(5);
		Assert.False(EggSuperPowerController.PowerActive);
		// Once the power ends, the egg is back at y -6.
		Near(-6, User.transform.position.y);
	}

	[Fact]
	public void AKOBreaksTheEggInSlowMotionTheNextRoundReloadsAndTwoRoundWinsEndTheMatch()
	{
		F.Start();
		F.Jump();
		// A KO swaps in the broken egg model, bursts 20 coins and shows the KO picture.
		F.KO(User, Opponent);
		Assert.False(Opponent.EggFullObject.activeSelf);
		Assert.True(Opponent.EggBrokenObject.activeSelf);
		Assert.Equal(20, Object.FindObjectsOfType<CollectableCoinHandler>().Length);
		Assert.Equal("KO", F.Picture);
		Player.Wait(0.5f);
		// Half a second after the KO, time runs below half speed and only the first win marker is
		// lit.
		Assert.True(Time.timeScale < 0.5f);
		Assert.True(MatchCountShowHandler.Instance.Player1Win1.activeSelf && !MatchCountShowHandler.Instance.Player1Win2.activeSelf);
		// After 6 s a different GameManager exists, so the scene has reloaded for round 2.
		var first = GameManager.Instance;
		Player.Wait(6);
		Assert.NotSame(first, GameManager.Instance);
		Assert.Equal(2, MatchManager.Instance.RoundCount);
		Player.Wait(0.1f);
		Assert.Equal("Round2", F.Picture);
		// Each reloaded round needs control given again before jumping.
		F.Control();
		F.Jump();
		F.KO(User, Opponent);
		// Two KO wins without losing health make a perfect win, and 6 s later the end panel shows.
		Assert.True(MatchManager.Instance.DidUserWin() && MatchManager.Instance.PerfectFinish);
		Player.Wait(6);
		Assert.True(GameObject.Find("EndGamePanel"));
	}

	/// <summary>Runs a round on (its bar keeps filling: the AI's is emptied halfway so that it keeps its power).</summary>
	static void Round(float seconds)
	{
		// Waits half the time, clears the AI's bar, then waits the rest.
		Player.Wait(seconds / 2);
		Opponent.SuperComboFillPercent = 0;
		Player.Wait(seconds / 2);
	}

	[Fact]
	public void AtTimeOutTheHealthRatioDecidesAndATieGoesToThePlayer()
	{
		F.Start();
		// Damage needs speed, so the opponent gets velocity before its hit on the player.
		Opponent.rigidbody.velocity = Vector3.up * 10;
		F.Hit(Opponent, User, 90);
		// With the player down one hit, the 75 s timeout gives the round to the opponent.
		Round(75);
		Assert.Equal("TimeOut", F.Picture);
		Assert.Equal((0, 1), (MatchManager.Instance.Player1WinCount, MatchManager.Instance.Player2WinCount));
		Player.Wait(5);
		F.Control();
		// With no hits both health ratios are equal. The tie goes to the player, so a third round
		// follows.
		Round(76);
		Assert.Equal((1, 1), (MatchManager.Instance.Player1WinCount, MatchManager.Instance.Player2WinCount));
		Assert.Equal(3, MatchManager.Instance.RoundCount);
	}

	[Fact]
	public void TappingTheBurstCoinsCollectsThem()
	{
		F.Start();
		F.Jump();
		F.KO(User, Opponent);
		var coin = Object.FindObjectsOfType<CollectableCoinHandler>()[0];
		Player.Wait(1);
		F.Tap(coin.transform.position);
		// They all burst from one point (no physics moves them): one tap takes them all.
		Assert.Equal(20, MatchManager.CollectedGold);
		// Collected coins turn kinematic, and a second tap on the same spot adds no gold.
		Assert.True(coin.rigidbody.isKinematic);
		F.Tap(coin.transform.position);
		Assert.Equal(20, MatchManager.CollectedGold);
	}

	/// <summary>
	/// Gold from missions completed during the match. Rewarded adds each gold reward and adds 0 for
	/// any other reward type.
	/// </summary>
	static int missionGold;
	static void Rewarded(ObjectiveHolder o) => missionGold += o.RewardType == ObjectiveHolder.RewardTypes.Gold ? o.Reward : 0;

	/// <summary>Two rounds won by KO (a head block and the super power in each), the coins of the last collected.</summary>
	static void WinMatch()
	{
		for (int round = 0; round < 2; round++)
		{
			// Before the second round, waits 6 s for the reload and takes control.
			if (round > 0) { Player.Wait(6); F.Control(); }
			// The click waits 5 s so the power has finished before the jump.
			EggPlay.Click("SuperButton", 5);
			F.Jump();
			F.Hit(User, Opponent, 0);
			F.KO(User, Opponent);
		}
		// One second after the last KO, taps that round's coins, then waits for the end screen.
		var coin = Object.FindObjectsOfType<CollectableCoinHandler>()[0];
		Player.Wait(1);
		F.Tap(coin.transform.position);
		Player.Wait(5);
	}

	[Fact]
	public void TheEndScreenTalliesTheGoldCountsTheMissionsAndLeadsToTheMenuWithItsLevelUpCard()
	{
		// Two missions the match completes: the end screen rewards the first, the menu the second.
		F.Start(() =>
		{
			CryptoPlayerPrefs.SetInt("objType1", (int)ObjManager.ObjTypes.UseSuperPower);
			CryptoPlayerPrefs.SetInt("objType2", (int)ObjManager.ObjTypes.WinPerfectMatch);
		});
		missionGold = 0;
		// The static handler is always removed in finally, even when an assertion fails, so it
		// cannot add gold in later fights.
		ObjManager.LevelComplete += Rewarded;
		try
		{
			WinMatch();
			// The mission counters, as the match's end left them (a mission that comes later starts its own at 0).
			int n = MatchManager.PerfectHitCount;
			foreach (var (key, count) in new[] { ("WinFight", 1), ("WinXFightsInARow", 1), ("FigWRChicken", 1), ("FightXTimesTotal", 1), ("MakeXHeadBlocksInTotal", 2), ("MakeXAssKickInTotal", n), ("UseSuperPower", 2), ("WinPerfectMatch", 2) })
				Assert.Equal((key, count), (key, CryptoPlayerPrefs.GetInt(key)));
			Player.Wait(7);
		}
		finally { ObjManager.LevelComplete -= Rewarded; }
		Assert.Equal("RaceChicken", GameObject.Find("RacePicture").GetComponent<UITexture>().mainTexture.name);
		int perfect = MatchManager.PerfectHitCount, combo = MatchManager.MaxCombo;
		var rows = new[] { "WinPrice", "FirstHitPrice", "ComboPrice", "PerfectPrice", "CollectedPrice", "TotalPrice" }.Select(EggPlay.Text);
		// The fixed rows sum to 300 + 120 + 60 = 480. The combo row pays 3 × combo², and the
		// perfect row 15 per perfect hit: combo 3 with 2 perfect hits totals 480 + 27 + 30 = 537.
		Assert.Equal(new[] { 300, 120, 3 * combo * combo, 15 * perfect, 60, 480 + 3 * combo * combo + 15 * perfect }.Select(n => n.ToString()), rows);
		// Gold afterwards is the tally plus the gold of the missions rewarded.
		Assert.Equal(int.Parse(EggPlay.Text("TotalPrice")) + missionGold, UserManager.GoldCount);
		Assert.False(EggPlay.Shown("EveryplayButton"));
		Assert.False(EggPlay.Shown("NextFightButton"));
		Assert.True(AdMob.BannerWanted);
		EggPlay.Click("FacebookButton");
		EggPlay.Click("TwitterButton");
		// Pressing the share buttons here counts no share.
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("ShareOnFacebook") + CryptoPlayerPrefs.GetInt("ShareOnTwitter"));
		EggPlay.Click("MainMenuButton", 3);
		Assert.Equal(EggFightScenes.Menu, Application.loadedLevelName);
		Assert.True(EggPlay.Shown("LevelUpCard"));
	}

	[Fact]
	public void ALostMatchShowsTheCrackedEggAndGivesNoWinGold()
	{
		F.Start();
		for (int round = 0; round < 2; round++)
		{
			if (round > 0) { Player.Wait(6); F.Control(); }
			Opponent.rigidbody.velocity = Vector3.up * 10;
			F.KO(Opponent, User);
			Assert.False(User.EggFullObject.activeSelf);
		}
		Assert.Equal((0, 2), (MatchManager.Instance.Player1WinCount, MatchManager.Instance.Player2WinCount));
		// After 12 s the end screen shows the cracked egg and no win gold, and the win streak is
		// back at 0.
		Player.Wait(12);
		Assert.Equal("GO_CrackedEgg", GameObject.Find("EggPicture").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("0", EggPlay.Text("WinPrice"));
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("WinXFightsInARow"));
	}

	[Fact]
	public void AFastWinOnLowHealthCountsForItsMissions()
	{
		F.Start(() =>
		{
			CryptoPlayerPrefs.SetInt("objType1", (int)ObjManager.ObjTypes.WinUnderXSeconds);
			CryptoPlayerPrefs.SetInt("objType2", (int)ObjManager.ObjTypes.WinWithLessHeathThanX);
		});
		Opponent.rigidbody.velocity = Vector3.up * 10;
		// Hits the player at most 30 times, stopping once its health drops below 30% of its max.
		for (int i = 0; i < 30 && User.Health >= 0.3f * User.MaxHealth; i++) F.Hit(Opponent, User, 90);
		// The player must still be alive to win.
		Assert.True(User.Health > 1);
		F.Jump();
		F.KO(User, Opponent);
		Assert.Equal((1, 1), (CryptoPlayerPrefs.GetInt("WinUnderXSeconds"), CryptoPlayerPrefs.GetInt("WinWithLessHeathThanX")));
	}

	[Fact]
	public void AirTimeRunsFromLeavingTheGroundToLandingAndCountsForItsMission()
	{
		F.Start(() => CryptoPlayerPrefs.SetInt("objType1", (int)ObjManager.ObjTypes.AirTime));
		var ground = GameObject.Find("Ground");
		Player.Collide(User.gameObject, ground, User.transform.position, true);
		Player.Wait(12);
		F.Contact(User, "Ground");
		// Landing after 12 s records about 12 × the time scale of air time, to one decimal.
		Assert.Equal(12 * Time.timeScale, User.MaxAirTime, 1);
		F.Jump();
		F.KO(User, Opponent);
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("AirTime"));
	}

	[Fact]
	public void TheCoinDoublerDoublesTheTally()
	{
		F.Start(() => CryptoPlayerPrefsX.SetBool("HasCoinDubler", true));
		WinMatch();
		Player.Wait(7);
		// The doubler turns the win row's 300 into 600.
		Assert.Equal("600", EggPlay.Text("WinPrice"));
	}

	[Fact]
	public void ThePauseButtonAsksToLeaveNoPlaysOnYesGoesToTheMenuAndTheBackgroundPauses()
	{
		F.Start();
		EggPlay.Click("PauseButton");
		Assert.Equal(Localization.Get("ExitMatch"), EggPlay.Text("Question"));
		// The question slows time to 0.002 without stopping it, and No restores 1.2.
		Near(0.002f, Time.timeScale, 0.0001f);
		EggPlay.Click("NoButton", 0.1f);
		Assert.False(EggPlay.Shown("Question"));
		Near(1.2f, Time.timeScale);
		// The host command pauses the app as if it went to the background, which opens the same
		// question.
		Host.Execute("pause true");
		Assert.True(EggPlay.Shown("Question"));
		EggPlay.Click("YesButton", 0.1f);
		Assert.Equal(EggFightScenes.Menu, Application.loadedLevelName);
		// Reads the private static LanguageChanged delegate by reflection. After going back to the
		// menu, exactly one LeaderBoardMiniHandler subscriber must remain on it.
		var heard = (System.Delegate)typeof(FacebookManager).GetField("LanguageChanged", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		Assert.Single(heard.GetInvocationList(), d => d.Target is LeaderBoardMiniHandler); // the first menu's badge is gone
	}

	[Fact]
	public void InEndlessModeEachCrackedOpponentBringsAWeakerOneAndTheEndScreenTalliesPerRace()
	{
		// Endless mode at level 5 hides the super button and names the opponent with the endless
		// profile name.
		F.Start(() => Level(5), MatchManager.GameType.Endless);
		Assert.False(EggPlay.Shown("SuperButton"));
		Assert.Equal(Localization.Get("EndlessProfileName"), EggPlay.Text("NameOpponent"));
		var first = Opponent;
		var race = first.SelectedEgg.Race;
		F.Jump();
		F.KO(User, first);
		// Each crack is counted in total and per race index, and a new opponent replaces the
		// cracked one without dropping coins.
		Assert.Equal(1, MatchManager.EndlessTotalEggCount);
		Assert.Equal(1, MatchManager.EndlessCrackCounts[race.Index]);
		Assert.NotSame(first, Opponent);
		Assert.Empty(Object.FindObjectsOfType<CollectableCoinHandler>());
		Player.Wait(1.5f);
		// The new opponent rises, kinematic and low. About 4 s after the crack it is active, and
		// the old one is destroyed.
		Assert.True(Opponent.rigidbody.isKinematic && Opponent.transform.position.y < -6, "rising");
		Player.Wait(2.5f);
		Assert.False(first);
		Assert.False(Opponent.rigidbody.isKinematic);
		Assert.Equal(1 / 20f, Opponent.GetComponentInChildren<EggAIDiveKick>().Difficulty);
		Opponent.rigidbody.velocity = Vector3.up * 10;
		F.KO(Opponent, User);
		Player.Wait(12);
		// Per race the tally is (60 + 20 × index) × cracks, and the total adds 1% with integer
		// division: index 2 gives 100 + 1 = 101, index 0 gives 60 + 0 = 60.
		int reward = (60 + 20 * race.Index) * 1;
		Assert.Equal(Localization.Get(race.RaceType.ToString()) + " x 1", EggPlay.Text("EndlessLabel").Split('\n')[race.Index]);
		Assert.Equal((reward + reward / 100).ToString(), EggPlay.Text("TotalPrice"));
		Assert.True(EggPlay.Shown("NextFightButton"));
	}

	[Fact]
	public void TheTutorialFightShowsItsStepsKeepsEggsAbove5AndItsEndLeadsToARealFight()
	{
		// A first launch with no prefs; after 6 s the tap starts the tutorial fight.
		EggPlay.Start(null, 6);
		EggPlay.Click("TapToContinue", 4);
		EggGuyData egg = UserManager.Instance.ChoosenEggGuy;
		Assert.Equal(0, egg.CurrentHeat); // the tutorial's fight does not heat the egg, the real fight it leads to does
		Assert.Equal(Localization.Get("TutorialJump"), EggPlay.Text("TutorialStep"));
		F.Contact(Opponent, "Ground");
		Player.Wait(2);
		Assert.Equal(Vector3.zero, Opponent.rigidbody.velocity);
		F.Jump();
		Assert.Equal(Localization.Get("TutorialKick"), EggPlay.Text("TutorialStep"));
		F.Jump();
		Assert.Equal(Localization.Get("TutorialHit"), EggPlay.Text("TutorialStep"));
		F.KO(User, Opponent);
		Player.Wait(0.1f);
		// The tutorial keeps the opponent at 5 health even after a KO.
		Assert.Equal(5, Opponent.Health);
		Assert.Equal(Localization.Get("TutorialSuper"), EggPlay.Text("TutorialStep"));
		Player.Wait(1);
		EggPlay.Click("SuperButton", 0.3f);
		Assert.Equal(Localization.Get("TutorialMenu"), EggPlay.Text("TutorialStep"));
		EggPlay.Click("PauseButton");
		Assert.Equal(Localization.Get("AfterTutorialExit"), EggPlay.Text("Question"));
		// Leaving through pause marks the tutorial done. Yes leads to the versus screen and a real
		// fight, which heats the egg by HeatPerEnergy.
		Assert.True(CryptoPlayerPrefsX.GetBool("TutorialDone"));
		EggPlay.Click("YesButton", 0.5f);
		Assert.True(EggPlay.Shown("OpponentName"));
		Player.Wait(4);
		Assert.Equal(EggFightScenes.Game, Application.loadedLevelName);
		Assert.False(TutorialManager.TutorialInAction);
		Assert.Equal(egg.HeatPerEnergy, egg.CurrentHeat);
	}
}
