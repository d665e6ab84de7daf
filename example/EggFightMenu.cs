// Egg Fight's scene "MainMenu01" (see EggFightScenes.cs): the menu (login and play buttons, side menu, race and egg
// selection, back and fight buttons, info panel, leaderboard badge), the top bar with its mission cards, the store,
// the Yes/No popup, the level-up unlock popup and the versus screen. Objects carry the names a user clicks.
using UnityEngine;
using K = EggFightKit;

public static partial class EggFightScenes
{
	/// <summary>
	/// Builds the whole scene in a fixed order: the camera, then the one shared egg card prefab,
	/// then the top bar, store, Yes/No popup and versus screen, and last the MainMenu root, whose
	/// MainMenuHandler receives its references as each part is made. The egg card prefab made here
	/// is handed to the Yes/No popup, the race card template and the egg selection helper, so they
	/// all point at the same template object.
	/// </summary>
	static void BuildMenu()
	{
		// Unity's Camera.main looks a camera up by the MainCamera tag, so the tag is set before
		// anything asks for it.
		var camera = new GameObject("UI Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		// With a null parent, EggCard takes its first branch and makes a new root object named
		// "EggCard" rather than a child of something.
		GameObject eggCard = Player.Prefab(() => EggFightMenuParts.EggCard(null));

		// Only the top bar's handler is kept, because the menu handler needs it as
		// TopBarGuiHandlerRef. The store, the popup and the versus screen are built as their own
		// root objects, and nothing from them is kept here.
		TopBarGuiHandler topBar = EggFightMenuParts.TopBar();
		EggFightMenuParts.Store(eggCard);
		EggFightMenuParts.YesNo(eggCard);
		EggFightMenuParts.FightSearcher();

		var root = new GameObject("MainMenu");
		var menu = root.AddComponent<MainMenuHandler>();
		menu.TopBarGuiHandlerRef = topBar;
		// The side menu's buttons are stacked 60 units apart, from y 200 down to y -220, inside a
		// panel that is shifted 52 units left.
		menu.SideMenuButton = K.Button(root, "SideMenuButton", -480, 300);
		var side = menu.SidePanel = K.Child(root, "SidePanel", -52, 0);
		menu.LanguageButton = K.Button(side, "LanguageButton", 0, 200);
		// Of the side icons, only the language sprite is stored on the handler. The sound and
		// music icons start on the sprites "IconSoundOn" and "IconMusicOn", and no field keeps
		// them.
		menu.LanguageSprite = K.Sprite(menu.LanguageButton.gameObject, "LanguageIcon", "IconTr");
		menu.LeaderboardButton = K.Button(side, "LeaderboardButton", 0, 140);
		menu.SoundButton = K.Button(side, "SoundButton", 0, 80);
		K.Sprite(menu.SoundButton.gameObject, "SoundIcon", "IconSoundOn");
		menu.MusicButton = K.Button(side, "MusicButton", 0, 20);
		K.Sprite(menu.MusicButton.gameObject, "MusicIcon", "IconMusicOn");
		menu.EveryplayButton = K.Button(side, "EveryplayButton", 0, -40);
		menu.SyritiaButton = K.Button(side, "SyritiaButton", 0, -100);
		menu.InfoButton = K.Button(side, "InfoButton", 0, -160);
		menu.HelpButton = K.Button(side, "HelpButton", 0, -220);

		// The pole at y -660 holds two groups at the same spot, LoginButtons and PlayButtons. Both
		// are left active here and overlap.
		var pole = menu.PlayPolePanel = K.Child(root, "PlayPole", 0, -660);
		menu.LoginButtons = K.Child(pole, "LoginButtons");
		menu.LoginFacebook = K.Button(menu.LoginButtons, "LoginFacebook", 0, 60);
		K.Label(menu.LoginFacebook.gameObject, "LoginFacebookLabel", "Login with Facebook");
		menu.LoginGuest = K.Button(menu.LoginButtons, "LoginGuest", 0, -60);
		K.Label(menu.LoginGuest.gameObject, "LoginGuestLabel", "Play as guest");
		menu.PlayButtons = K.Child(pole, "PlayButtons");
		menu.PlayButton = K.Button(menu.PlayButtons, "PlayButton", 0, 100);
		K.Label(menu.PlayButton.gameObject, "PlayLabel", "Play");
		menu.PlayMultiplayerButton = K.Button(menu.PlayButtons, "PlayMultiplayerButton", 0, 0);
		menu.PlayEndless = K.Button(menu.PlayButtons, "PlayEndless", 0, -100);
		K.Label(menu.PlayEndless.gameObject, "EndlessLabel", "Endless");
		// The price tag and the "Free" tag sit at the same offset (120, 0) on the Endless button,
		// so they overlap, and both start active.
		menu.EndlessPriceTag = K.Child(menu.PlayEndless.gameObject, "EndlessPriceTag", 120, 0);
		K.Sprite(menu.EndlessPriceTag, "EndlessPriceIcon", "01IconEnergy");
		K.Label(menu.EndlessPriceTag, "EndlessPrice", "3");
		menu.EndlessFreeTag = K.Child(menu.PlayEndless.gameObject, "EndlessFreeTag", 120, 0);
		K.Label(menu.EndlessFreeTag, "EndlessFree", "Free");
		menu.PlayEndlessDisabled = K.Child(menu.PlayButtons, "PlayEndlessDisabled", 0, -100);
		K.Label(menu.PlayEndlessDisabled, "EndlessLockedLabel", "Endless: level 20");
		menu.MultiPlayerDisabledPanel = K.Child(pole, "MultiPlayerDisabledPanel");
		K.Label(menu.MultiPlayerDisabledPanel, "MultiPlayerDisabledLabel", "Multiplayer needs iOS 7 or later");
		// Of the pole's parts, only the multiplayer notice is switched off at build time.
		menu.MultiPlayerDisabledPanel.SetActive(false);

		// The Back and Fight buttons hang straight off the menu root, outside every panel, so
		// hiding a panel leaves them alone.
		menu.BackButton = K.Button(root, "BackButton", -400, -80);
		menu.FightButton = K.Button(root, "FightButton", 400, -120);
		K.Label(menu.FightButton.gameObject, "FightLabel", "Fight!");

		// Active (and empty) until the first race selection fills it: the race cards are made inside an active
		// panel (the engine stand-in does not disable an object that is moved under an inactive parent).
		menu.CharacterSelectionPanel = K.Child(root, "CharacterSelectionPanel");
		// The same component is stored as CharacterSelectionRef. Further down it also receives the
		// egg creation helper, which ties the race cards to the egg selection panel.
		var races = menu.CharacterSelectionRef = menu.CharacterSelectionPanel.AddComponent<CharacterSelectionPanel>();
		races.RaceScrollView = EggFightMenuParts.ScrollView(menu.CharacterSelectionPanel, "RaceScrollView");
		races.RaceCardTemplate = Player.Prefab(() => EggFightMenuParts.RaceCard(eggCard));
		// Cards in the race scroll view are laid out 325 units apart.
		races.DistanceBetweenCards = 325;

		// Unlike the race panel, the egg selection panel is switched off as soon as it is made.
		// Its four places and the big card place are still created under it.
		menu.EggSelectionPanel = K.Child(root, "EggSelectionPanel");
		menu.EggSelectionPanel.SetActive(false);
		var eggs = races.EggCreationHelper = menu.EggSelectionPanel.AddComponent<ManuEggCreationHelper>();
		eggs.EggPlaceList = new Transform[4];
		// The four egg places fall at x = -375 + 250·i: -375, -125, 125 and 375. That centres the
		// row on 0, at y -100.
		for (int i = 0; i < 4; i++) eggs.EggPlaceList[i] = K.Child(menu.EggSelectionPanel, "EggPlace" + i, -375 + 250 * i, -100).transform;
		eggs.BigEggCardPlace = K.Child(menu.EggSelectionPanel, "BigEggCardPlace", 0, 150);
		eggs.EggCardTemplate = eggCard;
		// The egg background prefab is a sprite with one "EggFact" label, created with no text.
		eggs.EggBackgroundTemplate = Player.Prefab(() =>
		{
			var g = new GameObject("EggBackground");
			g.AddComponent<UISprite>().spriteName = "EggFactBackground";
			K.Label(g, "EggFact");
			return g;
		});

		// The info panel is switched off at once and stored on the menu as a plain GameObject. Its
		// buttons and logo are then built under it while it is inactive.
		var info = K.Add<InfoPanelHandler>(root, "InfoPanel");
		info.gameObject.SetActive(false);
		menu.InfoPanel = info.gameObject;
		info.CloseButton = K.Button(info.gameObject, "InfoClose", 300, 250);
		info.GirisimButton = K.Button(info.gameObject, "GirisimButton", -200, -150);
		info.SyritiaButton = K.Button(info.gameObject, "InfoSyritiaButton", 0, -150);
		info.MyButton = K.Button(info.gameObject, "MyButton", 200, -150);
		info.AlnerioButton = K.Button(info.gameObject, "AlnerioButton", 200, -250);
		info.GrisimFabrikasi = K.Sprite(info.gameObject, "GirisimLogo", "Info_GF_EN", -200, -250);

		// NGUI sends its events to colliders, so the BoxCollider is what lets the badge receive
		// clicks.
		var badge = K.Add<LeaderBoardMiniHandler>(root, "LeaderboardBadge", 450, 45);
		badge.gameObject.AddComponent<BoxCollider>();
		badge.GoldenIcon = K.Sprite(badge.gameObject, "LeaderboardIcon", "IconGoldenEgg");
		badge.LeaderBoardLabel = K.Label(badge.gameObject, "LeaderboardRank");
	}
}

/// <summary>The menu's parts: the top bar, the store, the Yes/No popup, and the card prefabs (egg, race, store card).</summary>
public static class EggFightMenuParts
{
	/// <summary>
	/// Makes a child that carries a UIPanel, a UIScrollView and a SpringPanel, and returns the
	/// SpringPanel. NGUI's SpringPanel moves the panel toward a target while it is enabled, so it
	/// starts disabled and the view does not move when built. Callers that need the UIScrollView
	/// fetch it from the same object.
	/// </summary>
	public static SpringPanel ScrollView(GameObject parent, string name)
	{
		var view = K.Child(parent, name);
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		var spring = view.AddComponent<SpringPanel>();
		spring.enabled = false;
		return spring;
	}

