using UnityEngine;

// The race selection panel: one RaceCard a race in a scroll view (its child), then a "coming soon" card.
// Choosing a bought race opens the egg selection of that race (the race cards stay, for the chosen race's cool-down
// tab); choosing another race offers to buy it. Each card is named after its race, as the player knows it.
public class CharacterSelectionPanel : MonoBehaviour
{
	public RaceCard RaceCardTemplate;
	public SpringPanel RaceScrollView;
	public int DistanceBetweenCards = 325;
	public ManuEggCreationHelper EggCreationHelper;

	private RaceCard[] RaceCards;

	public void Reset()
	{
		EggRaceData[] races = Singleton<EggTypeManager>.Instance.EggRace;
		if (RaceCards == null)
		{
			RaceCards = new RaceCard[races.Length + 1];
			for (int i = 0; i < RaceCards.Length; i++)
			{
				RaceCard card = Instantiate(RaceCardTemplate) as RaceCard;
				card.transform.parent = RaceScrollView.transform;
				card.transform.localPosition = new Vector3(i * DistanceBetweenCards, 0, 0);
				card.transform.localScale = Vector3.one;
				card.raceIndex = i;
				card.SnapPanelRef.currentCellIndex = i;
				card.SnapPanelRef.SetSnapPanel(RaceScrollView, DistanceBetweenCards, 0);
				RaceCards[i] = card;
			}
		}

		for (int i = 0; i < races.Length; i++)
		{
			RaceCards[i].name = races[i].RaceType.ToString();
			RaceCards[i].EggRace = races[i];
			RaceCards[i].Init();
		}
		RaceCards[races.Length].name = "Coming Soon";
		RaceCards[races.Length].SetForComingSoon();
	}

	public void SelectCharacter(int raceIndex)
	{
		EggRaceData race = Singleton<EggTypeManager>.Instance.EggRace[raceIndex];
		if (race.isBought)
		{
			Transform eggCardPlace = RaceCards[raceIndex].EggGuyCardLoadingPlace;
			GameObject selectedEggCard = eggCardPlace.childCount > 0 ? eggCardPlace.GetChild(0).gameObject : null;
			Singleton<UserManager>.Instance.ChoosenEggGuy = EggTypeManager.GetSelectedEggOfRace(race);

			MainMenuHandler menu = Singleton<MainMenuHandler>.Instance;
			menu.EggSelectionPanel.SetActive(true);
			EggCreationHelper.InitWithRace(race, selectedEggCard);
			menu.GoToState(MainMenuHandler.MenuStages.EggSelect);
		}
		else if (!race.isUnlocked)
		{
			Singleton<StoreHandler>.Instance.InitWithRacePack(race, RacePurchased);
		}
		else if (race.InAppOnly)
		{
			Singleton<StoreManager>.Instance.BuyItem(Singleton<StoreManager>.Instance.GetObjectForRace(race.RaceType), RacePurchased);
		}
		else
		{
			Singleton<EggTypeManager>.Instance.BuyEggRace(race, true, RacePurchased);
		}
	}

	void RacePurchased(bool bought)
	{
		if (bought)
		{
			Reset();
		}
	}
}
