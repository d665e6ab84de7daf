// Egg Fight (002): local multiplayer. This run's game plays one side; the other device is a second GameCenter
// match in this process that speaks NetworkManager's own message format (first byte the message code).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// One side is the game under test; the other is a GameCenterMatch peer in this process, and each
/// test connects again from a fresh menu.
/// </summary>
public class EggMultiplayerTests : IDisposable
{
	GameCenterMatch peer;
	readonly List<byte[]> got = new List<byte[]>();

	public EggMultiplayerTests()
	{
		// Only the port number is kept. The listener stops at once so that GameCenterMatch can
		// bind the same loopback port.
		var free = new TcpListener(IPAddress.Loopback, 0); // a port of its own, away from other runs
		free.Start();
		Environment.SetEnvironmentVariable(GameCenterMatch.PortVariable, ((IPEndPoint)free.LocalEndpoint).Port.ToString());
		free.Stop();
		Environment.SetEnvironmentVariable("EGGFIGHT_IOS_VERSION", "7");
	}

	public void Dispose()
	{
		// Disconnecting first leaves no live peer for the next test. Both variables are cleared so
		// that later tests see them unset.
		NetworkManager.DisconnectFromPeers();
		Environment.SetEnvironmentVariable("EGGFIGHT_IOS_VERSION", null);
		Environment.SetEnvironmentVariable(GameCenterMatch.PortVariable, null);
	}

	/// <summary>A message: the code, then ints, floats and strings as NetworkManager packs them.</summary>
	static byte[] Msg(byte code, params object[] values) => new[] { code }.Concat(values.SelectMany(v =>
		v is int i ? BitConverter.GetBytes(i) : v is float f ? BitConverter.GetBytes(f) : NetworkManager.GetBytes((string)v))).ToArray();
	void Send(params byte[][] messages) { foreach (var m in messages) peer.SendData(m, true); Player.Wait(0.05f); }
	/// <summary>
	/// Distinct keeps each code where it first arrived, so the lists asserted below are in
	/// first-sent order.
	/// </summary>
	List<byte> Codes() => got.Select(m => m[0]).Where(c => c != 2 && c != 22 && c != 23).Distinct().ToList(); // 6 and 9 are sent twice

	/// <summary>Menu, Multiplayer: the peer is found and sends its profile; it looked first (the later one is master) unless `gameMaster` is false.</summary>
	void Connect(bool gameMaster = true)
	{
		EggPlay.Menu();
		Multiplayer();
		// Message 11 holds this side's call time as an int at byte 1. The peer answers one below
		// or one above it, so the two times never tie and the later one decides the master.
		int time = BitConverter.ToInt32(got.First(m => m[0] == 11), 1);
		// The profile goes in the same order this side sends its own: call time, name, level,
		// device id.
		Send(Msg(11, gameMaster ? time - 1 : time + 1), Msg(3, "Peer Player"), Msg(4, 12), Msg(10, "peer-device"));
	}

	void Multiplayer()
	{
		// One test calls this twice, so the list is cleared; indexes and Codes then see only this
		// connection's messages.
		got.Clear();
		EggPlay.Click("LoginGuest", 1);
		peer = GameCenterMatch.Find();
		// The handler is subscribed before the click, so messages sent right after connecting are
		// kept.
		peer.DataReceived += got.Add;
		EggPlay.Click("PlayMultiplayerButton");
		// This waits at most 64 frames. A connection that never comes fails the asserts that
		// follow, not this loop.
		for (int n = 0; n < 64 && !NetworkManager.IsConnectedToPeer; n++) Player.Frame();
		Player.Wait(0.05f);
	}

	[Fact]
	public void MultiplayerFindsThePeerExchangesProfilesAndChoosesTheMaster()
	{
		Connect();
		Assert.Equal(MainMenuHandler.MenuStages.RaceSelect, MainMenuHandler.Instance.CurrentStage);
		Assert.Equal(new byte[] { 11, 3, 4, 10 }, Codes()); // call time, name, level, device id (the picture is the default)
		// got[1] to got[3] are the name, level and device id only while they arrive first, in that
		// order.
		Assert.Equal("Guest", NetworkManager.GetString(got[1], 1));
		Assert.Equal(1, BitConverter.ToInt32(got[2], 1));
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, NetworkManager.GetString(got[3], 1));
		Assert.Contains(got, m => m[0] == 22); // the clock sync starts