	/// <summary>The versus screen (off until a fight is asked for) under its FightSearcherLink, which makes it the one
	/// that the game reaches (FightSearcherLink.VersusHandle).</summary>
	public static FightSearcherLink FightSearcher()
	{
		// The searcher is a root object of its own. The versus screen is its child and starts
		// inactive.
		var searcher = new GameObject("FightSearcher").AddComponent<FightSearcherLink>();
		var versus = K.Add<VersusMainHandler>(searcher.gameObject, "Versus");
		versus.gameObject.SetActive(false);
		// The versus layout is mirrored. The user sits at x -300 and the opponent at x 300, each
		// with a picture at y 0, egg at 150, name at -150 and level at -200.
		versus.UserPicture = K.Add<UITexture>(versus.gameObject, "UserPicture", -300, 0);
		versus.UserName = K.Label(versus.gameObject, "UserName", "", -300, -150);
		versus.UserLevel = K.Label(versus.gameObject, "UserLevel", "", -300, -200);
		versus.UserEgg = K.Add<UITexture>(versus.gameObject, "UserEgg", -300, 150);
		versus.OpponentPicture = K.Add<UITexture>(versus.gameObject, "OpponentPicture", 300, 0);
		versus.OpponentName = K.Label(versus.gameObject, "OpponentName", "", 300, -150);
		versus.OpponentLevel = K.Label(versus.gameObject, "OpponentLevel", "", 300, -200);
		versus.OpponentEgg = K.Add<UITexture>(versus.gameObject, "OpponentEgg", 300, 150);
		searcher.VersusHandleL = versus;
		return searcher;
	}

