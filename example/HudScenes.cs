// The HUD kit's scenes (001), built in code as their scene files would hold them.
using UnityEngine;

/// <summary>
/// Builds the HUD kit's three scenes in code and registers each under its scene name, so the player
/// can build a scene when it is loaded. The menu scene holds a camera and a GUI whose two items
/// point at the other two scenes by name. The two HUD scenes share the same pieces in the same
/// order: a main camera, four tagged spheres, a HUD manager given marker templates, a debug GUI
/// with crosshair and arrow textures, and an enemy spawner. They differ in how tags map to markers:
/// the Lite scene has one configuration per tag, while the WEB scene has one tag list sharing a
/// single pair of markers.
/// </summary>
public static class HudScenes
{
	public const string Menu = "01 MainMenu", Lite = "02 HUDManager", Web = "03 HUDManagerWEB";

	public static void Register()
	{
		Player.RegisterScene(Menu, BuildMenu);
		Player.RegisterScene(Lite, BuildLite);
		Player.RegisterScene(Web, BuildWeb);
	}

	/// <summary>
	/// Textures carry only a size and a name, and the name is what tells the markers and debug
	/// icons apart.
	/// </summary>
	static Texture2D Blank(string name) => new Texture2D(64, 64) { name = name };

	static Camera MainCamera()
	{
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		// With Unity's default camera looking along +z, the camera at z -10 has Enemy Behind (z
		// -18) behind it and the other spheres in front.
		cam.transform.position = new Vector3(0, 0, -10);
		return cam.AddComponent<Camera>();
	}

	static void BuildMenu()
	{
		MainCamera();
		var menu = new GameObject("GUI").AddComponent<ControllerGUIMain>();
		menu.skinSmallScreen = new GUISkin(); menu.skinBigScreen = new GUISkin();
		menu.mainMenuItems = new[]
		{
			new MainMenuItem { titleOfButton = "HUD Manager (v2 Lite)", nameOfScene = Lite },
			new MainMenuItem { titleOfButton = "HUD Manager WEB (v1)", nameOfScene = Web },
		};
	}

	/// <summary>A target marker: visible ones anywhere, off-screen ones snapped into the screen's inner area.</summary>
	static HUDTargetWEB Target(string texture, bool offScreen) => new HUDTargetWEB
	{
		_texture = Blank(texture),
		_startColor = new Color(1, 0, 0, 1),
		_endColor = new Color(0, 1, 0, 1),
		_availableAreasNormalized = offScreen ? new[] { new Rect(0.05f, 0.05f, 0.9f, 0.9f) } : new Rect[0],
		_snapToArea = offScreen,
		_rotationType = offScreen ? RotationType.FollowTarget : RotationType.RotateConstantly,
	};

	static GameObject Sphere(string name, string tag, Vector3 position)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = position;
		g.AddComponent<MeshRenderer>();
		g.AddComponent<SphereCollider>();
		return g;
	}

	/// <summary>
	/// The enemy is built by this factory and handed to Player.Prefab rather than placed in the
	/// scene; it is then given to the spawner.
	/// </summary>
	static GameObject EnemyPrefab() => Player.Prefab(() =>
	{
		var g = Sphere("Enemy Sphere", "Enemy", Vector3.zero);
		g.AddComponent<Rigidbody>().mass = 2;
		g.AddComponent<ControllerEnemySphere>();
		return g;
	});

	static void Targets()
	{
		Sphere("Enemy Near", "Enemy", new Vector3(2, 0, -2));
		Sphere("Enemy Far", "Enemy", new Vector3(-3, 1, 10));
		Sphere("Enemy Behind", "Enemy", new Vector3(4, 0, -18));
		Sphere("Friend", "Friend", new Vector3(-2, -1, 0));
	}

	static CreateObjects Spawner(bool web)
	{
		var spawner = new GameObject("Spawner").AddComponent<CreateObjects>();
		spawner.isForWEB = web;
		spawner.gameObjectToCreate = EnemyPrefab();
		spawner.positionOfCreatedObject = new Vector3(-2, 0, 4);
		spawner.positionRandomMultiplier = new Vector3(4, 2, 4);
		spawner.limitNumberOfOjbect = 3;
		spawner.frequencyObjectsCreate = 0.5f;
		return spawner;
	}

	static void BuildLite()
	{
		MainCamera();
		Targets();
		var hud = new GameObject("HUD").AddComponent<HUDManager>();
		// Each tag gets its own marker textures and its own limit: up to 3 Enemy markers and 1
		// Friend marker.
		hud.hudConfigurationList = new[]
		{
			new HUDConfiguration { targetTags = new[] { "Enemy" }, maxItemsToShow = 3, targetVisible = Target("enemy-visible", false), targetInvisible = Target("enemy-invisible", true) },
			new HUDConfiguration { targetTags = new[] { "Friend" }, maxItemsToShow = 1, targetVisible = Target("friend-visible", false), targetInvisible = Target("friend-invisible", true) },
		};
		var debug = new GameObject("GUI Debug").AddComponent<ControllerGUIDebugHUDManager>();
		debug.skinSmallScreen = new GUISkin(); debug.skinBigScreen = new GUISkin();
		debug.texturesVisible = new[] { Blank("crosshair-1"), Blank("crosshair-2") };
		debug.texturesInvisible = new[] { Blank("arrow-1"), Blank("arrow-2") };
		// The spawner's isForWEB flag is false here and true in BuildWeb, matching the kind of HUD
		// manager the scene holds.
		Spawner(false);
	}

	static void BuildWeb()
	{
		MainCamera();
		Targets();
		var hud = new GameObject("HUD").AddComponent<HUDManagerWEB>();
		// Both tags share one pair of marker templates, with at most 4 markers shown.
		hud.targetTags = new[] { "Enemy", "Friend" };
		hud.maxItemsToShow = 4;
		hud.targetVisible = Target("target-visible", false);
		hud.targetInvisible = Target("target-invisible", true);
		var debug = new GameObject("GUI Debug").AddComponent<ControllerGUIDebugHUDManagerWEB>();
		debug.skinSmallScreen = new GUISkin(); debug.skinBigScreen = new GUISkin();
		debug.texturesVisible = new[] { Blank("crosshair-1"), Blank("crosshair-2") };
		debug.texturesInvisible = new[] { Blank("arrow-1"), Blank("arrow-2") };
		Spawner(true);
	}
}
