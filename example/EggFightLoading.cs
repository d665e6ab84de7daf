// Egg Fight's scene "LoadingFromMenuToGame" (see EggFightScenes.cs): the loading bar with its tutorial switch,
// and the managers that live across scenes, each on its own GameObject (Singleton<T> keeps them on scene loads).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class EggFightScenes
{
	static void BuildLoading()
	{
		EggFightKit.RegisterMaps();
		var camera = new GameObject("Loading Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();

		// The managers. EggTypeManager starts first: the others read its eggs in their Start.
		var eggs = new GameObject("EggTypeManager").AddComponent<EggTypeManager>();
		eggs.EggRace = EggFightKit.Races();
		var store = new GameObject("StoreManager").AddComponent<StoreManager>();
		EggFightKit.FillStore(store);
		new GameObject("UserManager").AddComponent<UserManager>();
		new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
		EggFightKit.FillMissions(new GameObject("ObjManager").AddComponent<ObjManager>());
		new GameObject("AdManager").AddComponent<AdManager>();
		new GameObject("FacebookManager").AddComponent<FacebookManager>().DefaultProfilePic = EggFightKit.Blank("DefaultProfilePic");
		new GameObject("GameCenterManager").AddComponent<GameCenterManager>();
		new GameObject("NetworkManager").AddComponent<NetworkManager>();
		var opponents = new GameObject("OpponentManager").AddComponent<OpponentManager>();
		opponents.LocalOpponentNames = new[] { "Ayse Yilmaz", "Mehmet Kaya", "John Smith", "Elif Demir", "Can Ozturk", "Maria Garcia", "Emre Celik", "Anna Muller" };
		opponents.OfflineOpponentIcons = Enumerable.Range(0, 8).Select(i => EggFightKit.Blank("OpponentIcon" + i)).ToArray();
		var music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>().loop = true;
		var musicManager = music.AddComponent<MusicManager>();
		musicManager.IntroMusic = EggFightKit.Clip("IntroMusic");
		musicManager.SceneFarmMusic = EggFightKit.Clip("SceneFarmMusic");
		musicManager.SceneIceMusic = EggFightKit.Clip("SceneIceMusic");
		musicManager.AfterMatchMenuMusic = EggFightKit.Clip("AfterMatchMenuMusic");
		new GameObject("MapManager").AddComponent<MapManager>().MapList = EggFightKit.Maps;
		new GameObject("PushManager").AddComponent<PushManager>();

		// The loading bar: its arrow, and the "tap to continue" button (its label shows when the tutorial waits).
		var ui = new GameObject("Loading UI");
		var arrow = EggFightKit.Child(ui, "LoadingArrow", -400, -300).AddComponent<LoadingArrowMover>();
		var tap = EggFightKit.Button(ui, "TapToContinue", 0, 0);
		var tapLabel = EggFightKit.Label(ui, "TapToContinueLabel", "Tap to continue", 0, -250);
		tapLabel.gameObject.SetActive(false);
		var tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		tutorial.ArrowMover = arrow;
		tutorial.ClickToButton = tap;
		tutorial.ClickToLabel = tapLabel;
	}
}

/// <summary>Parts of Egg Fight's scenes: plain NGUI objects, placeholders, and the game's data (races and eggs,
/// missions, store items, maps) as the managers' inspectors hold them.</summary>
public static class EggFightKit
{
	public static Texture2D Blank(string name) => new Texture2D(64, 64) { name = name };
	public static AudioClip Clip(string name) => new AudioClip { name = name };

	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}
	public static T Add<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component =>
		Child(parent, name, x, y).AddComponent<T>();
	public static UILabel Label(GameObject parent, string name, string text = "", float x = 0, float y = 0)
	{
		var label = Add<UILabel>(parent, name, x, y);
		label.text = text;
		return label;
	}
	public static UISprite Sprite(GameObject parent, string name, string sprite, float x = 0, float y = 0)
	{
		var s = Add<UISprite>(parent, name, x, y);
		s.spriteName = sprite;
		return s;
	}
	/// <summary>A button as NGUI has it: UIButton and the collider that takes the touches.</summary>
	public static UIButton Button(GameObject parent, string name, float x = 0, float y = 0)
	{
		var g = Child(parent, name, x, y);
		g.AddComponent<BoxCollider>();
		return g.AddComponent<UIButton>();
	}

	// ---------------- races and eggs ----------------

	/// <summary>Each race once, four eggs each (the egg selection has four places). For a new player (level 1):
	/// Chicken bought (first egg bought, one egg for gold, two locked by level), Duck to buy for gold, Owl an in-app
	/// race, the others locked by level (Snake, in app, at 20); every race but Chicken has a race pack.</summary>
	public static EggRaceData[] Races() => new[]
	{
		Race(RaceTypes.Chicken, 0, 1, false, 10, 10, 10, 1f, new[] { (1, 0), (1, 30), (3, 60), (8, 120) }),
		Race(RaceTypes.Duck, 150, 1, false, 9, 12, 10, 0.9f, new[] { (1, 0), (2, 40), (4, 80), (9, 150) }),
		Race(RaceTypes.Chameleon, 300, 5, false, 11, 11, 11, 1f, new[] { (5, 0), (6, 60), (8, 100), (12, 180) }),
		Race(RaceTypes.Parrot, 500, 10, false, 10, 13, 12, 0.9f, new[] { (10, 0), (11, 80), (13, 140), (17, 220) }),
		Race(RaceTypes.Penguin, 800, 15, false, 14, 10, 13, 1.2f, new[] { (15, 0), (16, 100), (18, 160), (22, 260) }),
		Race(RaceTypes.Owl, 0, 1, true, 12, 14, 14, 1f, new[] { (1, 0), (3, 90), (6, 150), (10, 250) }),
		Race(RaceTypes.Snake, 0, 20, true, 13, 12, 16, 1.1f, new[] { (20, 0), (21, 120), (23, 200), (26, 300) }),
	};

	static EggRaceData Race(RaceTypes type, int price, int minLevel, bool inApp, int armor, int jump, int damage, float weight, (int level, int price)[] eggs)
	{
		string name = type.ToString();
		return new EggRaceData
		{
			RaceType = type, Index = (int)type, Price = price, MinLvlRequared = minLevel, InAppOnly = inApp,
			Armor = armor, Jump = jump, Damage = damage, Weight = weight,
			MinutesNeededForFullFill = 30, EnergyNeededToClean = 3,
			RacePackStoreID = type == RaceTypes.Chicken ? "" : "com.eggfight.pack." + name.ToLowerInvariant(),
			RaceProfileImageName = "Race" + name,
			ModelFull = Player.Prefab(() =>
			{
				var g = new GameObject(name + " Egg");
				g.AddComponent<MeshFilter>();
				g.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = name + " Skin" }, new Material { name = name + " Cracks" } };
				return g;
			}),
			ModelBreaking = Player.Prefab(() =>
			{
				var g = new GameObject(name + " Broken Egg");
				for (int i = 0; i < 3; i++)
				{
					var piece = Child(g, "Shard" + i, 0, 0.3f * (i - 1));
					piece.AddComponent<MeshRenderer>();
					piece.AddComponent<Rigidbody>();
				}
				return g;
			}),
			// The trail while the egg flies: the chicken's is an object shown only then, the others' a particle system.
			FlyEffect = Player.Prefab(() =>
			{
				var g = new GameObject(name + " Fly Effect");
				if (type == RaceTypes.Chicken) { g.AddComponent<FlyEffectChicken>(); g.SetActive(false); }
				else { g.AddComponent<FlyEffectParticle>(); g.AddComponent<ParticleSystem>().playOnAwake = false; }
				return g;
			}),
			SoundList = Enumerable.Range(0, 4).Select(i => Clip(name + "Sound" + i)).ToArray(),
			GuyList = eggs.Select((e, i) => new EggGuyData
			{
				MinLvlRequared = e.level, Price = e.price, TextureResourceName = "Egg" + name + i, TailEffectColor = Color.white,
			}).ToArray(),
		};
	}

	// ---------------- missions ----------------

	/// <summary>Each mission type: the main missions (gold) and the daily ones (energy, a race each), with the
	/// level they need and their target (ValueConst + level / ValueDivider, as ObjManager works them out).</summary>
	public static void FillMissions(ObjManager missions)
	{
		ObjectiveHolder Mission(ObjManager.ObjTypes type, int minLevel, float value, float divider, bool daily = false) => new ObjectiveHolder
		{
			Type = type, MinLevel = minLevel, ValueConst = value, ValueDivider = divider,
			ObjectiveType = daily ? ObjectiveHolder.ObjectiveGroupType.Daily : ObjectiveHolder.ObjectiveGroupType.Main,
		};
		missions.ObjectiveList = new[]
		{
			Mission(ObjManager.ObjTypes.WinFight, 1, 2, 5),
			Mission(ObjManager.ObjTypes.FightXTimesTotal, 1, 3, 4),
			Mission(ObjManager.ObjTypes.UseSuperPower, 1, 2, 5),
			Mission(ObjManager.ObjTypes.WintWithSuperpower, 2, 1, 10),
			Mission(ObjManager.ObjTypes.CollectXCoins, 2, 500, 20),
			Mission(ObjManager.ObjTypes.MakeXHeadBlocksInTotal, 2, 3, 5),
			Mission(ObjManager.ObjTypes.MakeXAssKickInTotal, 3, 2, 5),
			Mission(ObjManager.ObjTypes.WinXFightsInARow, 3, 2, 10),
			Mission(ObjManager.ObjTypes.FightLocalFight, 3, 1, 20),
			Mission(ObjManager.ObjTypes.FightAgainstOtherPeople, 3, 2, 20),
			Mission(ObjManager.ObjTypes.ShareOnFacebook, 4, 1, 50),
			Mission(ObjManager.ObjTypes.ShareOnTwitter, 4, 1, 50),
			Mission(ObjManager.ObjTypes.WinWithoutUsingSuper, 4, 1, 10),
			Mission(ObjManager.ObjTypes.WinPerfectMatch, 5, 1, 10),
			Mission(ObjManager.ObjTypes.FightAgainstStrongerRace, 5, 1, 10),
			Mission(ObjManager.ObjTypes.ShareOnEveryPlay, 6, 1, 50),
			Mission(ObjManager.ObjTypes.WinWithLessHeathThanX, 6, 30, 5),
			Mission(ObjManager.ObjTypes.WinWithoutHeadBlock, 6, 1, 10),
			Mission(ObjManager.ObjTypes.WinWithoutAssKick, 6, 1, 10),
			Mission(ObjManager.ObjTypes.WinUnderXSeconds, 7, 60, 2),
			Mission(ObjManager.ObjTypes.WinFightForDays, 8, 2, 20),
			Mission(ObjManager.ObjTypes.WinWithoutGettingHitBySuper, 8, 1, 10),
			Mission(ObjManager.ObjTypes.LoseRoundToOpponentWithXHealth, 9, 30, 5),
			Mission(ObjManager.ObjTypes.DontDealDamageForXSeconds, 9, 10, 10),
			Mission(ObjManager.ObjTypes.AirTime, 10, 2, 10),
		};
		missions.DailyObjectiveList = new[]
		{
			Mission(ObjManager.ObjTypes.FightWithRace, 1, 2, 10, true),
			Mission(ObjManager.ObjTypes.WinAFightWithChickenToX, 1, 1, 20, true),
			Mission(ObjManager.ObjTypes.UnlockAllEggsOfARace, 6, 0, 1, true),
			Mission(ObjManager.ObjTypes.UnlockRace, 12, 0, 1, true),
		};
		missions.DailyCompleteObj = Mission(ObjManager.ObjTypes.DailyComplete, 1, 0, 1, true);
	}

	// ---------------- store ----------------

	// PriceUnity is the price plus a cent, as the game reads it ("$ " + (PriceUnity - .01), and in cents for analytics).
	static StoreManager.StoreItemObject Item(StoreManager.StoreItemObject.StoreItemType type, int amount, float price, string id, string sprite,
		StoreManager.StoreItemObject.SponsorType sponsor = StoreManager.StoreItemObject.SponsorType.None) => new StoreManager.StoreItemObject
	{
		Type = type, Amonth = amount, PriceUnity = price, AppleId = id, ImageSpriteName = sprite, Sponsor = sponsor,
	};

	/// <summary>Gold and energy packs (paid, and free for a video, a share or an invite), the products (mission skip,
	/// Owl and Snake unlocks, coin doubler, a race pack per race but Chicken); Unibill's inventory lists the paid ids.</summary>
	public static void FillStore(StoreManager store)
	{
		var gold = StoreManager.StoreItemObject.StoreItemType.GoldPack;
		var energy = StoreManager.StoreItemObject.StoreItemType.EnergyPack;
		var sponsor = new { video = StoreManager.StoreItemObject.SponsorType.Everyplay, facebook = StoreManager.StoreItemObject.SponsorType.Facebook,
			friend = StoreManager.StoreItemObject.SponsorType.FacebookFriend, twitter = StoreManager.StoreItemObject.SponsorType.Twitter };
		store.StoreGoldItems = new List<StoreManager.StoreItemObject>
		{
			Item(gold, 100, 0, "", "GoldVideo", sponsor.video),
			Item(gold, 250, 0, "", "GoldFacebook", sponsor.facebook),
			Item(gold, 250, 0, "", "GoldTwitter", sponsor.twitter),
			Item(gold, 1000, 1, "com.eggfight.gold1000", "GoldPack1"),
			Item(gold, 5000, 3, "com.eggfight.gold5000", "GoldPack2"),
			Item(gold, 12000, 5, "com.eggfight.gold12000", "GoldPack3"),
		};
		store.StoreEnergyItems = new List<StoreManager.StoreItemObject>
		{
			Item(energy, 1, 0, "", "EnergyVideo", sponsor.video),
			Item(energy, 2, 0, "", "EnergyInvite", sponsor.friend),
			Item(energy, 10, 1, "com.eggfight.energy10", "EnergyPack1"),
			Item(energy, 30, 2.5f, "com.eggfight.energy30", "EnergyPack2"),
		};
		store.Products = new List<StoreManager.StoreItemObject>
		{
			Item(StoreManager.StoreItemObject.StoreItemType.ObjectiveSkip, 1, 1, "com.eggfight.skip", ""),
			Item(StoreManager.StoreItemObject.StoreItemType.OwlUnlock, 1, 2, "com.eggfight.owl", "OwlUnlock"),
			Item(StoreManager.StoreItemObject.StoreItemType.SnakeUnlock, 1, 2, "com.eggfight.snake", "SnakeUnlock"),
			Item(StoreManager.StoreItemObject.StoreItemType.CoinDubler, 1, 3, "com.eggfight.coindoubler", "CoinDoubler"),
		};
		foreach (RaceTypes race in System.Enum.GetValues(typeof(RaceTypes)))
			if (race != RaceTypes.Chicken)
				store.Products.Add(Item(StoreManager.StoreItemObject.StoreItemType.RacePack, 1, 4, "com.eggfight.pack." + race.ToString().ToLowerInvariant(), "RacePack"));
		// Unibill's inventory is the store configuration's product list (the host sets it: Player.Reset clears it).
		Unibiller.InventoryIds.Clear();
		Unibiller.InventoryIds.AddRange(store.StoreGoldItems.Concat(store.StoreEnergyItems).Concat(store.Products).Select(i => i.AppleId).Where(id => id != ""));
	}

	// ---------------- maps ----------------

	public static readonly MapManager.MapHolder[] Maps =
	{
		new MapManager.MapHolder { Name = "Farm", ResourceName = "Maps/Farm", BackgroundColor = new Color(0.5f, 0.8f, 1f, 1), AmbientColor = new Color(0.8f, 0.8f, 0.7f, 1) },
		new MapManager.MapHolder { Name = "Ice", ResourceName = "Maps/Ice", BackgroundColor = new Color(0.7f, 0.9f, 1f, 1), AmbientColor = new Color(0.7f, 0.8f, 0.9f, 1) },
	};

	/// <summary>The map prefabs, under their Resources names: ground, audience (front row), weather and sounds.</summary>
	public static void RegisterMaps()
	{
		foreach (var map in Maps)
			Player.RegisterPrefab(map.ResourceName, () =>
			{
				var root = new GameObject("Map " + map.Name);
				var handler = root.AddComponent<MapMainHandler>();
				handler.EggRiseEffect = Clip(map.Name + "EggRise");
				handler.GroundHitEffect = new[] { Clip(map.Name + "GroundHit0"), Clip(map.Name + "GroundHit1") };
				handler.MapThumbnail = Blank(map.Name + "Thumbnail");
				var effects = root.AddComponent<MapEnviromentEffectPlacer>();
				effects.MyMapMaterial = new Material { name = map.Name + "Material" };
				effects.EnviromentEffect = Add<ParticleSystem>(root, "Weather");
				effects.FrontRow = Child(root, "FrontRow", 0, -2);
				for (int i = 0; i < 3; i++) Child(effects.FrontRow, "Crowd" + i, -6 + 6 * i, 0);
				var ground = Child(root, "Ground", 0, -7.5f);
				ground.tag = "Ground";
				ground.AddComponent<BoxCollider>().size = new Vector3(40, 1, 10);
				ground.AddComponent<GroundColliderController>().effectGroundHitByEggSmoke = Add<ParticleSystem>(ground, "Smoke");
				return root;
			});
	}
}