	/// <summary>An egg card: the card (with its panel), its visual root as child 0, the button below it (NGUI's
	/// click on the button is the card's click), the egg's picture and stats, a lock and a price.</summary>
	public static GameObject EggCard(GameObject parent)
	{
		// If a parent is given, the card becomes a child of that parent. Otherwise it is a new
		// root object, the form the shared prefab uses.
		var card = parent == null ? new GameObject("EggCard") : K.Child(parent, "EggCard");
		card.AddComponent<UIPanel>();
		var handler = card.AddComponent<EggCardHandler>();
		// Every visible part goes under Visual rather than under the card object itself.
		var visual = K.Child(card, "Visual");
		handler.Button = K.Button(visual, "EggButton");
		handler.EggPicture = K.Add<UITexture>(visual, "EggPicture", 0, 40);
		handler.JumpLabel = K.Label(visual, "Jump", "", -60, -80);
		handler.DamageLabel = K.Label(visual, "Damage", "", 0, -80);
		handler.ArmorLabel = K.Label(visual, "Armor", "", 60, -80);
		// The lock and the price parts are both left active here.
		handler.LockedObject = K.Child(visual, "Locked");
		handler.LevelNeededLabel = K.Label(handler.LockedObject, "EggLevelNeeded");
		handler.PriceObject = K.Child(visual, "Price", 0, -120);
		// The coin icon sits 40 units left of the price label, which stays at the price object's
		// origin.
		K.Sprite(handler.PriceObject, "EggPriceIcon", "01IconCoin", -40, 0);
		handler.PriceLabel = K.Label(handler.PriceObject, "EggPrice");
		return card;
	}

