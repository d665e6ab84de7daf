/*
 * Pauses a running match and asks whether to leave it. A press on this object, or the app going to
 * the background, tells the network peer and calls PauseGame. PauseGame slows time almost to a
 * stop, pauses recording, shows the banner and opens a yes/no question. The answer restores time
 * and then either exits or sends an unpause. A remote pause or resume arrives through the static
 * RemotePauseClose, which Update reads once and clears. A remote pause does not send a pause
 * message back.
 */
using UnityEngine;

public class ExitToMainMenuHelper : Singleton < ExitToMainMenuHelper >
{
	private bool isPaused;
	private float FixedTimeBefore;
	
	public static bool? RemotePauseClose;
	
	void OnPress(bool isDown)
	{
		if (isDown && GameManager.GameInProgress)
		{
			Singleton<NetworkManager>.Instance.SendPauseGame(true);
			
			PauseGame();
		}
	}
	
	void PauseGame()
	{
		if (!MatchManager.isGameEnd)
		{
			isPaused = true;
			Everyplay.PauseRecording();
			AdManager.ShowBanner(true, true);
            
			bool InTutorial = TutorialManager.TutorialInAction;
			
			Time.timeScale = 0.002f;
			// The physics step shrinks in proportion to the time scale, keeping the number of
			// steps per game-time second; e.g. an initial step of 0.02 at scale 1 becomes 0.00004.
			Time.fixedDeltaTime = InGameEffectManager.InitialFixedDeltaTime * Time.timeScale / InGameEffectManager.INITIAL_TIMESCALE;
			
			Singleton<YesNoHandle>.Instance.AskExitGameQuestion(exitConfirmed =>
				{
					Time.timeScale = InGameEffectManager.INITIAL_TIMESCALE;
					Time.fixedDeltaTime = InGameEffectManager.InitialFixedDeltaTime * Time.timeScale / InGameEffectManager.INITIAL_TIMESCALE;
					AdManager.ShowBanner(false, true);
					Everyplay.ResumeRecording();
					isPaused = false;
					if (exitConfirmed)
					{
						if (InTutorial && !TutorialManager.FromInGameTutorial)
						{
							Singleton<FightSceenGUISummoner>.Instance.SummonFightSearcher();
							// The time scale is already restored above, so this Invoke fires after
							// about 0.8 real seconds.
							Invoke("DimLights", 0.8f);
						}
						else
						{
							Singleton<NetworkManager>.Instance.SendGoToMainMenu();
							Everyplay.StopRecording();
							Application.LoadLevel("MainMenu01");
						}
					}
					else
					{
						Singleton<NetworkManager>.Instance.SendPauseGame(false);
					}
				});
			if (TutorialManager.TutorialInAction)
				Singleton<UITutorialHelper>.Instance.MenuPressed();											
		}
	}	
	
	
    void OnApplicationPause(bool pauseStatus)
		{
		if (pauseStatus && GameManager.GameInProgress && !isPaused)
			{
			Singleton<NetworkManager>.Instance.SendPauseGame(true);
			
			PauseGame();
			}
		}

	void Update()
		{
		if (RemotePauseClose != null)
			{
			if (RemotePauseClose == true)
				PauseGame();
			else
				{
				// resume
				Time.timeScale = InGameEffectManager.INITIAL_TIMESCALE;
				Time.fixedDeltaTime = InGameEffectManager.InitialFixedDeltaTime * Time.timeScale / InGameEffectManager.INITIAL_TIMESCALE;
				
				AdManager.ShowBanner(false, true);
				
				Singleton<YesNoHandle>.Instance.CancelAllQuestions();
				isPaused = false;
				}
			RemotePauseClose = null;
			}	
		}
	
	void DimLights()
		{
		GameObject.Find("11 Directional light").light.intensity = 0.21f;
		}
}