		var opponent = OpponentManager.Instance.CurrentOpponent;
		Assert.Equal(("Peer Player", 12), (opponent.FullName, opponent.Level));
		Assert.Equal("peer-device", NetworkManager.Instance.OpponentDeviceId);
		Assert.True(NetworkManager.IsMasterClient); // it looked last
	}

	[Fact]
	public void ThePeersFightStartsTheTopBarTimerAndTheGameStartsByItself()
	{
		Connect();
		Send(Msg(6, 1, 0)); // the peer's Fight: its egg
		Assert.Equal("Duck No 0", OpponentManager.Instance.CurrentOpponent.OpponentEggGuy.ToString());
		Assert.Equal("Starting in 10 secs", EggPlay.Text("MultiTimerLabel"));
		Player.Wait(10);
		var ready = got.Last(m => m[0] == 6); // by itself: its own egg
		// Message 6 holds two ints, at bytes 1 and 5.
		Assert.Equal((0, 0), (BitConverter.ToInt32(ready, 1), BitConverter.ToInt32(ready, 5)));
		Assert.Equal("Peer Player", EggPlay.Text("OpponentName"));
		EggPlay.Until(EggFightScenes.Game);
	}

	static EggController User => GameManager.Instance.EggControllerUser;
	static EggController Opponent => GameManager.Instance.EggControllerOpponent;

	/// <summary>Both Fight: the versus screen, then the fight scene; the peer (the master unless `gameMaster`) is ready too.</summary>
	void Fight(bool gameMaster)
	{
		Connect(gameMaster);
		EggPlay.Click("Chicken", 1.5f);
		EggPlay.Click("FightButton");
		Send(Msg(6, 1, 0));
		EggPlay.Until(EggFightScenes.Game);
		Player.Wait(0.1f);
		Send(Msg(9, 7f)); // its clock: the master's picks the map
	}

	[Fact]
	public void TheFightStartsTogetherAndItsMovesReachTheOtherSideMirrored()
	{
		Fight(gameMaster: false);
		Assert.Equal(new byte[] { 11, 3, 4, 10, 6, 9 }, Codes());
		// A clock of 7 picks map 7 modulo the map count, so with fewer than eight maps it wraps.
		Assert.Equal(7 % MapManager.Instance.MapList.Length, MapManager.Instance.NetworkPreset); // the master's map
		Assert.False(GameManager.GameInProgress);
		Player.Wait(3.5f); // both ready: 3.5 s of game time to go
		Assert.True(GameManager.GameInProgress);
		AdManager.internetAvailable = true; // online: the exit question counts down
		Send(new byte[] { 19, 1 }); // the peer pauses: the exit question shows here too
		Assert.True(YesNoHandle.Instance.IsInvoking("CheckExitTime"));
		Send(new byte[] { 19, 0 }); // the peer plays on: the question and its countdown go
		Assert.False(YesNoHandle.PopUpActive || YesNoHandle.Instance.IsInvoking("CheckExitTime"));
		Input.Tap(512, 300);
		Player.Wait(0.1f);
		Assert.Contains(got, m => m[0] == 0); // its jump

		// The peer's dive, position, the health it left this egg, its super fill: seen mirrored.
		Send(Msg(0, 0.25f), Msg(2, 1f, 2f, 10f, 99f), Msg(7, 10f), Msg(8, 0.5f));
		Assert.Equal(EggController.EggState.OnAirAfterFirstJump, Opponent.currentEggState);
		Assert.Equal(10, User.Health);
		Assert.InRange(Opponent.SuperComboFillPercent, 0.5f, 0.51f);
		Player.Wait(1);
		// The peer sent x = 1. Mirrored, it is near −1 after a second of movement.
		Assert.InRange(Opponent.transform.position.x, -1.3f, -0.7f);
		Assert.Contains(got, m => m[0] == 2); // this side's position, now that the peer is heard
		Send(Msg(1), Msg(13, 2f, 3f)); // its super power (the duck's) and a touch of it
		Assert.Equal("Duck Storm!", EggPlay.Text("FightLabel"));
		// The peer's touch at x = 2 lands at x = −2 on this side.
		Assert.Equal(-2, UnityEngine.Object.FindObjectOfType<DuckTargetObject>().transform.position.x);
		Send(Msg(15, 30f), new byte[] { 16, 2 }); // the master's timer, and its round: won by KO
		// The peer sent 30. The lower bound leaves room for the timer to count down in the frame
		// after.
		Assert.InRange(GameManager.TimeReaminingForEndOfRound, 29.9f, 30);
		Assert.Equal(1, MatchManager.Instance.Player2WinCount);
		Assert.False(GameManager.GameInProgress);
	}

	/// <summary>The master (the peer) gives this side both rounds of the match: the end screen shows. The second round's
	/// scene sends its ready again, with the master's clock at 8 s: the map of the match that follows.</summary>
	void WinMatch()
	{
		for (int round = 0; round < 2; round++)
		{
			// 3.6 s is past the 3.5 s before control starts. The 4.1 s after the result lets the
			// next round's scene load.
			Player.Wait(3.6f);
			// Only the second round's clock (8) is sent here, and it is the map checked after the
			// match.
			if (round == 1) Send(Msg(9, 8f));
			Send(new byte[] { 16, 3 }); // the master: this side won the round by KO
			Player.Wait(4.1f);
		}
		Assert.True(EggPlay.Shown("EndGamePanel"));
	}

	[Fact]
	public void AfterTheMatchNextFightAsksMainMenuTakesBackAndAQuitResetsWithItsNotice()
	{
		Fight(gameMaster: false);
		// This is set before the match ends so that the end screen has its Next Fight button.
		CryptoPlayerPrefs.SetInt("Level", 2); // Next Fight shows from level 2
		WinMatch();
		Assert.True(MatchManager.Instance.PerfectFinish); // the master's result 3: this side won by KO, untouched
		got.Clear();
		Player.Wait(6); // the tally
		Assert.Equal(8 % MapManager.Instance.MapList.Length, MapManager.Instance.NetworkPreset); // the master's last pick
		EggPlay.Click("NextFightButton", 0.1f); // this side asks: its egg, then the peer's answer starts the fight
		Assert.Equal(new byte[] { 17, 6 }, Codes());
		Send(Msg(6, 1, 0));
		Assert.Equal("Peer Player", EggPlay.Text("OpponentName"));
		Player.Wait(2.1f); // the versus screen, then the next match's fight scene
		Send(Msg(9, 9f));
		Player.Wait(3.5f);
		Assert.True(GameManager.GameInProgress && MatchManager.Instance.Player1WinCount == 0);
		WinMatch();
		got.Clear();
		Send(Msg(17)); // the peer's Next Fight: this side is ready with its egg, the versus screen shows
		Assert.Equal(new byte[] { 6 }, Codes());
		Assert.True(EggPlay.Shown("Versus"));
		Send(Msg(21)); // the peer's Main Menu: a new game from the race cards, the peer's Fight counts down here
		Assert.Equal(EggFightScenes.Menu, Application.loadedLevelName);
		Assert.True(NetworkManager.IsConnectedToPeer);
		Send(Msg(6, 1, 0));
		Assert.Equal("Starting in 10 secs", EggPlay.Text("MultiTimerLabel"));
		Send(Msg(20)); // the peer quits: its notice
		Assert.False(NetworkManager.IsConnectedToPeer);
		Assert.Equal(MainMenuHandler.MenuStages.Start, MainMenuHandler.Instance.CurrentStage);
		peer.Disconnect();
		Multiplayer(); // found again, the peer goes with no notice: the same
		Assert.Equal(MainMenuHandler.MenuStages.RaceSelect, MainMenuHandler.Instance.CurrentStage);
		peer.Disconnect();
		Player.Wait(0.1f);
		Assert.False(NetworkManager.IsConnectedToPeer);
		Assert.Equal(MainMenuHandler.MenuStages.Start, MainMenuHandler.Instance.CurrentStage);
	}

	[Fact]
	public void ThePeersNextFightWithAFullHotEggAndNoEnergyWaitsForTheEnergyStore()
	{
		Fight(gameMaster: false);
		UserManager.Instance.ChoosenEggGuy.CurrentHeat = 1;
		WinMatch();
		got.Clear();
		Send(Msg(17));
		Assert.True(EggPlay.Shown("StorePanel") && !EggPlay.Shown("Versus"));
		Assert.Empty(Codes()); // not ready before it pays
		EggPlay.Click("StoreClose", 0.1f); // it does not: back to the main page
		Assert.Equal(EggFightScenes.Menu, Application.loadedLevelName);
		Assert.False(NetworkManager.IsConnectedToPeer);
	}
}