	/// <summary>A race card: portrait, name, the bars for each state (egg select, locked, buy), the chosen egg's
	/// place, "coming soon", and the cool-down tab that slides out under the card when the chosen egg is hot.</summary>
	public static RaceCard RaceCard(GameObject eggCard)
	{
		// The root collider takes the touches. NGUI's UIDragScrollView passes drags on it to the
		// scroll view, so dragging a card scrolls the race list.
		var g = new GameObject("RaceCard");
		g.AddComponent<BoxCollider>();
		var card = g.AddComponent<RaceCard>();
		card.SnapPanelRef = g.AddComponent<SnapPanel>();
		card.DragPanelScalerRef = g.AddComponent<DragPanelScaler>();
		card.UIDragScrollViewRef = g.AddComponent<UIDragScrollView>();
		// The cool-down tab sits 34 units below the card centre. Its collider starts disabled, so
		// the tab takes no clicks until something enables it.
		card._card1Energy = K.Child(g, "CoolDownTab", 0, -34).transform;
		card._card1Energy.gameObject.AddComponent<BoxCollider>().enabled = false;
		K.Sprite(card._card1Energy.gameObject, "CoolDownIcon", "01IconEnergy", -40, 0);
		card.CleanUpPriceLabel = K.Label(card._card1Energy.gameObject, "CleanUpPrice");
		card._card4CharacterBackground = K.Sprite(g, "CardBackground", "01CardClear").transform;
		card.spriteCharacterPortrait = K.Add<UITexture>(g, "Portrait", 0, 60);
		card.spriteCharacterPortraitMini = K.Add<UITexture>(g, "PortraitMini", -90, 150);
		card.labelCharacterName = K.Label(g, "RaceName", "", 0, 150);
		// The select, locked and buy bars all share the spot (0, -100), and the locked portrait
		// shares (0, 60) with the portrait. That is why only one state may be visible at a time.
		card._eggSelectParent = K.Child(g, "SelectEgg", 0, -100).transform;
		card._eggLockedBarParent = K.Child(g, "LockedBar", 0, -100).transform;
		card.LevelNeededLabel = K.Label(card._eggLockedBarParent.gameObject, "LevelNeeded");
		card.LockedPortraidParent = K.Child(g, "LockedPortrait", 0, 60);
		card.eggBuyBarParent = K.Child(g, "BuyBar", 0, -100).transform;
		card.Pricelabel = K.Label(card.eggBuyBarParent.gameObject, "RacePrice", "", 123, 0);
		card.PriceGoldSprite = K.Sprite(card.eggBuyBarParent.gameObject, "RacePriceGold", "01IconCoin", 60, 0);
		card.EggGuyCardLoadingPlace = K.Child(g, "EggCardPlace", 0, 40).transform;
		card.ComingSoonParent = K.Child(g, "ComingSoon");
		// The card shows one state (RaceCard.ResetCard turns its parts on).
		foreach (Transform part in new[] { card._eggSelectParent, card._eggLockedBarParent, card.LockedPortraidParent.transform, card.eggBuyBarParent, card.ComingSoonParent.transform })
			part.gameObject.SetActive(false);
		card.EggGuyCardTemplate = eggCard;
		// InAppPriceColor is a green, with r 0.2, g 0.8, b 0.2 and full alpha.
		card.InAppPriceColor = new Color(0.2f, 0.8f, 0.2f, 1);
		return card;
	}

