// Test helpers: a fresh player on one of the example's scenes, and the last frame's IMGUI draws.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Start boots a new host before loading the scene, so no object survives from the last test.
/// </summary>
static class Play
{
	public static void Start(string scene, float seconds = 0)
	{
		Host.Boot();
		Player.Start(scene);
		// One frame runs so that the scene's scripts have started and drawn before a test reads
		// them.
		Player.Frame();
		if (seconds > 0) Player.Wait(seconds);
	}

	public static List<GUIDraw> Drawn(string kind) => GUI.lastFrame.Where(d => d.kind == kind).ToList();
	public static List<string> Texts(string kind) => Drawn(kind).Select(d => d.text.Trim()).ToList();
	public static List<GUIDraw> Markers(string texture) => Drawn("texture").Where(d => d.texture.name == texture).ToList();
	public static GameObject Find(string name) => GameObject.Find(name);

	/// <summary>Clicks the n-th IMGUI button (from 0) whose caption starts with the text.</summary>
	public static void ClickButton(string caption, int n = 0)
	{
		// ElementAt throws when fewer than n + 1 buttons match.
		var button = Drawn("button").Where(d => d.text.Trim().StartsWith(caption)).ElementAt(n);
		GUI.Click(button.rect.center);
		// The click takes effect on the next frame.
		Player.Frame();
	}
}

/// <summary>Egg Fight from its first scene, as the player starts it (a fresh install: prefs and the game's statics).</summary>
static class EggPlay
{
	/// <summary>Boots, lets `prefs` set what the player has (before the game starts), loads the loading scene and runs `seconds`.</summary>
	public static void Start(System.Action prefs = null, float seconds = 0)
	{
		Host.Boot();
		// The game's statics as a new process has them: no listeners (the last test's scripts are gone), defaults.
		foreach (var f in typeof(ObjManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			.Where(f => typeof(System.Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)) f.SetValue(null, null);
		StoreManager.FirstLunch = false;
		AdManager.SocialShareRate = 3;
		TutorialManager.TutorialInAction = TutorialManager.FromInGameTutorial = false;
		MainMenuHandler.FirstTimeMenu = true;
		typeof(MainMenuHandler).GetProperty("EndlessIsFree").SetValue(null, false);
		MatchManager.CurrentGameMode = MatchManager.GameType.Single;
		// This runs before the loading scene, so the game reads these prefs on its first frame.
		prefs?.Invoke();
		Player.Start(EggFightScenes.Loading);
		Player.Frame();
		if (seconds > 0) Player.Wait(seconds);
	}

	/// <summary>The main menu of a player who has played the tutorial, after the loading bar filled.</summary>
	public static void Menu(System.Action prefs = null) =>
		Start(() => { CryptoPlayerPrefsX.SetBool("TutorialDone", true); prefs?.Invoke(); }, 2.5f);

	/// <summary>Clicks the active NGUI object of that name (it must exist), then runs `seconds`.</summary>
	public static void Click(string name, float seconds = 0)
	{
		Xunit.Assert.True(NGUIHost.Click(name), "nothing to click called " + name);
		// At least one frame step runs, so the click is handled even when no seconds are given.
		Player.Wait(seconds > 0 ? seconds : Player.FrameStep);
	}

	/// <summary>Runs frames until that scene is loaded (at most `seconds`), and not one more.</summary>
	public static void Until(string scene, float seconds = 3)
	{
		// The check comes before each frame, so no frame runs past the load. After `seconds`
		// without the scene, the assert fails.
		for (float t = 0; Application.loadedLevelName != scene && t <= seconds; t += Player.FrameStep) Player.Frame();
		Xunit.Assert.Equal(scene, Application.loadedLevelName);
	}

	public static string Text(string name) => GameObject.Find(name).GetComponent<UILabel>().text;
	public static bool Shown(string name) => GameObject.Find(name) != null;
	public static float Y(string name) => GameObject.Find(name).transform.localPosition.y;
}

/// <summary>Egg Fight's fight ("GameScene01"), loaded as the menu loads it once an egg is chosen.</summary>
static class Fight
{
	public static EggController User => GameManager.Instance.EggControllerUser;
	public static EggController Opponent => GameManager.Instance.EggControllerOpponent;

	/// <summary>The menu (with `prefs`), then the fight in `mode`, run until the eggs are under control.</summary>
	public static void Start(System.Action prefs = null, MatchManager.GameType mode = MatchManager.GameType.Single)
	{
		EggPlay.Menu(prefs);
		MatchManager.CurrentGameMode = mode;
		// The fight scene is loaded directly, past the menu's egg choice.
		Application.LoadLevel(EggFightScenes.Game);
		Control();
	}

	/// <summary>Runs until control starts (3.5 s); empties the AI's super bar (full at a round's start) so that it keeps its power.</summary>
	public static void Control()
	{
		Player.Wait(3.5f);
		Opponent.SuperComboFillPercent = 0;
	}

	/// <summary>
	/// Two frame steps run so that the tap is seen and acted on.
	/// </summary>
	public static void Tap(float x, float y) { Input.Tap(x, y); Player.Wait(2 * Player.FrameStep); }
	public static void Tap(Vector3 world) { Vector3 s = Camera.main.WorldToScreenPoint(world); Tap(s.x, s.y); }
	/// <summary>The user's egg jumps (a tap in the middle): it flies fast enough to hurt.</summary>
	public static void Jump() { Tap(512, 300); Player.Wait(0.3f); }

	/// <summary>`a` (upright at the origin, after a dive of `dive`) meets `b` with its head; the contact is `angle` degrees
	/// from `b`'s top. Returns the health `b` lost.</summary>
	public static float Hit(EggController a, EggController b, float angle, float dive = 0)
	{
		a.transform.position = Vector3.zero;
		a.transform.rotation = b.transform.rotation = Quaternion.identity;
		a.SetFlyLocation(Vector3.down * dive);
		float r = angle * Mathf.Deg2Rad, before = b.Health;
		// b's centre sits one unit above the contact point. At 180° it is at (0, 2, 0), straight
		// above a; at 90° it is at (−1, 1, 0).
		b.transform.position = Vector3.up - new Vector3(Mathf.Sin(r), Mathf.Cos(r), 0);
		Player.Collide(a.gameObject, b.gameObject, Vector3.up);
		Player.Frame();
		return before - b.Health;
	}

	/// <summary>`a` kicks `b` from below with its longest dive until `b` breaks.</summary>
	public static void KO(EggController a, EggController b)
	{
		// This makes at most 20 hits and stops once b's health is 1 or less.
		for (int i = 0; i < 20 && b.Health > 1; i++) Hit(a, b, 180, 14);
	}

	public static void Contact(EggController egg, string with) => Player.Collide(egg.gameObject, GameObject.Find(with), egg.transform.position);
	public static string Picture => GameObject.Find("FightPicture").GetComponent<UI2DSprite>().sprite2D.name;
}
