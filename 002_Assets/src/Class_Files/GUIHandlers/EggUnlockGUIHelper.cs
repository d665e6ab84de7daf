/*
 * Shows a popup when the player's level unlocks an egg race or a single egg, and offers to buy it.
 * CheckAndAwardUnlocks picks the first unbought match, fills in the text and card, and scales the
 * popup in. When that finishes, FadeInDone slides the buttons in. A click either buys through
 * EggTypeManager or closes the popup, and the stored callback runs after the scale-out ends, or
 * straight away when nothing unlocks. InsideIsRace, CanBuyEgg, RaceInside and EggInside carry the
 * shown item between these steps.
 */
using System;
using UnityEngine;

public class EggUnlockGUIHelper : MonoBehaviour
{
	public TweenPosition BuyNowButtonTween;
	public UILabel BuyNowLabel;
	private Action CallBack;
	private bool CanBuyEgg;
	public EggCardHandler EggCard;
	private EggGuyData EggInside;
	public GameObject EggUnlockParent;
	private bool InsideIsRace;
	public TweenPosition LaterButtonTween;
	public GameObject RaceCard;
	private EggRaceData RaceInside;
	public UILabel RacePriceLabel;
	public UITexture RaceTexture;
	public UILabel Text;

	private void Start()
	{
		UIEventListener.Get(BuyNowButtonTween.gameObject).onClick += OkClicked;
		UIEventListener.Get(LaterButtonTween.gameObject).onClick += OkClicked;
	}

	private void OnDestroy()
	{
		UIEventListener.Get(BuyNowButtonTween.gameObject).onClick -= OkClicked;
		UIEventListener.Get(LaterButtonTween.gameObject).onClick -= OkClicked;
	}

	public void CheckAndAwardUnlocks(ObjectiveHolder obj, Action callback)
	{
		CallBack = callback;
		int currentLevel = ObjManager.CurrentLevel;
		// Daily objectives look back two levels: at level 10, anything requiring levels 8 through
		// 10 qualifies, while other objectives match only level 10.
		int lowestUnlockLevel = currentLevel - ((obj.ObjectiveType == ObjectiveHolder.ObjectiveGroupType.Daily) ? 2 : 0);
		foreach (EggRaceData eggRace in Singleton<EggTypeManager>.Instance.EggRace)
		{
			// A race match is taken before that race's eggs are checked, and only the first match
			// is shown; later unlocks need another call.
			if (eggRace.MinLvlRequared <= currentLevel && eggRace.MinLvlRequared >= lowestUnlockLevel && !eggRace.isBought)
			{
				ShowRaceUnlock(eggRace);
				Singleton<GameCenterManager>.Instance.SendRaceUnlockAchievement(eggRace);
				return;
			}
			foreach (EggGuyData guy in eggRace.GuyList)
			{
				if (guy.MinLvlRequared <= currentLevel && guy.MinLvlRequared >= lowestUnlockLevel && !guy.isBought)
				{
					ShowEggUnlock(guy);
					return;
				}
			}
		}
		// Reached only when nothing matched; otherwise the callback waits until FadeOutDone.
		if (callback != null)
		{
			callback();
		}
	}

	private void ShowRaceUnlock(EggRaceData race)
	{
		InsideIsRace = true;
		RaceInside = race;
		string buyQuestion = "\n\n" + Localization.Get("Do You want to buy?");
		Text.text = string.Format(Localization.Get("You've Unlocked {0} Race"), Localization.Get(race.RaceType.ToString())) + buyQuestion;
		RacePriceLabel.text = race.Price.ToString();
		EggCard.gameObject.SetActive(false);
		RaceCard.SetActive(true);
		RaceTexture.mainTexture = race.RaceProfileImage;
		PopThisCard();
		Singleton<AnalyticsManager>.Instance.SendEggUnlock(race.GuyList[0]);
	}

