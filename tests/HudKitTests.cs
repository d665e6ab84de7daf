// The HUD kit (001): main menu, HUD v2 (HUDManager), HUD v1 (HUDManagerWEB), debug panels, spawner, enemy sphere.
using System.Linq;
using UnityEngine;
using Xunit;

public class HudKitTests
{
	/// <summary>
	/// Passes when actual lies within 0.05 of expected, so Near(384f, y) accepts any y from 383.95
	/// to 384.05; the expected value comes first.
	/// </summary>
	static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);

	[Fact]
	public void MainMenuShowsOneButtonPerItemAndLoadsTheClickedScene()
	{
		// No extra time is run, so the menu's buttons come from the single frame Play.Start runs.
		Play.Start(HudScenes.Menu);
		Assert.Equal(new[] { "HUD Manager (v2 Lite)", "HUD Manager WEB (v1)" }, Play.Texts("button"));
		Assert.True(Host.Click("HUD Manager WEB (v1)"));
		// Right after the click, the menu draws only the Loading label instead of its two buttons.
		Assert.Equal(new[] { "Loading..." }, Play.Texts("label"));
		Assert.Equal(HudScenes.Web, Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType<HUDManagerWEB>());
	}

	[Fact]
	public void HudV2MarksTaggedTargetsPerConfigurationNearestFirst()
	{
		Play.Start(HudScenes.Lite, 0.5f);
		// Markers are texture draws of the last frame, picked by texture name; only each rect's
		// centre is checked.
		var visible = Play.Markers("enemy-visible").Select(d => d.center).ToList();
		Assert.Equal(2, visible.Count);
		Near(678.3f, visible[0].x); Near(384f, visible[0].y);
		Near(412.2f, visible[1].x); Near(350.7f, visible[1].y);
		// Behind the camera to the right: at the right edge, snapped into the inner area.
		var behind = Play.Markers("enemy-invisible").Single().center;
		Near(972.8f, behind.x); Near(384f, behind.y);
		Assert.Single(Play.Markers("friend-visible"));

		var enemies = HUDManager.GetInstance().hudConfigurationList[0];
		Assert.Equal(new[] { "Enemy Near", "Enemy Far", "Enemy Behind" }, enemies.targetObjects.Select(o => o.name));
		// With the limit at 1, one frame later the visible marker stays and the behind one is
		// gone, so the limit counts the configuration's visible and off-screen markers together.
		enemies.maxItemsToShow = 1;
		Player.Frame();
		Assert.Single(Play.Markers("enemy-visible"));
		Assert.Empty(Play.Markers("enemy-invisible"));
	}

	[Fact]
	public void HudV2DropsDestroyedTargetsAndReportsPositions()
	{
		Play.Start(HudScenes.Lite, 0.5f);
		var manager = HUDManager.GetInstance();
		Assert.Equal(new[] { new Vector3(2, 0, -2), new Vector3(-3, 1, 10) }, manager.GetTargetPositions("Enemy").Cast<Vector3>());
		Assert.Equal(new[] { new Vector3(-2, -1, 0) }, manager.GetTargetPositions("Friend").Cast<Vector3>());

		// Destroy takes effect only after the frame, so the wait lets the configuration drop the
		// target before its list is read.
		Object.Destroy(Play.Find("Enemy Near"));
		Player.Wait(0.1f);
		Assert.Equal(new[] { "Enemy Far", "Enemy Behind" }, manager.hudConfigurationList[0].targetObjects.Select(o => o.name));
		Assert.Single(Play.Markers("enemy-visible"));
	}

	/// <summary>A target marker and an object at a point given in the camera's frame (camera at z = -10).</summary>
	static (HUDTargetWEB target, HUDObject obj) Marker(Vector3 local)
	{
		Play.Start(HudScenes.Lite);
		var target = new HUDTargetWEB { _texture = new Texture2D(64, 64), _availableAreasNormalized = new Rect[0], _endColor = Color.white };
		// The target is built with new rather than added as a component, so its Start is called by
		// hand before SetTarget.
		target.Start();
		var go = new GameObject("probe");
		// Subtracting 10 from z turns the point in the camera's frame into world space for a
		// camera at z = -10.
		go.transform.position = local + new Vector3(0, 0, -10);
		return (target, go.AddComponent<HUDObject>());
	}

	[Fact]
	public void OffScreenTargetsSitOnTheScreenEdgeInTheirDirection()
	{
		// Each point lies 5 units off-axis and 1 unit behind the camera. The expected values are
		// in GUI pixels on a 1024 by 768 screen with y growing downward: to the right gives (1024,
		// 384), and upward gives (512, 0), the top edge.
		var cases = new[] { (new Vector3(5, 0, -1), 1024f, 384f), (new Vector3(0, 5, -1), 512f, 0f), (new Vector3(-5, 0, -1), 0f, 384f), (new Vector3(0, -5, -1), 512f, 768f) };
		foreach (var (local, x, y) in cases)
		{
			var (target, obj) = Marker(local);
			target.SetTarget(obj);
			Near(x, obj.x); Near(y, obj.y);
		}
	}

	[Fact]
	public void ScaleFollowsDistanceByScaleTypeAndReversal()
	{
		var (target, obj) = Marker(new Vector3(0, 0, 8.5f)); // a quarter of the way from 3 to 25
		// With t = 0.25, the expected scales are 0.4 + 0.2 × 0.25 for linear, 0.4 + 0.2 × 0.25²
		// for quadratic and 0.4 + 0.2 × 0.25³ for cubic.
		var expected = new[] { (ScaleType.Linear, 0.45f), (ScaleType.Quadratic, 0.4125f), (ScaleType.Cubic, 0.403125f), (ScaleType.Exponential, 0.43306f) };
		foreach (var (type, scale) in expected)
		{
			target._scaleType = type;
			target.SetTarget(obj);
			Assert.InRange(obj.scale, scale - 1e-4f, scale + 1e-4f);
		}
		// Unreversed linear scaling gives 0.55, the mirror of the default 0.45 across the same
		// span.
		target._scaleType = ScaleType.Linear;
		target._reversedScaling = false;
		target.SetTarget(obj);
		Assert.InRange(obj.scale, 0.5499f, 0.5501f);
		// With scaling by distance off, the scale is 0.5 whatever the distance.
		target._scaleByDistance = false;
		target.SetTarget(obj);
		Assert.InRange(obj.scale, 0.4999f, 0.5001f);
	}

	[Fact]
	public void MarkerColourLiesBetweenStartAndEndColourByScaleAndRotationFollowsItsType()
	{
		var (target, obj) = Marker(new Vector3(0, 0, 8.5f));
		target._startColor = new Color(1, 0, 0, 1);
		target._endColor = new Color(0, 1, 0, 1);
		target.SetTarget(obj);
		obj.angle = 30;
		// The probe sits 10 px right of the marker's centre, so any rotation about that centre
		// shows as a moved probe.
		Vector2 probe = new Vector2(obj.x + 10, obj.y);
		GUIDraw Draw(RotationType rotation)
		{
			target._rotationType = rotation;
			// GUI.matrix is reset before each draw, so the recorded matrix holds only what this
			// rotation type applied.
			GUI.matrix = Matrix4x4.identity;
			target.Update();
			target.Draw(obj);
			return DrawnNow();
		}
		var none = Draw(RotationType.NoneRotating);
		// At a quarter of the distance span the colour has moved a quarter of the way from red to
		// green: r = 0.75, g = 0.25.
		Near(0.75f, none.color.r); Near(0.25f, none.color.g);
		Assert.Equal(probe, (Vector2)none.matrix.MultiplyPoint(probe));
		var follow = Draw(RotationType.FollowTarget);
		Vector2 turned = follow.matrix.MultiplyPoint(probe);
		// FollowTarget turns the probe by obj.angle about the centre: 10 × cos 30° ≈ 8.66 right
		// and 10 × sin 30° = 5 down.
		Near(obj.x + 10 * Mathf.Cos(30 * Mathf.Deg2Rad), turned.x);
		Near(obj.y + 10 * Mathf.Sin(30 * Mathf.Deg2Rad), turned.y);
		// A frame between the two draws lets a constant rotation advance, so the probe lands
		// elsewhere the second time.
		Player.Frame();
		var first = Draw(RotationType.RotateConstantly).matrix.MultiplyPoint(probe);
		Player.Frame();
		var second = Draw(RotationType.RotateConstantly).matrix.MultiplyPoint(probe);
		Assert.NotEqual(first, second);
	}

	static GUIDraw DrawnNow()
	{
		// Reads GUI's private list of the current frame's draws, unlike GUI.lastFrame used by
		// Play, so the last entry is the draw just made.
		var field = typeof(GUI).GetField("drawing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		return ((System.Collections.Generic.List<GUIDraw>)field.GetValue(null)).Last();
	}

	[Fact]
	public void AreasKeepOrSnapOrDropTargets()
	{
		var (target, obj) = Marker(new Vector3(0, 0, 8.5f));
		target._availableAreasNormalized = new[] { new Rect(0, 0, 0.25f, 1), new Rect(0.75f, 0, 0.25f, 1) };
		// Start runs again so the newly set normalized areas take effect.
		target.Start();
		// On a 1024-pixel width the areas span x 0–256 and 768–1024, so x = 100 lies inside the
		// first and is left alone.
		obj.x = 100; obj.y = 300; obj.valid = true;
		Assert.True(target.CheckAreas(obj));
		Assert.Equal(100, obj.x);
		obj.x = 700;
		// At x = 700 the point is in neither area, so CheckAreas returns false and clears valid.
		Assert.True(target.CheckAreas(obj) == false && !obj.valid);
		target._snapToArea = true;
		obj.x = 700; obj.valid = true;
		Assert.True(target.CheckAreas(obj));
		// With snapping, x = 700 moves to 768, the edge of the right area, which is 68 px away
		// against 444 px to the left area's 256; y stays at 300 because both areas span the full
		// height.
		Assert.Equal(768, obj.x);
		Assert.Equal(300, obj.y);
	}

	[Fact]
	public void HudV1MarksAddsRefreshesAndReportsTargets()
	{
		Play.Start(HudScenes.Web, 0.5f);
		Assert.Equal(3, Play.Markers("target-visible").Count);
		Assert.Single(Play.Markers("target-invisible"));
		var manager = HUDManagerWEB.GetInstance();
		// Version 1 keeps one list, so the Friend's position falls between the two enemies'
		// positions.
		Assert.Equal(new[] { new Vector3(2, 0, -2), new Vector3(-2, -1, 0), new Vector3(-3, 1, 10) }, manager.GetTargetPositions().Cast<Vector3>());

		var added = new GameObject("Added");
		added.transform.position = new Vector3(0, 0, 0);
		added.AddComponent<MeshRenderer>();
		HUDManagerWEB.AddTargetObject(added);
		Object.Destroy(Play.Find("Enemy Near"));
		Player.Wait(0.1f);
		// The added object's position takes first place, where Enemy Near's was, and the marker
		// count stays at 3.
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(-2, -1, 0), new Vector3(-3, 1, 10) }, manager.GetTargetPositions().Cast<Vector3>());
		Assert.Equal(3, Play.Markers("target-visible").Count);
	}

	[Fact]
	public void DebugPanelV2ChangesTheFirstConfiguration()
	{
		Play.Start(HudScenes.Lite, 0.2f);
		var config = HUDManager.GetInstance().hudConfigurationList[0];
		Assert.DoesNotContain(Play.Texts("label"), t => t.StartsWith("# Max"));
		Play.ClickButton("Debug: OFF");
		Assert.Contains("# Max Items to Target: 3", Play.Texts("label"));
		Play.ClickButton("+");
		Play.ClickButton("+");
		Play.ClickButton("-");
		// Two pluses and a minus leave a net of one step above the shown 3.
		Assert.Equal(4, config.maxItemsToShow);
		Play.ClickButton("Scale By Distance");
		Play.ClickButton("Scale Type:Linear");
		Play.ClickButton("Dynamic Colors");
		Play.ClickButton("Reverse Scaling");
		Play.ClickButton("Rotation Type");
		var v = config.targetVisible;
		Assert.True(!v._scaleByDistance && v._scaleType == ScaleType.Quadratic && !v._dynamicColors && !v._reversedScaling && v._rotationType == RotationType.NoneRotating);
		Play.ClickButton("Rotation Type", 1);
		Assert.Equal(RotationType.RotateConstantly, config.targetInvisible._rotationType);
		// The index counts only buttons whose caption starts with that sign, in drawn order, so
		// each index selects one field of one target.
		Play.ClickButton("+", 1); // visible: minimum distance
		Play.ClickButton("-", 4); // visible: maximum scale
		Play.ClickButton("+", 5); // invisible: minimum distance
		Play.ClickButton("+", 8); // invisible: maximum scale
		Assert.Equal(new Vector2(4, 25), v._boundDistance);
		Near(0.5f, v._boundScale.y);
		Assert.Equal(new Vector2(4, 25), config.targetInvisible._boundDistance);
		Near(0.7f, config.targetInvisible._boundScale.y);
		Assert.Contains("4 Distance 25", Play.Texts("label"));
		Play.ClickButton("Change Texture");
		Play.ClickButton("Change Texture", 1);
		Assert.Equal("crosshair-1", v._texture.name);
		Assert.Equal("arrow-1", config.targetInvisible._texture.name);
	}

	[Fact]
	public void DebugPanelsPauseResumeShowFpsAndExit()
	{
		foreach (var scene in new[] { HudScenes.Lite, HudScenes.Web })
		{
			Play.Start(scene, 1);
			// After one second the panel shows its frame rate as 64.00.
			Assert.Contains("64.00", Play.Texts("label"));
			Play.ClickButton("Pause");
			Assert.Equal(0, Time.timeScale);
			Assert.Contains("Resume", Play.Texts("button"));
			Play.ClickButton("Resume");
			Assert.Equal(1, Time.timeScale);
			// Pausing first checks that Exit still loads the menu and restores a time scale of 1.
			Play.ClickButton("Pause"); // leaving while paused: the menu runs
			Play.ClickButton("Exit");
			Player.Frame();
			Assert.Equal(HudScenes.Menu, Application.loadedLevelName);
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void DebugPanelV1ChangesTheManager()
	{
		Play.Start(HudScenes.Web, 0.2f);
		var manager = HUDManagerWEB.GetInstance();
		Play.ClickButton("Debug: OFF");
		Play.ClickButton("-");
		Play.ClickButton("Scale Type", 1);
		Play.ClickButton("Rotation Type");
		// One minus click takes the invisible target's maximum distance from 25 to 24, as the
		// assertion below shows.
		Play.ClickButton("-", 6); // invisible: maximum distance
		Play.ClickButton("Change Texture", 1);
		Assert.Equal(3, manager.maxItemsToShow);
		Assert.Equal(ScaleType.Quadratic, manager.targetInvisible._scaleType);
		Assert.Equal(RotationType.NoneRotating, manager.targetVisible._rotationType);
		Assert.Equal(24, manager.targetInvisible._boundDistance.y);
		Assert.Equal("arrow-1", manager.targetInvisible._texture.name);
		Assert.Contains("# Max Items to Target: 3", Play.Texts("label"));
	}

	[Fact]
	public void SpawnerCreatesTaggedEnemiesAtItsFrequencyUpToItsLimitIntoTheHud()
	{
		foreach (var scene in new[] { HudScenes.Lite, HudScenes.Web })
		{
			Play.Start(scene, 5);
			// After 5 s two spheres exist; 5 s more add only one, so the count of three shows the
			// spawner's limit.
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Count(g => g.name == "Enemy Sphere(Clone)"));
			Player.Wait(5);
			var spawned = GameObject.FindGameObjectsWithTag("Enemy").Where(g => g.name == "Enemy Sphere(Clone)").ToList();
			Assert.Equal(3, spawned.Count);
			Assert.All(spawned, g =>
			{
				Assert.NotNull(g.GetComponent<HUDObject>());
				var p = g.transform.position;
				// Every spawned sphere lies within x −2..2, y 0..2 and z 4..8 and carries a
				// HUDObject.
				Assert.True(p.x >= -2 && p.x <= 2 && p.y >= 0 && p.y <= 2 && p.z >= 4 && p.z <= 8);
			});
		}
		// The loop ends in the Web scene; a limit of 10 lets its three scene targets and three
		// spheres all be reported.
		HUDManagerWEB.GetInstance().maxItemsToShow = 10;
		Assert.Equal(3 + 3, HUDManagerWEB.GetInstance().GetTargetPositions().length);
		// A target added where no manager is in the scene throws nothing.
		Play.Start(HudScenes.Menu);
		var stray = new GameObject("Stray");
		HUDManagerWEB.AddTargetObject(stray);
		HUDManager.AddTargetObject(stray);
		// With no manager in the scene, the two calls together leave one HUDObject on the object.
		Assert.Single(stray.GetComponents<HUDObject>());
	}

	[Fact]
	public void EnemySpherePushesHorizontallyAndTurnsEveryFourSeconds()
	{
		Play.Start(HudScenes.Lite);
		// A scale of 0.9 keeps frame times from summing to whole seconds, so timing that rests on
		// exact second marks would show here.
		Time.timeScale = 0.9f; // frame times that add up to no whole second
		Player.Wait(3);
		var body = GameObject.FindGameObjectsWithTag("Enemy").Single(g => g.name == "Enemy Sphere(Clone)").GetComponent<Rigidbody>();
		Assert.Equal(Vector3.zero, body.velocity);
		// Push measures the velocity change over one second of pushing.
		Vector3 Push() { var before = body.velocity; Player.Wait(1); return body.velocity - before; }
		Player.Wait(1.5f);
		var first = Push();
		Assert.Equal(0, first.y);
		Assert.True(first.magnitude > 0);
		// Two pushes in a row point the same way; after two more seconds the direction has turned.
		Near(0, Vector3.Angle(first, Push()));
		Player.Wait(2);
		Assert.True(Vector3.Angle(first, Push()) > 0.1f);
	}
}
