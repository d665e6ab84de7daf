// Stand-in for the Facebook SDK (FB): initialises, is never logged in; login, share, requests and Graph API calls are refused (FBResult.Error).
using System.Collections.Generic;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

/// <summary>What a Facebook call answers: Error is set when it failed; Text is the JSON body; Texture a fetched picture.</summary>
public class FBResult
{
	public FBResult(string text, string error) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

public static class FB
{
	/// <summary>Every request the game made, in order ("Init", "Login email", "API /me", "Feed", ...), for tests.</summary>
	public static readonly List<string> Requests = new List<string>();
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn => false;
	public static string UserId => "";
	public static string AccessToken => "";

	static FB() { Player.ResetHooks += () => { Requests.Clear(); IsInitialized = false; }; }

	static void Refuse(string request, FacebookDelegate callback)
	{
		Requests.Add(request);
		callback?.Invoke(new FBResult("", "Facebook is not available: " + request + " refused"));
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		Requests.Add("Init");
		IsInitialized = true;
		onInitComplete?.Invoke();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null) => Refuse("Login " + scope, callback);
	public static void Logout() => Requests.Add("Logout");

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) =>
		Refuse("API " + query, callback);

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null) => Refuse("Feed", callback);

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null) => Refuse("AppRequest", callback);

	public static class AppEvents
	{
		public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null) =>
			Requests.Add("LogPurchase " + logPurchase + " " + currency);
	}
}

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}
