using UnityEngine;

// Store card of a race pack (the whole race with all its eggs, bought in app).
public class RacePackHandler : StoreCardInterface
{
	public UITexture RacePicture;
	public UILabel RaceNameLabel;
	public UILabel PriceLabel;

	public void InitWithRace(EggRaceData race)
	{
		StoreItemInside = Singleton<StoreManager>.Instance.GetRacePackForRace(race);
		RacePicture.mainTexture = race.RaceProfileImage;
		RaceNameLabel.text = Localization.Get(race.RaceType.ToString());
		PriceLabel.text = StoreItemInside.GetFormatedPrice();
	}
}
