// Stand-in for the Flurry Android plugin (Prime31 style): keeps the session, age and every event it is sent in FlurryAndroid.Events; sends nothing.
using System.Collections.Generic;

/// <summary>One Flurry call: a logged event (Timed when started as timed) or the end of a timed one (Ended).</summary>
public sealed record FlurryEvent(string Name, Dictionary<string, string> Parameters, bool Timed, bool Ended);

public static class FlurryAndroid
{
	public static readonly List<FlurryEvent> Events = new List<FlurryEvent>();
	public static string SessionApiKey { get; private set; }
	public static int Age { get; private set; }

	static FlurryAndroid() { UnityEngine.Player.ResetHooks += () => { Events.Clear(); SessionApiKey = null; Age = 0; }; }

	public static void onStartSession(string apiKey, bool initializeInAppPurchaseReporting, bool enableTestAds) => SessionApiKey = apiKey;
	public static void setAge(int age) => Age = age;

	public static void logEvent(string eventName, bool isTimed) => Events.Add(new FlurryEvent(eventName, null, isTimed, false));
	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) =>
		Events.Add(new FlurryEvent(eventName, parameters, isTimed, false));

	public static void endTimedEvent(string eventName) => Events.Add(new FlurryEvent(eventName, null, true, true));
	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) => Events.Add(new FlurryEvent(eventName, parameters, true, true));
}
