// The host's part: what the Unity player does around the game's scripts. It builds the scenes in code
// (scene files are not written), runs frames and turns command lines into input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
	/// <summary>A fresh player with every scene of both games registered.</summary>
	public static void Boot()
	{
		Player.Reset();
		EggFightScenes.Register();
		HudScenes.Register();
		// EGGFIGHT_IOS_VERSION (e.g. 7): the device is an iPhone on that iOS (local multiplayer needs 7 or later).
		string ios = Environment.GetEnvironmentVariable("EGGFIGHT_IOS_VERSION");
		Application.platform = string.IsNullOrEmpty(ios) ? RuntimePlatform.LinuxPlayer : RuntimePlatform.IPhonePlayer;
		SystemInfo.operatingSystem = string.IsNullOrEmpty(ios) ? Environment.OSVersion.ToString() : "iPhone OS " + ios + (ios.Contains('.') ? "" : ".0");
		// EGGFIGHT_PREFS (a file): the prefs kept between runs, as on a phone; unset, each run is a first launch.
		PlayerPrefs.file = Environment.GetEnvironmentVariable("EGGFIGHT_PREFS");
		PlayerPrefs.Load();
	}

	public static void Main(string[] args)
	{
		Boot();
		Player.Start(args.Length > 0 ? args[0] : "01 MainMenu");
		Player.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Execute(line);
		}
		Player.SendToAll("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	/// <summary>Runs one command line (see README).</summary>
	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait": Player.Wait(Float(rest)); break;
			case "click": Click(rest); break;
			case "tap":
				string[] xy = rest.Split(' ');
				Input.Tap(Float(xy[0]), Float(xy[1]));
				Player.Wait(2 * Player.FrameStep);
				break;
			case "key": Input.PressKey(Enum.Parse<KeyCode>(rest)); Player.Frame(); break;
			case "collide":
			case "separate":
				string[] c = Words(rest);
				Vector3 at = c.Length > 3 ? new Vector3(Float(c[2]), Float(c[3]), 0) : Vector3.zero;
				if (!Player.Collide(GameObject.Find(c[0]), GameObject.Find(c[1]), at, words[0] == "separate")) Console.WriteLine("nothing called " + c[0] + " or " + c[1]);
				Player.Frame();
				break;
			case "move":
				string[] m = Words(rest);
				GameObject moved = GameObject.Find(m[0]);
				if (moved == null) { Console.WriteLine("nothing called " + m[0]); break; }
				moved.transform.position = new Vector3(Float(m[1]), Float(m[2]), moved.transform.position.z);
				Player.Frame();
				break;
			case "pause": Player.SendToAll("OnApplicationPause", bool.Parse(rest)); Player.Frame(); break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	/// <summary>The words of a command, a quoted name ("Egg Player") as one.</summary>
	static string[] Words(string s) => System.Text.RegularExpressions.Regex.Matches(s, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();

	/// <summary>Clicks the active NGUI object called NAME, else the IMGUI button whose caption is (or starts with)
	/// the name, as drawn in the last frame.</summary>
	public static bool Click(string name)
	{
		if (NGUIHost.Click(name)) { Player.Frame(); return true; }
		var buttons = GUI.lastFrame.Where(d => d.kind == "button" && d.text != null).ToList();
		var button = buttons.FirstOrDefault(d => d.text.Trim() == name) ?? buttons.FirstOrDefault(d => d.text.Trim().StartsWith(name));
		if (button == null) { Console.WriteLine("nothing to click called " + name); return false; }
		GUI.Click(button.rect.center);
		Player.Frame();
		return true;
	}

	/// <summary>The visible labels and buttons, and the last frame's IMGUI draws.</summary>
	public static string Show()
	{
		var text = new StringWriter();
		foreach (var line in NGUIHost.Show().Split('\n', StringSplitOptions.RemoveEmptyEntries)) text.WriteLine("  " + line);
		foreach (var d in GUI.lastFrame) text.WriteLine("  " + d);
		return text.ToString();
	}
}
