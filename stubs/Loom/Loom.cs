// Working replacement for Loom (the main-thread dispatcher): actions queued from any thread run on the frame loop at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Loom
{
	static readonly List<Action> queue = new List<Action>();

	static Loom()
	{
		Player.FrameHooks += Run;
		Player.ResetHooks += () => { lock (queue) queue.Clear(); };
	}

	public static void QueueOnMainThread(Action action)
	{
		lock (queue) queue.Add(action);
	}

	static void Run()
	{
		Action[] now;
		lock (queue) { now = queue.ToArray(); queue.Clear(); }
		foreach (var action in now) action();
	}
}