	/// <summary>
	/// This card builder is handed to Player.Prefab twice: once for the store's item prefab and
	/// once for the Yes/No popup's store item template.
	/// </summary>
	static StoreCardHandler StoreCard()
	{
		var g = new GameObject("StoreCard");
		g.AddComponent<BoxCollider>();
		var card = g.AddComponent<StoreCardHandler>();
		card.Background = K.Sprite(g, "CardBackground", "01StoreCard");
		card.BigIcon = K.Sprite(g, "BigIcon", "", 0, 60);
		card.SmallIcon = K.Sprite(g, "SmallIcon", "", -60, -40);
		card.SponsorIcon = K.Sprite(g, "SponsorIcon", "", 60, 120);
		card.AmonthLabel = K.Label(g, "Amount", "", 0, -40);
		card.PriceLabel = K.Label(g, "Price", "", 0, -100);
		// The promotion group stays active. The disabled overlay is hidden before its text label
		// is added under it.
		card.PromotionObject = K.Child(g, "Promotion", 60, 60);
		card.PromotionSprite = K.Sprite(card.PromotionObject, "PromotionIcon", "");
		card.PromotionLabel = K.Label(card.PromotionObject, "PromotionAmount");
		card.DisabledObject = K.Child(g, "Disabled");
		card.DisabledObject.SetActive(false);
		card.DisabledText = K.Label(card.DisabledObject, "DisabledText");
		return card;
	}

	/// <summary>
	/// Each call makes one prefab: a sprite with the given sprite name plus a CoinFlyAnimator. The
	/// store calls it once for coins and once for energy.
	/// </summary>
	static CoinFlyAnimator FlyingCoin(string name, string sprite) => Player.Prefab(() =>
	{
		var g = new GameObject(name);
		g.AddComponent<UISprite>().spriteName = sprite;
		return g.AddComponent<CoinFlyAnimator>();
	});

