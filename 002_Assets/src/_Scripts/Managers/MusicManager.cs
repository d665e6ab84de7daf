/*
 * Plays background music through the AudioSource on this object and keeps two settings saved in
 * PlayerPrefs. The sound setting sets the global AudioListener volume. The music setting is also
 * forced off when sound is off or when OBJCPlugin reports music already playing. After Start, each
 * scene load picks a clip from the scene name and current map index, then reapplies the saved
 * music setting. In the main menu, both toggles also swap their button icons.
 */
using UnityEngine;

public class MusicManager : Singleton<MusicManager>
{
	public AudioClip AfterMatchMenuMusic;

	public AudioClip IntroMusic;

	private AudioSource MusicPlayer;

	public AudioClip SceneFarmMusic;

	public AudioClip SceneIceMusic;

	private string LastSceneName = string.Empty;

	private bool initDone;

	public bool IsMusicOn { get; private set; }

	public bool IsSoundOn { get; private set; }

	private void Start()
	{
		MusicPlayer = GetComponent<AudioSource>();
		if (MusicPlayer == null)
		{
			Debug.LogError("AudioSource is not here !");
		}
		MusicPlayer.clip = IntroMusic;
		// Both flags start true because SetMusicOn reads IsSoundOn.
		IsMusicOn = true;
		IsSoundOn = true;
		// Sound is applied before music, since SetMusicOn turns music off whenever sound is off.
		SetSoundOn(PlayerPrefs.GetInt("PlaySound", 1) == 1);
		SetMusicOn(PlayerPrefs.GetInt("PlayMusic", 1) == 1);
		initDone = true;
	}

	public void SetMusicOn(bool On)
	{
		bool playMusic = On;
		if (!IsSoundOn || OBJCPlugin.IsMusicPlaying())
		{
			playMusic = false;
		}
		IsMusicOn = playMusic;
		// Music stays stopped while the loading scene between menu and game is active.
		if (playMusic && Application.loadedLevel != (int)Scenes.LoadingFromMenuToGame)
		{
			MusicPlayer.Play();
		}
		else
		{
			MusicPlayer.Stop();
		}
		// Saves the requested value, not the effective one, so music blocked by OBJCPlugin keeps
		// its saved preference.
		PlayerPrefs.SetInt("PlayMusic", On ? 1 : 0);
		if (Application.loadedLevelName == "MainMenu01")
		{
			Singleton<MainMenuHandler>.Instance.MusicButton.transform.GetChild(0).GetComponent<UISprite>().spriteName = (playMusic ? "IconMusicOn" : "IconMusicOff");
		}
	}

	public void SetSoundOn(bool On)
	{
		IsSoundOn = On;
		if (On)
		{
			AudioListener.volume = 1f;
		}
		else
		{
			AudioListener.volume = 0f;
		}
		PlayerPrefs.SetInt("PlaySound", On ? 1 : 0);
		if (Application.loadedLevelName == "MainMenu01")
		{
			Singleton<MainMenuHandler>.Instance.SoundButton.transform.GetChild(0).GetComponent<UISprite>().spriteName = ((!On) ? "IconSoundOff" : "IconSoundOn");
		}
		if (!On)
		{
			// Muting sound also calls SetMusicOn(false), which saves the music preference as off.
			SetMusicOn(false);
		}
	}

	public void StopMusicForVersus()
	{
		MusicPlayer.Stop();
	}

	public void PlayEndGameMusic()
	{
		MusicPlayer.clip = IntroMusic;
		SetMusicOn(PlayerPrefs.GetInt("PlayMusic", 1) == 1);
	}

	private void OnLevelWasLoaded(int levelNo)
	{
		if (!initDone)
		{
			return;
		}
		AudioClip audioClip = null;
		switch (Application.loadedLevelName)
		{
		case "MainMenu01":
			// After-match music plays only when arriving from the game scene; other menu entries
			// keep the current clip.
			if (LastSceneName == "GameScene01")
			{
				audioClip = AfterMatchMenuMusic;
			}
			break;
		case "GameScene01":
			// Map index 0 gets the farm music, and any other index gets the ice music.
			audioClip = ((Singleton<MapManager>.Instance.CurrentMapIndex != 0) ? SceneIceMusic : SceneFarmMusic);
			break;
		}
		// A null choice leaves the current clip in place.
		if (MusicPlayer.clip != audioClip && audioClip != null)
		{
			MusicPlayer.clip = audioClip;
		}
		SetMusicOn(PlayerPrefs.GetInt("PlayMusic", 1) == 1);
		LastSceneName = Application.loadedLevelName;
	}
}
