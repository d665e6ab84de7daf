// Egg Fight's fight scene "GameScene01" (see EggFightScenes.cs), built as its scene file would hold it, and the
// prefabs the fight needs: the egg base, the user and AI parts, coins, effects, the super powers' Resources
// prefabs, the arena, the HUD, the pause question and the end screen. The races' models and the maps come with
// the loading scene's managers (EggFightLoading.cs); the Yes/No popup, top bar and store are the menu's.
//
// Layout: the camera looks at the arena from +z (turned half round, orthographic), so the player's egg (spawn
// point 1, x = +6) is on the screen's left and the opponent's (x = -6) on its right, and the game's effects,
// placed at a higher z, are in front of the eggs. The floor's top is at y = -7, the borders at x = ±21.
using System.Linq;
using UnityEngine;

public static partial class EggFightScenes
{
	/// <summary>
	/// The fight scene's builder hands the whole scene to EggFightGame.Build, which registers the
	/// super powers' prefabs before it creates any object.
	/// </summary>
	static void BuildGame() => EggFightGame.Build();
}

/// <summary>
/// Builds the fight scene's objects and wires their inspector fields in code. Build is the only
/// public entry; every other member is a helper that makes one part and returns it for Build to
/// assign.
/// </summary>
public static class EggFightGame
{
	/// <summary>Resources names of the super powers' prefabs (EggSuperPowerController's inspector strings).</summary>
	public const string OwlHandler = "SuperPowers/OwlHandler", ParrotShip = "SuperPowers/PirateShip", PenguinKamikaze = "SuperPowers/PenguinKamikaze";
	/// <summary>
	/// Go copies the parent's layer onto each child, so a root only needs its layer set before its
	/// children are made. The UI root, egg, coin and penguin set theirs first, which puts their
	/// whole subtree on UILayer, EggLayer or PieceLayer.
	/// </summary>
	const int UILayer = 5, EggLayer = 11, PieceLayer = 12;

