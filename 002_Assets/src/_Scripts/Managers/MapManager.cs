/*
 * Picks, loads and instantiates a map prefab from Resources for the game scene, then applies that
 * map's camera background and ambient light colors. PreloadNewMap runs a coroutine that, when a
 * prefab is already cached, first raises MapSwapCleanUp and unloads unused assets. It then chooses
 * an index: 0 during the tutorial, NetworkPreset modulo the map count when connected to a peer,
 * and a random index otherwise. It loads that index's resource asynchronously unless the same
 * resource is still cached. Each load of the game scene instantiates the cached prefab through
 * LoadMap, while the main menu clears the static cache.
 */
using System;
using System.Collections;
using UnityEngine;

public class MapManager : Singleton<MapManager>
{
	[Serializable]
	public class MapHolder
	{
		public string Name;

		public string ResourceName;

		public Color BackgroundColor;

		public Color AmbientColor;
	}

	public static GameEventManager.GameEvent MapSwapCleanUp;

	private static UnityEngine.Object loadedMapAsset;

	public int CurrentMapIndex;

	private string LastLoadedMapName;

	public MapHolder[] MapList;

	public int NetworkPreset;

	private bool initDone;

	private bool MatchEnded = true;

	/// <summary>
	/// MapList is indexed with CurrentMapIndex without any bounds check, so this is valid only
	/// while the index lies inside the list.
	/// </summary>
	public static MapHolder CurrentMap => Singleton<MapManager>.Instance.MapList[Singleton<MapManager>.Instance.CurrentMapIndex];

	private void Start()
	{
		// Only loads the first map synchronously if the game scene is already open when Start runs
		// and nothing is cached yet.
		if (Application.loadedLevelName == "GameScene01" && loadedMapAsset == null)
		{
			loadedMapAsset = Resources.Load(MapList[0].ResourceName);
			LastLoadedMapName = MapList[0].ResourceName;
			LoadMap();
		}
		MatchManager.GameEnded += GameEndedHandler;
		// Until this is set, OnLevelWasLoaded ignores scene loads.
		initDone = true;
	}

	private void OnDestroy()
	{
		MatchManager.GameEnded -= GameEndedHandler;
	}

	private void GameEndedHandler()
	{
		MatchEnded = true;
	}

	private void OnLevelWasLoaded(int level)
	{
		if (initDone)
		{
			if (Application.loadedLevelName == "GameScene01")
			{
				LoadMap();
			}
			else if (Application.loadedLevelName == "MainMenu01")
			{
				// Clearing both values makes the next preload fetch the asset again, even if the
				// same map is chosen.
				loadedMapAsset = null;
				LastLoadedMapName = null;
				MatchEnded = true;
			}
		}
	}

	public void ReceivedMemoryWarning(string message)
	{
		UnityEngine.Debug.LogWarning("Application Received Memory warning");
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public void PreloadNewMap()
	{
		StartCoroutine(PreloaderHelper());
	}

	private IEnumerator PreloaderHelper()
	{
		if (loadedMapAsset != null)
		{
			yield return StartCoroutine(UnloadMapHelper());
		}
		if (TutorialManager.TutorialInAction)
		{
			CurrentMapIndex = 0;
		}
		else if (NetworkManager.IsConnectedToPeer)
		{
			// With NetworkPreset 5 and three maps, this gives index 2, so equal presets give the
			// same map.
			CurrentMapIndex = NetworkPreset % MapList.Length;
		}
		else
		{
			CurrentMapIndex = UnityEngine.Random.Range(0, MapList.Length);
		}
		string MapNameToLoad = MapList[CurrentMapIndex].ResourceName;
		MatchEnded = false;
		print("Preloading " + MapNameToLoad);
		if (LastLoadedMapName != MapNameToLoad || loadedMapAsset == null)
		{
			ResourceRequest request = Resources.LoadAsync(MapNameToLoad);
			while (!request.isDone)
			{
				// Checks the request every 0.2 seconds instead of every frame.
				yield return new WaitForSeconds(0.2f);
			}
			loadedMapAsset = request.asset;
			LastLoadedMapName = MapNameToLoad;
		}
		print("Preloading done");
	}

	private void LoadMap()
	{
		// StartCoroutine runs PreloaderHelper up to its first yield, which sets CurrentMapIndex,
		// so the synchronous load below uses the newly chosen index. The async result replaces
		// loadedMapAsset later.
		if (loadedMapAsset == null)
		{
			PreloadNewMap();
			loadedMapAsset = Resources.Load(MapList[CurrentMapIndex].ResourceName);
		}
		GameObject mapInstance = UnityEngine.Object.Instantiate(loadedMapAsset) as GameObject;
		mapInstance.transform.parent = Singleton<MapSummonPlace>.Instance.transform;
		Camera.main.backgroundColor = MapList[CurrentMapIndex].BackgroundColor;
		RenderSettings.ambientLight = MapList[CurrentMapIndex].AmbientColor;
	}

	private IEnumerator UnloadMapHelper()
	{
		print("UnloadMapHelper");
		if (MapSwapCleanUp != null)
		{
			MapSwapCleanUp();
		}
		// Waits half a second after the cleanup event before unloading assets and forcing garbage
		// collection.
		yield return new WaitForSeconds(0.5f);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
