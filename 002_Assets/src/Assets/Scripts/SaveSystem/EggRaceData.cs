/*
 * Holds one race's serializable egg settings, including stats, models, sounds and store details.
 * It also lazily loads the profile texture and hands out attack sounds in rotation. Purchase and
 * last-chosen-guy state are stored per race through CryptoPlayerPrefs under keys built from Index.
 */
using UnityEngine;

[System.Serializable]
public class EggRaceData
{
    public int MinutesNeededForFullFill;
    //Количество дополнительной энергии для того чтобы остудить яйцо
    public int EnergyNeededToClean;
    //Стоимость либо премиальная
    public int Price;
    //Индекс расы
    public int Index;
    public RaceTypes RaceType;

    public float Weight;
    //Броня
    public int Armor;
    public int Jump;
    //Общий урон
    public int Damage;


    //Модели Яиц
    public GameObject ModelBreaking;
    public GameObject ModelFull;

    public GameObject FlyEffect;

    public float YAdjustmentInCard;

    public bool InAppOnly;
    public string RacePackStoreID;

    public string RaceProfileImageName;
    

    //Экземпляры яиц
    public EggGuyData[] GuyList;
    public AudioClip[] SoundList;   

    private int lastPlayedAttackSound;
    /// <summary>
    /// Returns clips in order and wraps to the start after the last one, so with three clips
    /// successive calls give 0, 1, 2, 0.
    /// </summary>
    public AudioClip GetAttackSound()
    {
        if (lastPlayedAttackSound>=SoundList.Length)
        {
            lastPlayedAttackSound = 0;
        }
        return SoundList[lastPlayedAttackSound++];
    }

    private Texture loadedImage;
    public Texture RaceProfileImage
    {
        get
        {
            // Loads from Resources on first access and caches the texture, so a null result is
            // retried on the next read.
            if (loadedImage==null)
            {
                loadedImage = Resources.Load<Texture>(RaceProfileImageName);
            }
            return loadedImage;
        }
    }

    public int MinLvlRequared;

    //Number of extra energy the egg needs to cool
    public int  CoolEnergyCount{
        get
        {
            return 3;
        }
    }

    public bool isUnlocked
    {
        get
        {
            // A race unlocks once the current level reaches the requirement, so a requirement of 5
            // unlocks at level 5.
            return ObjManager.CurrentLevel >= MinLvlRequared;
        }
    }

    public bool isBought
    {
        get
        {
            // Demo mode reports every race as bought without reading stored prefs.
            if (EggTypeManager.DemoMode == true) return true;

            // The key appends Index, so race 2 reads "RaceBought2", and it defaults to not bought.
            return CryptoPlayerPrefsX.GetBool("RaceBought" + Index,false);
        }
        set
        {
            CryptoPlayerPrefsX.SetBool("RaceBought" + Index, value);
            // Saves immediately, while the LastChoosenGuyIndex setter leaves saving to a later
            // call.
            CryptoPlayerPrefs.Save();
        }
    }

    public int LastChoosenGuyIndex
    {
        get
        {
            // Falls back to guy 0 when nothing has been stored for this race.
            return CryptoPlayerPrefs.GetInt("RaceLastEggI" + Index, 0);
        }
        set
        {
            CryptoPlayerPrefs.SetInt("RaceLastEggI" + Index, value);
        }
    }
}