	private void ShowEggUnlock(EggGuyData egg)
	{
		InsideIsRace = false;
		// An egg can be bought only once its race is owned; otherwise the text asks the player to
		// buy the race, and the popup offers just Ok.
		CanBuyEgg = egg.Race.isBought;
		EggInside = egg;
		string buyQuestion = "\n\n" + Localization.Get("Do You want to buy?");
		Text.text = string.Format(Localization.Get("You've Unlocked a {0} Egg"), Localization.Get(egg.Race.RaceType.ToString())) + (CanBuyEgg ? buyQuestion : ("\n\n" + string.Format(Localization.Get("Buy {0} race to buy this egg!"), Localization.Get(egg.Race.RaceType.ToString()))));
		EggCard.gameObject.SetActive(true);
		RaceCard.SetActive(false);
		EggCard.InitWithEgg(egg);
		PopThisCard();
		Singleton<AnalyticsManager>.Instance.SendEggUnlock(egg);
	}

	private void PopThisCard()
	{
		AdManager.ShowBanner(true);
		EggUnlockParent.SetActive(true);
		// The popup starts at zero so ScaleTo grows it to 1.6 over half a second, then calls
		// FadeInDone by name on this object.
		EggUnlockParent.transform.localScale = Vector3.zero;
		iTween.ScaleTo(EggUnlockParent, iTween.Hash(
			"scale",
			Vector3.one * 1.6f,
			"islocal",
			true,
			"time",
			0.5f,
			"easetype",
			iTween.EaseType.easeOutCubic,
			"onComplete",
			"FadeInDone",
			"onCompleteTarget",
			base.gameObject
		));
	}

	private void FadeInDone()
	{
		LaterButtonTween.delay = 0.2f;
		// Later is hidden when there is nothing to buy, leaving Buy Now relabelled as Ok.
		LaterButtonTween.gameObject.SetActive(CanBuyEgg || InsideIsRace);
		if (CanBuyEgg || InsideIsRace)
		{
			// Resets to the tween's start so the slide replays each time the popup opens.
			LaterButtonTween.transform.position = LaterButtonTween.from;
			LaterButtonTween.PlayForward();
		}
		BuyNowLabel.text = Localization.Get((CanBuyEgg || InsideIsRace) ? "Buy Now" : "Ok");
		BuyNowButtonTween.transform.position = BuyNowButtonTween.from;
		BuyNowButtonTween.PlayForward();
	}

	/// <summary>
	/// Both buttons route here: Buy Now on a buyable item starts a purchase, and any other click
	/// closes the popup.
	/// </summary>
	private void OkClicked(GameObject go)
	{
		if (CanBuyEgg || InsideIsRace)
		{
			if (go == BuyNowButtonTween.gameObject)
			{
				if (InsideIsRace)
				{
					Singleton<EggTypeManager>.Instance.BuyEggRace(RaceInside, ShowQuestion: false, PurchaseHandler);
				}
				else
				{
					Singleton<EggTypeManager>.Instance.BuyEggCard(EggInside, ShowQuestion: false, PurchaseHandler);
				}
			}
			else
			{
				AfterPurchase();
			}
		}
		else
		{
			AfterPurchase();
		}
	}

	/// <summary>
	/// When the purchase does not go through, the popup stays open so the player can choose again.
	/// </summary>
	private void PurchaseHandler(bool isBought)
	{
		if (isBought)
		{
			if (InsideIsRace)
			{
				// Buying a race selects its first egg guy as the chosen one.
				Singleton<UserManager>.Instance.ChoosenEggGuy = RaceInside.GuyList[0];
			}
			AfterPurchase();
		}
	}

	private void AfterPurchase()
	{
		BuyNowButtonTween.PlayReverse();
		// The delay drops to zero so Later leaves together with Buy Now instead of lagging behind.
		LaterButtonTween.delay = 0f;
		LaterButtonTween.PlayReverse();
		iTween.ScaleTo(EggUnlockParent, iTween.Hash(
			"scale",
			Vector3.zero,
			"islocal",
			true,
			"time",
			0.5f,
			"easetype",
			iTween.EaseType.easeOutCubic,
			"onComplete",
			"FadeOutDone",
			"onCompleteTarget",
			base.gameObject
		));
	}

	private void FadeOutDone()
	{
		EggUnlockParent.SetActive(false);
		if (CallBack != null)
		{
			CallBack();
		}
	}
}
