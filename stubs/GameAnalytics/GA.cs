// Stand-in for GameAnalytics (legacy GA): keeps every design, business and error event it is sent in GA.Events; sends nothing.
using System.Collections.Generic;

/// <summary>One event sent to GA: Category is "Design", "Business" or "Error"; Id is the event id (the message for errors).</summary>
public sealed record GAEvent(string Category, string Id, string Currency = null, int Amount = 0, GA_Error.SeverityType? Severity = null);

public static class GA
{
	public static readonly List<GAEvent> Events = new List<GAEvent>();
	public static readonly GA_Settings SettingsGA = new GA_Settings();
	public static readonly GA_API API = new GA_API();

	static GA() { UnityEngine.Player.ResetHooks += () => { Events.Clear(); SettingsGA.Build = null; }; }
}

public class GA_Settings { public string Build; }

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_Business Business = new GA_Business();
	public readonly GA_Error Error = new GA_Error();
}

public class GA_Design
{
	public void NewEvent(string eventName) => GA.Events.Add(new GAEvent("Design", eventName));
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount) => GA.Events.Add(new GAEvent("Business", eventName, currency, amount));
}

public class GA_Error
{
	public enum SeverityType { critical }
	public void NewEvent(SeverityType severity, string message) => GA.Events.Add(new GAEvent("Error", message, Severity: severity));
}
