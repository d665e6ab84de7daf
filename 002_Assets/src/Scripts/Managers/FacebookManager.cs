using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// The player's social side: the game's language, the Facebook login and profile (id, name, age, picture),
/// the shares of the end screen and the store's free items that a share or an invite pays for.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	private const string GameLink = "https://itunes.apple.com/app/id000000000";
	private const string ShareText = "I'm cracking eggs in Egg Fight! Can you beat me?";

	public static event GameEventManager.GameEvent LanguageChanged;
	public static event GameEventManager.GameEvent FullNameReceived;
	public static event GameEventManager.GameEvent FacebookInfoReceived;
	public static event GameEventManager.GameEvent FacebookShared;
	public static event GameEventManager.GameEvent TwitterShared;

	public Texture2D DefaultProfilePic;

	public static string ID { get; private set; }
	public static int MinAge { get; private set; }
	public static Texture2D ProfilePic { get; private set; }

	private static string fullName;

	// Until Facebook tells the name, the player is a guest.
	public static string FullName
	{
		get { return fullName ?? Localization.Get("Guest"); }
	}

	private static SystemLanguage languageToUse = SystemLanguage.English;

	public static SystemLanguage LanguageToUse
	{
		get { return languageToUse; }
		set
		{
			languageToUse = value;
			Localization.language = value.ToString();
			PlayerPrefs.SetInt("Language", (int)value);
			if (LanguageChanged != null)
			{
				LanguageChanged();
			}
		}
	}

	public static bool ShouldShowLoginScreen
	{
		get { return !FB.IsLoggedIn; }
	}

	private void Start()
	{
		languageToUse = (SystemLanguage)PlayerPrefs.GetInt("Language", (int)SystemLanguage.English);
		Localization.language = languageToUse.ToString();
		ProfilePic = DefaultProfilePic;
		FB.Init(OnInitComplete);
	}

	private void OnInitComplete()
	{
		if (FB.IsLoggedIn)
		{
			LoadProfile();
		}
	}

	public void LoginWithFacebook()
	{
		FB.Login("public_profile,user_friends", result =>
		{
			if (FB.IsLoggedIn)
			{
				LoadProfile();
			}
			else
			{
				Debug.Log("Facebook login failed: " + result.Error);
			}
		});
	}

	private void LoadProfile()
	{
		FB.API("/me?fields=id,name,age_range", Facebook.HttpMethod.GET, result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				return;
			}
			Dictionary<string, object> me = (Dictionary<string, object>)Json.Deserialize(result.Text);
			ID = (string)me["id"];
			fullName = (string)me["name"];
			if (me.ContainsKey("age_range"))
			{
				MinAge = Convert.ToInt32(((Dictionary<string, object>)me["age_range"])["min"]);
			}
			if (FullNameReceived != null)
			{
				FullNameReceived();
			}
			if (FacebookInfoReceived != null)
			{
				FacebookInfoReceived();
			}
		});
		FB.API("/me/picture?type=large", Facebook.HttpMethod.GET, result =>
		{
			if (result.Texture != null)
			{
				ProfilePic = result.Texture;
			}
		});
	}

	public string GetShortName()
	{
		return FullName.Split(' ')[0];
	}

	public void SharePostOnFacebook()
	{
		Share(null, false);
	}

	public void SharePostOnTwitter()
	{
		Share(null, true);
	}

	// A free store item: a Facebook or Twitter share, or a Facebook invite of friends, pays its gold or energy.
	public void MakeASocialBuy(StoreManager.StoreItemObject item)
	{
		if (item.Sponsor == StoreManager.StoreItemObject.SponsorType.FacebookFriend)
		{
			FB.AppRequest(ShareText, title: "Egg Fight", callback: result =>
			{
				if (string.IsNullOrEmpty(result.Error))
				{
					GiveSocialReward(item);
				}
			});
		}
		else
		{
			Share(item, item.Sponsor == StoreManager.StoreItemObject.SponsorType.Twitter);
		}
	}

	// The game has no Twitter client of its own: both shares go out through the Facebook share dialog.
	private void Share(StoreManager.StoreItemObject item, bool forTwitter)
	{
		FB.Feed(link: GameLink, linkName: "Egg Fight", linkDescription: ShareText, callback: result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("Share failed: " + result.Error);
				return;
			}
			if (item != null)
			{
				GiveSocialReward(item);
			}
			if (forTwitter)
			{
				if (TwitterShared != null)
				{
					TwitterShared();
				}
			}
			else if (FacebookShared != null)
			{
				FacebookShared();
			}
		});
	}

	// The item can be had again after AdManager.SocialShareRate days (setting Available stamps the time).
	private void GiveSocialReward(StoreManager.StoreItemObject item)
	{
		item.Available = false;
		if (item.Type == StoreManager.StoreItemObject.StoreItemType.GoldPack)
		{
			UserManager.GoldCount += item.Amonth;
		}
		else
		{
			UserManager.EnergyCount += item.Amonth;
		}
	}
}
