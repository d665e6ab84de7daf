using UnityEngine;

/// <summary>
/// One component of a kind per scene, reached through Instance (null when the scene has none).
/// The managers sit in the loading scene and live across scenes: they are kept on scene loads,
/// and the copy that comes again with a reload of that scene gives way to the kept one.
/// Singletons of the other scenes (the scene UI) go with their scene.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private const string ManagersScene = "LoadingFromMenuToGame";

	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	private void Awake()
	{
		if (Application.loadedLevelName != ManagersScene)
		{
			return;
		}
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}
