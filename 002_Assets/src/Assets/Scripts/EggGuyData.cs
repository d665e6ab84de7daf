/*
 * Holds one egg's data: level requirement, price and texture, stats derived from its tier and
 * race, and persisted bought and heat state. Heat lives in CryptoPlayerPrefs under keys built from
 * the race index and index in race, together with a timestamp, and decays in whole energy steps as
 * time passes. Init must run after Race and indexInRace are set, as EggTypeManager.Start does,
 * before stats or heat are read.
 */
using System;
using UnityEngine;

[Serializable]
public class EggGuyData
{
    public GameEventManager.GameEvent EggHeatChanged;

    public int MinLvlRequared;
    private object _race;
    public EggRaceData Race{ get { return _race as EggRaceData; } set { _race = value; } }

    public int indexInRace { get; set; }
    public int indexAll { get; set; }
    public string TextureResourceName;
    private float MinsPerEnergy;
    private Texture loadedImage;

    public Texture EggTexture
    {
        get
        {
            if (loadedImage == null)
            {
                // Loaded lazily and cached; a failed load leaves null, so it is retried on the
                // next access.
                loadedImage = Resources.Load<Texture>(TextureResourceName);
            }
            return loadedImage;
        }
    }

    public int Tier { get; private set; }
    public int Jump { get; private set; }
    public int Damage { get; private set; }
    public int Armor { get; private set; }
    public float HeatPerEnergy { get; private set; }
    public Color TailEffectColor;
    /// <summary>
    /// -1 lets Init compute the tier; any other value is used as the tier directly.
    /// </summary>
    public int TierOverLoad = -1;
    public int Price;

	public float CurrentHeat{
        get {
            // Stored heat is not decayed in place; each read recomputes from the saved value and
            // the time of the last write.
            var prefix = "Engy" + Race.Index + "-" + indexInRace;
            var currentHeat = Mathf.Clamp01(CryptoPlayerPrefs.GetFloat(prefix+"c"));
            if (currentHeat == 0)
            {
                return 0;
            }
            var eggTime = CryptoPlayerPrefs.GetInt(prefix + "t");

            var minFromCool = (StoreManager.GetIntFakeEpoch() - eggTime) / 60.0f;
            // Decay in whole steps: with CoolEnergyCount 4 and 60 minutes for a full fill, each 15
            // minutes removes 0.25, so 0.75 after 40 minutes reads 0.25.
            currentHeat -= HeatPerEnergy * (int)(minFromCool / MinsPerEnergy);

            if (currentHeat <= 0)
            {
                // Writing 0 through the setter also resets the timestamp and raises
                // EggHeatChanged.
                CurrentHeat = 0;
                return 0;
            }
            return currentHeat;
        }
        set
        {
            var prefix = "Engy" + Race.Index + "-" + indexInRace;
            // The timestamp is in seconds, as the getter divides elapsed time by 60 to get
            // minutes.
            CryptoPlayerPrefs.SetInt(prefix + "t", StoreManager.GetIntFakeEpoch());
            CryptoPlayerPrefs.SetFloat(prefix + "c", Mathf.Clamp01(value));
            if (EggHeatChanged != null)
            {
                EggHeatChanged();
            }
        }
    }

    public bool isUnlocked
    {
        get { return ObjManager.CurrentLevel >= MinLvlRequared; }
    }


    public bool isBought
    {
        // DemoMode makes every egg read as bought without touching storage.
        get { return EggTypeManager.DemoMode || CryptoPlayerPrefsX.GetBool("EggBought" + Race.Index + "-" + indexInRace); }
        set
        {
            CryptoPlayerPrefsX.SetBool("EggBought" + Race.Index + "-" + indexInRace, value);
            CryptoPlayerPrefs.Save();
        }
    }

    public bool isCool
    {
        // True when there is room for at least one more step; with HeatPerEnergy 0.25 heat must be
        // below 0.75.
        get { return CurrentHeat < (1 - HeatPerEnergy); }
    }

	public float GetRemainingMinsToCool(){
		var prefix = "Engy" + Race.Index + "-" + indexInRace;
		var savedHeat = CryptoPlayerPrefs.GetFloat (prefix + "c");
		// Linear estimate from the saved heat, unlike the stepped getter, and it goes negative
		// once enough time has passed; saved 0.5, 60 minutes for a full fill and 10 elapsed give
		// 20.
		var remainningCool = (Race.MinutesNeededForFullFill * savedHeat);
		var eggTime = CryptoPlayerPrefs.GetInt (prefix + "t");
		var minFromCool = (StoreManager.GetIntFakeEpoch () - eggTime) / 60.0f;
		return remainningCool - minFromCool;
	}



    public void Init()
    {
        if (TierOverLoad != -1)
        {
            Tier = TierOverLoad;
        }
        else
        {
            // Race index 2 gives base 10: egg 0 gets 9, egg 1 gets 11, egg 3 gets 15; race 0 egg 0
            // stays 0.
            Tier = Race.Index * 5;
            if (indexInRace == 0)
            {
                if (Tier != 0)
                {
                    Tier--;
                }

            }
            else
            {
                Tier += indexInRace + (indexInRace >= 3 ? 2 : 0);
            }
        }
        // Each tier adds 10 percent: tier 15 gives 2.5, so race Jump 10 becomes 25 after
        // truncation to int.
        Jump = (int)(GetTierMultiplier() * (Race.Jump));
        Damage = (int)(GetTierMultiplier() * (Race.Damage));
        Armor = (int)(GetTierMultiplier() * (Race.Armor));

        HeatPerEnergy = 1f / Race.CoolEnergyCount;
        MinsPerEnergy = (float)Race.MinutesNeededForFullFill / Race.CoolEnergyCount;
    }

    /// <summary>
    /// Analytics events use this text as the egg's name.
    /// </summary>
    public override string ToString()
    {
        return Race.RaceType + " No " + indexInRace;
    }

    private float GetTierMultiplier()
    {
        return 1 + (Tier * 0.1f);
    }
}