	// ---------------- small parts ----------------
	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// Passing false keeps the local transform, so the x, y and z set next are relative to the
		// parent. The layer is copied only here, so a later change to the parent's layer does not
		// reach the child. Without a parent the position is a world position and the layer stays
		// the default.
		if (parent != null) { g.layer = parent.gameObject.layer; g.transform.SetParent(parent, false); }
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}
	/// <summary>
	/// Creates a named object, adds one component of type T and returns that component. Callers
	/// reach the object through its gameObject or transform.
	/// </summary>
	static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component => Go(name, parent, x, y, z).AddComponent<T>();
	/// <summary>
	/// Returns the same object it deactivated, so an inactive part can be built and assigned in one
	/// expression.
	/// </summary>
	static GameObject Off(GameObject g) { g.SetActive(false); return g; }
	/// <summary>
	/// Names are numbered from 1. For example, Clips("Damage", 3) asks EggFightKit.Clip for
	/// Damage1, Damage2 and Damage3, in that order.
	/// </summary>
	static AudioClip[] Clips(string name, int n) => Enumerable.Range(1, n).Select(i => EggFightKit.Clip(name + i)).ToArray();
	/// <summary>
	/// Each announcer picture is a sprite named after it, with a 512 by 128 rect over a texture
	/// from EggFightKit.Blank of the same name.
	/// </summary>
	static Sprite Picture(string name) => new Sprite { name = name, rect = new Rect(0, 0, 512, 128), texture = EggFightKit.Blank(name) };
	/// <summary>
	/// playOnAwake is off, so no effect runs just because its egg or prefab becomes active.
	/// </summary>
	static ParticleSystem Particles(string name, Transform parent = null) { var p = Add<ParticleSystem>(name, parent); p.playOnAwake = false; return p; }
	/// <summary>
	/// Effect and EffectPs both make the same unparented particle object through Player.Prefab.
	/// They differ only in returning a Transform or a ParticleSystem, matching the type of the
	/// field that receives it.
	/// </summary>
	static Transform Effect(string name) => Player.Prefab(() => Particles(name).transform);
	static ParticleSystem EffectPs(string name) => Player.Prefab(() => Particles(name));
	/// <summary>
	/// A material that carries only its name.
	/// </summary>
	static Material Mat(string name) => new Material { name = name };
	static MeshRenderer Mesh(string name, Transform parent, params string[] materials)
	{
		var r = Add<MeshRenderer>(name, parent);
		// Makes one material per name, in the given order, and leaves the renderer's materials
		// alone when no name is passed. The pirate hull reads the first one back as
		// sharedMaterial.
		if (materials.Length > 0) r.sharedMaterials = materials.Select(Mat).ToArray();
		return r;
	}
	static UILabel Label(string name, Transform parent, string text = "", bool enabled = true)
	{
		var l = Add<UILabel>(name, parent);
		l.text = text;
		// The end screen passes enabled false for its reward lines, so those labels start hidden
		// while the total stays visible.
		l.enabled = enabled;
		return l;
	}
	static UIButton Button(string name, Transform parent)
	{
		var b = Add<UIButton>(name, parent);
		// NGUI delivers presses through colliders, so a button without this BoxCollider would
		// never receive a touch.
		b.gameObject.AddComponent<BoxCollider>();
		return b;
	}
	static ProfileBarController Bar(string name, Transform parent, bool rightToLeft, bool super = false)
	{
		var g = Go(name, parent);
		g.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		var bar = g.AddComponent<ProfileBarController>();
		// rightToLeft picks the side. The opponent's bars fill right to left and are flagged as
		// the opponent's; the user's fill left to right.
		bar.fillingDirection = rightToLeft ? ProfileBarController.BarFillingDirection.rightToLeft : ProfileBarController.BarFillingDirection.leftToRight;
		bar.isUserProfileBar = !rightToLeft;
		bar.isOpponentProfileBar = rightToLeft;
		// A super bar starts empty with the colour changer on; a health bar starts full. For
		// example, Bar("OpponentSuperBar", ..., true, true) fills right to left from 0 and pulses
		// towards (1, 0.8, 0) every 0.5.
		bar.initialFillRate = super ? 0 : 1;
		bar.isEchoLoginColorChanger = super;
		bar.colorToChange = new Vector4(1, 0.8f, 0, 1);
		bar.timeForColorChangeLoop = 0.5f;
		return bar;
	}

	// ---------------- the egg ----------------
	static GameObject EggBase() => Player.Prefab(() =>
	{
		// GameManager spawns this egg for both sides; the user or AI behaviour comes from separate
		// parts. Tag and layer are set before any child, so Models, Full, Shield, Broken and the
		// effects all inherit EggLayer.
		var egg = Go("EggBase");
		egg.tag = "Egg";
		egg.layer = EggLayer;
		egg.AddComponent<Rigidbody>();
		egg.AddComponent<SphereCollider>();
		egg.AddComponent<AudioSource>();
		var ec = egg.AddComponent<EggController>();
		var sp = egg.AddComponent<EggSuperPowerController>();
		var models = Go("Models", egg.transform);
		// Full and Broken both sit under Models, so whatever the rotate controller does to Models
		// turns both states of the egg alike.
		ec.eggRotateController = models.AddComponent<EggRotateController>();
		ec.EggFullObject = Go("Full", models.transform);
		// Shield has its own SphereCollider under Full, so it exists only as part of the full egg,
		// separate from the root's collider.
		Go("Shield", ec.EggFullObject.transform).AddComponent<SphereCollider>();
		// The crack handler on Full gets a direct reference back to the EggController on the root.
		ec.EggFullObject.AddComponent<EggCrackHandler>().controller = ec;
		ec.EggBrokenObject = Go("Broken", models.transform);
		Go("FlyEffect", egg.transform);

		// The two controllers point at each other (see also sp.eggController below), and both sit
		// on the egg's root.
		ec.SuperPowerController = sp;
		ec.colorOnHit = new Color(1, 0.3f, 0.3f, 1);
		// These effects are children, so they move with the egg. The head block and crack effects
		// are standalone prefabs from Effect instead.
		ec.firstJumpEffect = Particles("FirstJumpEffect", egg.transform);
		ec.secondJumpEffect = Particles("SecondJumpEffect", egg.transform);
		ec.eggHitEffect = Particles("HitEffect", egg.transform);
		ec.eggAssKickEffect = Particles("AssKickEffect", egg.transform);
		ec.eggPiecesEffect = Particles("PiecesEffect", egg.transform);
		ec.dieAndSoulEscapeEffect = Particles("SoulEffect", egg.transform);
		ec.groundHitEffect = Particles("GroundHitEffect", egg.transform);
		ec.HeadBlockEffectPref = Effect("HeadBlockEffect");
		ec.EndlessModeCrackPref = Effect("CrackEffect");
		ec.CollectableCoinPref = Coin();
		ec.CrackDownEggFx = EggFightKit.Clip("CrackDown");
		ec.HeadBlockSoundFX = EggFightKit.Clip("HeadBlock");
		ec.DamageSoundFXList = Clips("Damage", 3);
		ec.JumpAttackSoundFXList = Clips("JumpAttack", 3);

		sp.eggController = ec;
		sp.DuckTargetPref = DuckTarget();
		sp.DizzyPref = Effect("Dizzy");
		sp.ShielfPref = Effect("ShieldBubble");
		sp.EyePatchPref = Effect("EyePatch");
		// The snake picture rises 8 units in half a second, from y = -12, below the floor's top at
		// -7, to y = -4.
		sp.SnakePowerImagePref = Player.Prefab(() =>
		{
			var t = Add<TweenPosition>("SnakeStrike");
			t.from = new Vector3(0, -12, 0); t.to = new Vector3(0, -4, 0); t.duration = 0.5f;
			return t;
		});
		// The flock starts unparented at y = 8, 14 above the spawn points' height of -6.
		sp.FlockOfBirds = Player.Prefab(() => Add<ParticleEmitter>("FlockOfBirds", null, 0, 8, 0));
		sp.ChickenPowerEffect = EffectPs("PowerHalo");
		sp.CharmelionPowerEffect = EffectPs("CamouflageCloud");
		sp.OwlMaterial = Mat("OwlEgg");
		sp.CharmelionMaterial = Mat("CamouflageEgg");
		sp.SnakePowerSounds = Clips("SnakeStrike", 3);
		sp.DuckSoundFloak = EggFightKit.Clip("DuckFlock");
		sp.CharmelionSoundAppear = EggFightKit.Clip("CamouflageAppear");
		sp.CharmelionSoundBlend = EggFightKit.Clip("CamouflageBlend");
		sp.ChickenSoundFXDrill = EggFightKit.Clip("ChickenDrill");
		sp.ChickenSoundFXHalo = EggFightKit.Clip("ChickenHalo");
		// These strings must equal the names that RegisterPowers registers; both sides use the
		// same constants, so editing a constant keeps them matched.
		sp.OwlHandlerResourceName = OwlHandler;
		sp.ParrotShipResourceName = ParrotShip;
		sp.PenguenKamikazeResourceName = PenguinKamikaze;
		sp.ParrotPowerDuration = 10;
		sp.DuckPowerDuration = 7;
		return egg;
	});

	/// <summary>A coin that bursts from a cracked egg (EggController.CollectableCoinPref).</summary>
	static Transform Coin() => Player.Prefab(() =>
	{
		// The layer is set before Collider and Mesh are created, so they inherit PieceLayer. The
		// Rigidbody is on the root, while the collider sits on a child.
		var coin = Go("Coin");
		coin.layer = PieceLayer;
		coin.AddComponent<Rigidbody>();
		var handler = coin.AddComponent<CollectableCoinHandler>();
		handler.CoinSoundFXList = Clips("Coin", 2);
		handler.ShinyParticle = EffectPs("CoinShine");
		Go("Collider", coin.transform).AddComponent<SphereCollider>();
		Mesh("Mesh", coin.transform, "Coin");
		return coin.transform;
	});

	static DuckTargetObject DuckTarget() => Player.Prefab(() =>
	{
		// The duck target deals 2 damage and picks from two fly sounds, DuckFly1 and DuckFly2.
		var duck = Go("DuckTarget");
		duck.layer = PieceLayer;
		duck.AddComponent<Rigidbody>();
		duck.AddComponent<AudioSource>();
		duck.AddComponent<SphereCollider>();
		var d = duck.AddComponent<DuckTargetObject>();
		d.Damage = 2;
		d.TargetEffect = EffectPs("DuckTargetMark");
		d.ExplodeEffect = EffectPs("DuckExplosion");
		d.FlySound = Clips("DuckFly", 2);
		d.ExplodeSound = EggFightKit.Clip("DuckExplode");
		return d;
	});

	// ---------------- the super powers' Resources prefabs ----------------
	static void RegisterPowers()
	{
		// The powers' prefabs are registered under the Resources names that
		// EggSuperPowerController holds as strings. The egg therefore reaches them by name, not by
		// reference, and Build must run this before any egg exists.
		Player.RegisterPrefab(OwlHandler, () =>
		{
			var owl = Add<OwlSuperPowerHandler>("OwlHandler");
			owl.SlashPref = EffectPs("OwlSlash");
			owl.NumberOfEyes = 5;
			owl.MinY = -4; owl.MaxY = 4; owl.MaxX = 12;
			owl.BlackBoxFadeDuration = 1;
			owl.EyeAttackDuration = 2;
			owl.Damage = 6;
			// BlackBox sits 12 units towards the camera, which is at z = 20 looking down -z, so it
			// covers the eggs at z = 0.
			owl.BlackBox = Add<SpriteRenderer>("BlackBox", owl.transform, 0, 0, 12);
			owl.FunnyEyeAnimationPref = Player.Prefab(() => Add<Animator>("FunnyEye"));
			owl.EvilEyeAnimationPref = Player.Prefab(() => Add<Animator>("EvilEye"));
			owl.MoonAndSun = Go("MoonAndSun", owl.transform);
			return owl.gameObject;
		});
		Player.RegisterPrefab(ParrotShip, () =>
		{
			// z = -2 puts the ship behind the eggs as the camera sees them, and y = 2 raises it
			// above the arena's middle.
			var ship = Add<PriteShipHandler>("PirateShip", null, 0, 2, -2);
			ship.AllMightyFlightSpeed = 10;
			ship.PriteMaterial = Mesh("Hull", ship.transform, "PirateShip").sharedMaterial;
			// Each cannon starts with its hatch open and the closed hatch inactive.
			PirateCanonHandler Cannon(int i, float x)
			{
				var c = Add<PirateCanonHandler>("Cannon" + i, ship.transform, x);
				c.HatchOpen = Go("HatchOpen", c.transform);
				c.HatchClose = Off(Go("HatchClose", c.transform));
				c.Canon = Go("Canon", c.transform);
				return c;
			}
			// Cannons at x = -6, 0 and 6 line up with the two spawn points at ±6 and the middle
			// between them.
			ship.Cannon1 = Cannon(1, -6); ship.Cannon2 = Cannon(2, 0); ship.Cannon3 = Cannon(3, 6);
			ship.ParrotBombPref = Player.Prefab(() =>
			{
				var bomb = Add<ParrotBombHandler>("ParrotBomb");
				bomb.gameObject.layer = PieceLayer;
				bomb.gameObject.AddComponent<Rigidbody>();
				bomb.gameObject.AddComponent<SphereCollider>();
				// Bombs are shot straight down at 20 units per second along -y.
				bomb.ShootingVelocity = new Vector3(0, -20, 0);
				bomb.Damage = 4;
				bomb.DizzyDuration = 2;
				bomb.ExplodeEffect = EffectPs("BombExplosion");
				bomb.ExplodeSound = EggFightKit.Clip("BombExplode");
				return bomb;
			});
			ship.ShootEffectPref = Effect("CannonSmoke");
			// The cannon sound is an AudioSource on the ship itself, with its clip set here.
			ship.ShootSoundFX = ship.gameObject.AddComponent<AudioSource>();
			ship.ShootSoundFX.clip = EggFightKit.Clip("CannonShot");
			return ship.gameObject;
		});
		Player.RegisterPrefab(PenguinKamikaze, () =>
		{
			// The penguin is tagged SuperPowerEgg and its layer is set before Body is made, so the
			// mesh child also gets PieceLayer.
			var penguin = Add<PenguenKamikazeHandler>("PenguinKamikaze");
			penguin.tag = "SuperPowerEgg";
			penguin.gameObject.layer = PieceLayer;
			penguin.gameObject.AddComponent<Rigidbody>();
			penguin.gameObject.AddComponent<AudioSource>();
			penguin.gameObject.AddComponent<SphereCollider>();
			Mesh("Body", penguin.transform, "Penguin");
			penguin.EnemyTexture = EggFightKit.Blank("PenguinEnemy");
			penguin.Damage = 2;
			penguin.ExplodeEffect = EffectPs("PenguinExplosion");
			// Jump speeds range from 200 to 400.
			penguin.JumpSpeedMin = 200; penguin.JumpSpeedMax = 400;
			return penguin.gameObject;
		});
	}

	// ---------------- the arena ----------------
	/// <summary>The borders, and the place where MapManager puts the map (its looks and its ground, whose top is at
	/// y = -7, where the game's code puts it: a snake dives to -10.5 below it and comes back up at -6).</summary>
	static void Arena()
	{
		// The camera is turned half round, so +x is the screen's left; that is why BorderLeft is
		// at x = 21. Each border is 2 wide, so its inner face is at ±20.
		foreach (var (name, x) in new[] { ("BorderLeft", 21f), ("BorderRight", -21f) })
		{
			var border = Go(name, null, x, 0);
			border.tag = "Border";
			border.AddComponent<BoxCollider>().size = new Vector3(2, 40, 10);
		}
		// Singleton.Awake keeps objects only in LoadingFromMenuToGame. This marker therefore stays
		// a plain scene object, found through Instance by FindObjectOfType, and is gone with the
		// fight scene.
		Add<MapSummonPlace>("Map");
	}

	// ---------------- the scene ----------------
	public static void Build()
	{
		// Registered first, so the Resources names exist before the egg prefab that refers to them
		// is built.
		RegisterPowers();

		var camera = Add<Camera>("Main Camera", null, 0, 0, 20);
		camera.tag = "MainCamera";
		// Rotating 180 about y makes the camera look along -z, which mirrors x on screen. An
		// orthographic size of 12 shows 24 units of height, from y = -12 to 12 around the camera.
		camera.transform.rotation = Quaternion.Euler(0, 180, 0);
		camera.orthographic = true;
		camera.orthographicSize = 12;
		// SmoothFollow2D takes its offset on the first frame it follows. With the eggs at the
		// spawn points, their middle is (0, -6), so the offset is (0, 6) and the camera holds the
		// eggs 6 below its centre.
		var follow = camera.gameObject.AddComponent<SmoothFollow2D>();
		camera.gameObject.AddComponent<AudioListener>();
		Add<Light>("11 Directional light");
		Arena();
		new GameObject("MatchManager").AddComponent<MatchManager>();

		var game = Add<GameManager>("GameManager");
		game.EggBase = EggBase();
		// Both spawn points are at y = -6, one unit above the floor's top at -7, and 12 units
		// apart in x.
		game.SpawnPoint1 = Go("SpawnPoint1", null, 6, -6).transform;
		game.SpawnPoint2 = Go("SpawnPoint2", null, -6, -6).transform;
		// The user part carries input and EggUser together; the AI part carries only
		// EggAIDiveKick.
		game.EggUserComponentPref = Player.Prefab(() => { var g = Go("EggUserComponent"); g.AddComponent<EggUser>(); g.AddComponent<InputEggController>(); return g; });
		game.EggAIComponentPref = Player.Prefab(() => Add<EggAIDiveKick>("EggAIComponent").gameObject);
		game.cameraScript = follow;
		// The versus camera starts inactive.
		game.versusCamera = Off(Go("VersusCamera"));
		game.SameEggOpponentColor = new Color(0.6f, 0.6f, 1, 1);

		var effects = Add<InGameEffectManager>("InGameEffects");
		effects.lineObject = Player.Prefab(() => Mesh("SpeedLine", null, "SpeedLine").gameObject);
		effects.materialSuperBonusLine = Mat("SpeedLine");

		var ui = Go("UI Root");
		// Set before any UI child is made, so every object built under the root inherits layer 5,
		// Unity's UI layer.
		ui.layer = UILayer;
		Hud(ui.transform, effects);
		FightText(ui.transform);
		Pause(ui.transform);
		EndScreen(ui.transform);
		var fade = Add<UISprite>("Fade", ui.transform);
		var fadeTween = fade.gameObject.AddComponent<TweenAlpha>();
		// The fade runs from opaque to clear, but the tween starts disabled, so nothing fades
		// until GuiFadeInOutHelper uses myTween.
		fadeTween.from = 1; fadeTween.to = 0; fadeTween.enabled = false;
		fade.gameObject.AddComponent<GuiFadeInOutHelper>().myTween = fadeTween;
		var tutorial = Add<UITutorialHelper>("Tutorial", ui.transform);
		// UITutorialHelper.Start hides StepsPanel, and StepLabel is its child, so the steps stay
		// hidden until the tutorial shows its first one.
		tutorial.StepsPanel = Go("TutorialSteps", tutorial.transform);
		tutorial.StepLabel = Label("TutorialStep", tutorial.StepsPanel.transform);
	}

	/// <summary>The fight HUD: bars, round pips, avatars and names, combo texts, the super button.</summary>
	static void Hud(Transform ui, InGameEffectManager effects)
	{
		var hud = Go("HUD", ui);
		// HudClosingHelper sits on the UI root rather than the HUD, so it still exists while the
		// HUD object it holds is turned off.
		ui.gameObject.AddComponent<HudClosingHelper>().HudComonent = hud;
		effects.versusBarAll = Go("VersusBar", hud.transform);
		effects.versusBarLeft = Go("VersusBarLeft", effects.versusBarAll.transform);
		effects.versusBarRight = Go("VersusBarRight", effects.versusBarAll.transform);
		// The user's bars and effects go under the left half, matching the user's egg on the
		// screen's left.
		effects.effectSuperBarFullUser = Go("SuperFullEffectUser", effects.versusBarLeft.transform);
		effects.effectSuperBarFullOpponent = Go("SuperFullEffectOpponent", effects.versusBarRight.transform);

		var counts = hud.AddComponent<MatchCountShowHandler>();
		var pips = Go("RoundPips", hud.transform);
		counts.Player1Win1 = Go("Player1Win1", pips.transform);
		counts.Player1Win2 = Go("Player1Win2", pips.transform);
		counts.Player2Win1 = Go("Player2Win1", pips.transform);
		counts.Player2Win2 = Go("Player2Win2", pips.transform);
		// The round pips group is what endless mode turns off.
		counts.EndlessModeToCloseObj = new[] { pips };
		counts.PlayerHealthBar = Bar("PlayerHealthBar", effects.versusBarLeft.transform, false);
		counts.PlayerHealthBarRed = Bar("PlayerHealthBarRed", effects.versusBarLeft.transform, false);
		counts.PlayerSuperBar = Bar("PlayerSuperBar", effects.versusBarLeft.transform, false, true);
		counts.OpponentHealthBar = Bar("OpponentHealthBar", effects.versusBarRight.transform, true);
		counts.OpponentHealthBarRed = Bar("OpponentHealthBarRed", effects.versusBarRight.transform, true);
		counts.OpponentSuperBar = Bar("OpponentSuperBar", effects.versusBarRight.transform, true, true);
		var maps = Singleton<MapManager>.Instance;
		// One atlas name per map of MapManager. For example, three maps give VersusAtlas0 to
		// VersusAtlas2. Instance is null when no manager exists, which gives the single name
		// VersusAtlas0.
		counts.MapVersusAtlasNames = Enumerable.Range(0, maps != null && maps.MapList != null ? maps.MapList.Length : 1).Select(i => "VersusAtlas" + i).ToArray();
		counts.VersusAtlasMatarial = Mat("VersusAtlas");

		var avatars = hud.AddComponent<FightAvatarHandler>();
		avatars.AvatarUs = Add<UITexture>("AvatarUs", effects.versusBarLeft.transform);
		avatars.LabelUs = Label("NameUs", effects.versusBarLeft.transform);
		avatars.AvatarOpponent = Add<UITexture>("AvatarOpponent", effects.versusBarRight.transform);
		avatars.LabelOpponent = Label("NameOpponent", effects.versusBarRight.transform);

		var combo = hud.AddComponent<InGameComboManager>();
		combo.textComboUser = Add<TextMesh>("ComboUser", hud.transform);
		combo.textComboOpponent = Add<TextMesh>("ComboOpponent", hud.transform);
		combo.colorCombo = new Color(1, 0.9f, 0.2f, 1);

		var super = Button("SuperButton", hud.transform);
		var superBar = super.gameObject.AddComponent<ButtonSuperBar>();
		superBar.buttonSuperBar = super;
		// The button's effect starts inactive and its alpha tween starts disabled.
		superBar.ButtonEffect = Off(Go("SuperButtonEffect", super.transform));
		superBar.buttonSuperBarColorTween = super.gameObject.AddComponent<TweenAlpha>();
		superBar.buttonSuperBarColorTween.enabled = false;
	}

	/// <summary>The announcer: round, fight, KO and time-out pictures, texts and voices.</summary>
	static void FightText(Transform ui)
	{
		var text = Add<FightTextController>("FightText", ui);
		text.audioSource = text.gameObject.AddComponent<AudioSource>();
		text.FightTextSprite = Add<UI2DSprite>("FightPicture", ui);
		// The picture, label and quad all start hidden.
		text.FightTextSprite.enabled = false;
		text.FightTestLabel = Label("FightLabel", ui, "", false);
		text.StaticFightQuad = Mesh("FightQuad", ui, "Fight");
		text.StaticFightQuad.gameObject.SetActive(false);
		text.Round1Texture = Picture("Round1"); text.Round2Texture = Picture("Round2"); text.FinalRoundTexture = Picture("FinalRound");
		text.TimeOutTexture = Picture("TimeOut"); text.KoTexture = Picture("KO");
		text.SoundFight = EggFightKit.Clip("Fight"); text.SoundRound1 = EggFightKit.Clip("Round1"); text.SoundRound2 = EggFightKit.Clip("Round2"); text.SoundRoundFinal = EggFightKit.Clip("FinalRound");
		text.SoundRound1TR = EggFightKit.Clip("Round1TR"); text.SoundRound2TR = EggFightKit.Clip("Round2TR");
		text.SoundKO = EggFightKit.Clip("KO"); text.SoundKOTR = EggFightKit.Clip("KOTR"); text.SoundTimeout = EggFightKit.Clip("TimeOut");
		text.SoundPerfect = EggFightKit.Clip("Perfect"); text.SoundPerfectTR = EggFightKit.Clip("PerfectTR");
		text.FirstCrackEN = EggFightKit.Clip("FirstCrack"); text.FirstCrackTR = EggFightKit.Clip("FirstCrackTR");
		text.HeadBlock = Clips("HeadBlockVoice", 2); text.HeadBlockTR = Clips("HeadBlockVoiceTR", 2);
		FightTextController.TextVoicePair Pair(string t, string voice = null) => new FightTextController.TextVoicePair { Text = t, Sound = voice == null ? null : EggFightKit.Clip(voice) };
		// One per race, in RaceTypes order.
		string[] powers = { "Chicken Drill!", "Duck Storm!", "Camouflage!", "Pirate Ship!", "Kamikaze Penguins!", "Owl Night!", "Snake Strike!" };
		string[] powersTR = { "Tavuk Matkabı!", "Ördek Fırtınası!", "Kamuflaj!", "Korsan Gemisi!", "Kamikaze Penguenler!", "Baykuş Gecesi!", "Yılan Saldırısı!" };
		// The index follows RaceTypes, so Chicken, at 0, gets "Chicken Drill!" with the voice
		// Power0, and Snake, at 6, gets Power6.
		text.SuperPowerSoundsEnglish = powers.Select((t, i) => Pair(t, "Power" + i)).ToArray();
		text.SuperPowerSoundsTurkish = powersTR.Select((t, i) => Pair(t, "PowerTR" + i)).ToArray();
		// The praise and taunts have no voice here: a voice keeps the announcer's source playing (the audio
		// stand-in does not stop a clip), which would hold back the texts that follow.
		text.ComboTextPairList = new[] { Pair("Nice!"), Pair("Great!"), Pair("Awesome!") };
		text.ComboTextPairListBad = new[] { Pair("Ouch!"), Pair("Watch out!") };
		text.ComboTextPairListTR = new[] { Pair("Süper!"), Pair("Harika!") };
		text.GoodTextColor = Color.green;
		text.BadTextColor = Color.red;
		text.MinDamageToShowText = 1.5f;
	}

	/// <summary>The pause button and the question it asks (the menu's Yes/No popup).</summary>
	static void Pause(Transform ui)
	{
		// The pause button's only behaviour comes from ExitToMainMenuHelper.
		Button("PauseButton", ui).gameObject.AddComponent<ExitToMainMenuHelper>();
		// The menu's Yes/No popup is built here as well, from an egg card prefab made by
		// EggFightMenuParts.EggCard(null).
		EggFightMenuParts.YesNo(Player.Prefab(() => EggFightMenuParts.EggCard(null)));
	}

	/// <summary>The end screen (EndGameGuiHandler), the top bar and the versus screen it calls (FightSceenGUISummoner).</summary>
	static void EndScreen(Transform ui)
	{
		var end = Add<EndGameGuiHandler>("EndGame", ui);
		// The end panel starts inactive under its handler.
		var panel = end.EndGamePanel = Off(Go("EndGamePanel", end.transform));
		var p = panel.transform;
		end.RacePicture = Add<UITexture>("RacePicture", p);
		end.EggPicture = Add<UITexture>("EggPicture", p);
		end.Thumbnail = Add<UITexture>("Thumbnail", p);
		end.WinLabel = Label("WinLabel", p, "Win", false);
		end.WinPriceLabel = Label("WinPrice", p, "0", false);
		end.FirstHitLabel = Label("FirstHitLabel", p, "First Hits", false);
		end.FirstHitPriceLabel = Label("FirstHitPrice", p, "0", false);
		end.ComboLabel = Label("ComboLabel", p, "Max Combo", false);
		end.ComboPriceLabel = Label("ComboPrice", p, "0", false);
		end.PerfectLabel = Label("PerfectLabel", p, "Perfect Hits", false);
		end.PerfectPriceLabel = Label("PerfectPrice", p, "0", false);
		end.CollectedLabel = Label("CollectedLabel", p, "Coins", false);
		end.CollectedPriceLabel = Label("CollectedPrice", p, "0", false);
		end.EndlessModeLabel = Label("EndlessLabel", p, "", false);
		end.EndlessModeAmonthLabel = Label("EndlessAmount", p, "", false);
		// Only the total line starts visible; every reward line above it starts with its label
		// disabled.
		end.TotalLabel = Label("TotalLabel", p, "Total");
		end.TotalPriceLabel = Label("TotalPrice", p, "0");
		end.GoldPieceSprite = Add<UISprite>("GoldPiece", p);
		end.EnergyNeededGroup = Off(Go("EnergyNeeded", p));
		end.EnergyNeededToCoolLabel = Label("EnergyNeededCount", end.EnergyNeededGroup.transform);
		end.EveryplayButton = Button("EveryplayButton", p);
		end.EveryplayRewardGroup = Go("EveryplayReward", end.EveryplayButton.transform);
		end.FacebookButton = Button("FacebookButton", p);
		end.TwitterButton = Button("TwitterButton", p);
		// Each button starts inactive and slides up 150 units, from y = -400 to -250, in 0.3, at
		// the given x.
		TweenPosition Tweened(string name, float x)
		{
			var t = Button(name, p).gameObject.AddComponent<TweenPosition>();
			t.from = new Vector3(x, -400, 0); t.to = new Vector3(x, -250, 0); t.duration = 0.3f;
			t.gameObject.SetActive(false);
			return t;
		}
		end.MainMenuButton = Tweened("MainMenuButton", -150);
		end.NextFightButton = Tweened("NextFightButton", 150);

		var summoner = Add<FightSceenGUISummoner>("Summoner", ui);
		// The anchor for the top bar sits 384 above the UI root's centre.
		summoner.TopAnchor = Go("TopAnchor", ui, 0, 384).transform;
		// The menu's top bar (with its level-up card and unlock popup, which it keeps beside it) and store.
		summoner.TopGUIPref = Player.Prefab(() =>
		{
			var bar = EggFightMenuParts.TopBar();
			// Passing false keeps the unlock helper's local transform as it was inside the
			// level-up card.
			bar.LevelUpCard.UnlockHelper.transform.SetParent(bar.transform, false);
			return bar.gameObject;
		});
		summoner.FightSearcherPref = Player.Prefab(() => EggFightMenuParts.FightSearcher().gameObject);
		// The store is built with a null argument.
		EggFightMenuParts.Store(null);
	}
}
