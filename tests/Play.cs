// Test helpers: a fresh player on one of the example's scenes, and the last frame's IMGUI draws.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static void Start(string scene, float seconds = 0)
	{
		Host.Boot();
		Player.Start(scene);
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
		var button = Drawn("button").Where(d => d.text.Trim().StartsWith(caption)).ElementAt(n);
		GUI.Click(button.rect.center);
		Player.Frame();
	}
}