	/// <summary>
	/// The store is a root object of its own. Both its panel and its "please wait" panel start
	/// hidden. The wait panel hangs off the root rather than the store panel, so it can be shown
	/// while the store panel is hidden.
	/// </summary>
	public static void Store(GameObject eggCard)
	{
		var root = new GameObject("Store");
		var store = root.AddComponent<StoreHandler>();
		store.StorePanel = K.Child(root, "StorePanel");
		store.StorePanel.SetActive(false);
		store.CloseButton = K.Button(store.StorePanel, "StoreClose", 450, 300);
		store.RestoreButton = K.Button(store.StorePanel, "RestoreButton", -450, 300);
		store.PurchasesRemoveAdsLabel = K.Label(store.StorePanel, "RemoveAdsLabel", "Any purchase removes the ads");
		store.springPanel = ScrollView(store.StorePanel, "StoreScrollView");
		// ScrollView returns the SpringPanel, so the UIScrollView is taken from the same game
		// object.
		store.StoreScrollView = store.springPanel.GetComponent<UIScrollView>();
		store.PleaseWaitPanel = K.Child(root, "PleaseWait");
		store.PleaseWaitPanel.SetActive(false);
		store.StoreItemPref = Player.Prefab(StoreCard);
		store.RacePackPref = Player.Prefab(() =>
		{
			var g = new GameObject("RacePackCard");
			g.AddComponent<BoxCollider>();
			g.AddComponent<DragPanelCardMover>();
			g.AddComponent<SnapPanel>();
			var pack = g.AddComponent<RacePackHandler>();
			pack.RacePicture = K.Add<UITexture>(g, "RacePackPicture", 0, 60);
			pack.RaceNameLabel = K.Label(g, "RacePackName", "", 0, -40);
			pack.PriceLabel = K.Label(g, "RacePackPrice", "", 0, -100);
			return pack;
		});
		// Unlike the other store prefabs, the coin doubler prefab is a plain GameObject: a
		// clickable sprite with a fixed "Coin Doubler x2" label.
		store.CoinDublerPref = Player.Prefab(() =>
		{
			var g = new GameObject("CoinDoubler");
			g.AddComponent<BoxCollider>();
			g.AddComponent<UISprite>().spriteName = "CoinDoubler";
			K.Label(g, "CoinDoublerLabel", "Coin Doubler x2");
			return g;
		});
		store.GoldFlyPref = FlyingCoin("FlyingCoin", "01IconCoin");
		store.EnergyFlyPref = FlyingCoin("FlyingEnergy", "01IconEnergy");
		// These colours are assigned at build time. Gold and energy each get a card colour and a
		// font colour, while Everyplay, Facebook and Twitter get only a card colour.
		store.GoldCardColor = new Color(1f, 0.85f, 0.3f, 1);
		store.GoldFontColor = new Color(1f, 0.8f, 0f, 1);
		store.EnergyCardColor = new Color(0.5f, 0.9f, 0.4f, 1);
		store.EnergyFontColor = new Color(0.3f, 0.8f, 0.2f, 1);
		store.EveryplayCardColor = new Color(0.9f, 0.4f, 0.6f, 1);
		store.FacebookCardColor = new Color(0.25f, 0.35f, 0.6f, 1);
		store.TwitterCardColor = new Color(0.3f, 0.7f, 0.95f, 1);
	}

	/// <summary>
	/// The popup root carries its own AudioSource, with the clip "PurchaseSound" loaded through the
	/// kit. The visible popup is a child that starts inactive.
	/// </summary>
	public static void YesNo(GameObject eggCard)
	{
		var root = new GameObject("YesNo");
		var popup = root.AddComponent<YesNoHandle>();
		popup.PurchaseSound = root.AddComponent<AudioSource>();
		popup.PurchaseSound.clip = K.Clip("PurchaseSound");
		var parent = popup.YesNoParent = K.Child(root, "YesNoPopup");
		parent.SetActive(false);
		popup.QuestionLabel = K.Label(parent, "Question", "", 0, 60);
		// Yes sits at x 70 and No at x -70, both at y -170. The Yes label is created empty and
		// stored, while the No label is fixed to "No".
		popup.YesButton = K.Button(parent, "YesButton", 70, -170);
		popup.YesButtonLabel = K.Label(popup.YesButton.gameObject, "YesLabel");
		popup.NoButton = K.Button(parent, "NoButton", -70, -170);
		K.Label(popup.NoButton.gameObject, "NoLabel", "No");
		// The price label and its coin icon sit 40 units apart on the line y -80.
		popup.PriceLabel = K.Label(parent, "QuestionPrice", "", 20, -80);
		popup.PriceSprite = K.Sprite(parent, "QuestionPriceIcon", "01IconCoin", -20, -80);
		popup.GameCardPlace = K.Child(parent, "QuestionCardPlace", -280, 0);
		popup.EggCardTemplate = eggCard;
		// Player.Prefab(StoreCard) yields the StoreCardHandler, so .gameObject is taken to fit a
		// GameObject template field.
		popup.StoreItemTemplate = Player.Prefab(StoreCard).gameObject;
		popup.EggRaceTemplate = Player.Prefab(() =>
		{
			var g = new GameObject("RaceQuestionCard");
			K.Sprite(g, "RaceFrame", "01CardClear");
			K.Add<UITexture>(g, "RacePicture");
			return g;
		});
	}

