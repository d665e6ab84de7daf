using System.Collections.Generic;
using Parse;
using UnityEngine;

/// <summary>
/// The player's wallet and choice: gold, energy and the egg chosen to fight with, kept in the prefs.
/// Each change is told to the listeners (the top bar's counters, analytics).
/// </summary>
public class UserManager : Singleton<UserManager>
{
	public static event GameEventManager.GameEvent GoldCountChanged;
	public static event GameEventManager.GameEvent EnergyChanged;
	public static event GameEventManager.GameEvent ChoosenEggChanged;

	public static int GoldCount
	{
		get { return CryptoPlayerPrefs.GetInt("Gold", 0); }
		set { SaveCount("Gold", value, GoldCountChanged); }
	}

	public static int EnergyCount
	{
		get { return CryptoPlayerPrefs.GetInt("Energy", 0); }
		set { SaveCount("Energy", value, EnergyChanged); }
	}

	private static void SaveCount(string key, int value, GameEventManager.GameEvent changed)
	{
		CryptoPlayerPrefs.SetInt(key, value);
		if (changed != null)
		{
			changed();
		}
		CryptoPlayerPrefs.Save();
	}

	// The first egg of the first race until the player chooses one.
	public EggGuyData ChoosenEggGuy
	{
		get
		{
			EggRaceData race = Singleton<EggTypeManager>.Instance.EggRace[CryptoPlayerPrefs.GetInt("ChoosenRace", 0)];
			return race.GuyList[CryptoPlayerPrefs.GetInt("ChoosenEgg", 0)];
		}
		set
		{
			CryptoPlayerPrefs.SetInt("ChoosenRace", value.Race.Index);
			CryptoPlayerPrefs.SetInt("ChoosenEgg", value.indexInRace);
			value.Race.LastChoosenGuyIndex = value.indexInRace;
			if (ChoosenEggChanged != null)
			{
				ChoosenEggChanged();
			}
			CryptoPlayerPrefs.Save();
		}
	}

	// Tells the server that a purchase was taken back, so the player's account loses it there too.
	public void SendRefundToParse(StoreManager.StoreItemObject item)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("productId", item.AppleId);
		parameters.Add("deviceId", SystemInfo.deviceUniqueIdentifier);
		parameters.Add("userId", FacebookManager.ID);
		ParseCloud.CallFunctionAsync<string>("refund", parameters).ContinueWith(t =>
		{
			if (t.Exception != null)
			{
				Debug.LogError("Exception at SendRefundToParse " + t.Exception.InnerException.Message);
			}
		});
	}
}