	/// <summary>
	/// The name is used as a prefix for every child, for example "Mission1Text" and "Mission1Skip".
	/// This keeps the three cards' children distinct.
	/// </summary>
	static ObjectiveCardFiller MissionCard(GameObject parent, string name, float y)
	{
		var card = K.Add<ObjectiveCardFiller>(parent, name, 0, y);
		var g = card.gameObject;
		card.AroundThingsForDaily = K.Child(g, name + "Frame");
		card.Objective_Description = K.Label(card.AroundThingsForDaily, name + "Text", "", 0, 20);
		card.Objective_Reward = K.Label(card.AroundThingsForDaily, name + "Reward", "", 200, 20);
		card.Objective_RewardImage = K.Sprite(card.AroundThingsForDaily, name + "RewardIcon", "01IconCoin", 250, 20);
		card.Objective_RewardLabel = K.Label(card.AroundThingsForDaily, name + "RewardLabel");
		card.Objective_Progress = K.Label(card.AroundThingsForDaily, name + "Progress", "", 0, -20);
		card.CountDownLabel = K.Label(card.AroundThingsForDaily, name + "CountDown", "", 200, -20);
		card.ObjectiveSkipButton = K.Button(card.AroundThingsForDaily, name + "Skip", 300, 0);
		// The big countdown and the "New" marker are children of the card root, not of the frame.
		// Switching the frame off therefore leaves them alone, and both start hidden.
		card.CountDownLabelBig = K.Label(g, name + "NextDaily");
		card.CountDownLabelBig.gameObject.SetActive(false);
		card.NewLabel = K.Child(g, name + "New", -250, 20);
		card.NewLabel.SetActive(false);
		return card;
	}

	/// <summary>The top bar: gold, energy, level and name, the store buttons, the missions tab (dropping down with the
	/// three mission cards), the multiplayer countdown, the level-up card and the popup of what a level unlocked.</summary>
	public static TopBarGuiHandler TopBar()
	{
		// The bar's row sits at y 350. The two fly end points copy the coin button's spot (-250,
		// 350) and the energy button's spot (0, 350).
		var root = new GameObject("TopBar");
		var bar = root.AddComponent<TopBarGuiHandler>();
		bar.CoinButton = K.Button(root, "CoinButton", -250, 350);
		bar.Gold_Count = K.Label(root, "Gold_Count", "", -200, 350);
		bar.GoldFlyEndPosL = K.Child(root, "GoldFlyEndPos", -250, 350).transform;
		bar.EnergyButton = K.Button(root, "EnergyButton", 0, 350);
		bar.Energy_Count = K.Label(root, "Energy_Count", "", 50, 350);
		bar.EnergyFlyEndPosL = K.Child(root, "EnergyFlyEndPos", 0, 350).transform;
		bar.Level = K.Label(root, "Level", "", 250, 350);
		bar.Name = K.Label(root, "Name", "", 400, 350);
		bar.ObjBackGroundShadow = K.Child(root, "ObjectivesShadow");
		bar.ObjBackGroundShadow.SetActive(false);
		// The three mission cards are children of the objectives button, stacked 80 apart at y
		// 120, 40 and -40. Moving the button carries them with it.
		bar.ObjectivesButton = K.Button(root, "ObjectivesButton", 0, 330.4f);
		bar.ObjFiller1 = MissionCard(bar.ObjectivesButton.gameObject, "Mission1", 120);
		bar.ObjFiller2 = MissionCard(bar.ObjectivesButton.gameObject, "Mission2", 40);
		bar.ObjFiller3 = MissionCard(bar.ObjectivesButton.gameObject, "Mission3", -40);
		bar.MultiTimerObject = K.Child(root, "MultiTimer", 0, 15);
		bar.MultiTimerLabel = K.Label(bar.MultiTimerObject, "MultiTimerLabel");
		bar.PageTurnSound = K.Clip("PageTurn");
		bar.ZamaniGeldiClip = K.Clip("ZamaniGeldi");

		// The level-up card starts hidden, and its parts are built under it while inactive.
		var levelUp = bar.LevelUpCard = K.Add<MissionCardFiller>(root, "LevelUpCard", 0, 100);
		levelUp.gameObject.SetActive(false);
		levelUp.Description = K.Label(levelUp.gameObject, "LevelUpMission", "", 0, 20);
		levelUp.Reward = K.Label(levelUp.gameObject, "LevelUpReward", "", 200, 20);
		levelUp.RewardIcon = K.Sprite(levelUp.gameObject, "LevelUpRewardIcon", "01IconCoin", 250, 20);
		levelUp.Progress = K.Label(levelUp.gameObject, "LevelUpProgress", "", 0, -20);
		levelUp.LevelLabel = K.Label(levelUp.gameObject, "LevelUpLevel", "", 0, 80);
		levelUp.CompletedObject = K.Child(levelUp.gameObject, "LevelUpCompleted");

		// The unlock helper is a separate root object, not a child of the top bar. It is reached
		// through the level-up card's UnlockHelper.
		var unlock = levelUp.UnlockHelper = new GameObject("EggUnlock").AddComponent<EggUnlockGUIHelper>();
		var popup = unlock.EggUnlockParent = K.Child(unlock.gameObject, "EggUnlockPopup");
		popup.SetActive(false);
		unlock.Text = K.Label(popup, "UnlockText", "", 0, 150);
		// EggCard is given the popup as parent, so it returns a child "EggCard" object, and its
		// handler is fetched from it.
		unlock.EggCard = EggCard(popup).GetComponent<EggCardHandler>();
		unlock.RaceCard = K.Child(popup, "UnlockRaceCard");
		unlock.RaceTexture = K.Add<UITexture>(unlock.RaceCard, "UnlockRacePicture");
		unlock.RacePriceLabel = K.Label(unlock.RaceCard, "UnlockRacePrice", "", 0, -100);
		// Buy Now slides in at x 100 and Later at x -100, both through UnlockButton.
		unlock.BuyNowButtonTween = UnlockButton(popup, "BuyNowButton", 100);
		unlock.BuyNowLabel = K.Label(unlock.BuyNowButtonTween.gameObject, "BuyNowLabel");
		unlock.LaterButtonTween = UnlockButton(popup, "LaterButton", -100);
		K.Label(unlock.LaterButtonTween.gameObject, "LaterLabel", "Later");
		return bar;
	}

	/// <summary>A button of the unlock popup that slides up into place (its tween, not yet playing).</summary>
	static TweenPosition UnlockButton(GameObject parent, string name, float x)
	{
		// The button is placed at (x, -400), and the tween runs from there to (x, -200) over 0.5
		// s. For Buy Now, x = 100, so it goes from (100, -400) to (100, -200). NGUI tweens run
		// while enabled, so it starts disabled and does not play on build.
		var tween = K.Button(parent, name, x, -400).gameObject.AddComponent<TweenPosition>();
		tween.from = new Vector3(x, -400, 0);
		tween.to = new Vector3(x, -200, 0);
		tween.duration = 0.5f;
		tween.enabled = false;
		return tween;
	}
}
