/*
 * Enables the player's super-power button only while its conditions hold. A repeating Check every
 * 0.2 seconds reads the user's egg controller, which is cached when the match starts. Each change
 * of state goes through SetSuperButtonActive, which fades, scales and delays a glow effect.
 * Pressing the button raises the user's super-bar finish event and disables the button. In endless
 * mode the object deactivates itself.
 */
using UnityEngine;

public class ButtonSuperBar : MonoBehaviour 
{
	public GameObject ButtonEffect;

	private EggController UserController = null;

	public	UIButton buttonSuperBar;
	public  TweenAlpha buttonSuperBarColorTween;

	void Start () 
	{
		if(MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
		{
			gameObject.SetActive(false);
		}

		GameEventManager.MatchStarted += HandleMatchStarted;

		InvokeRepeating("Check", 0.2f, 0.2f);
	}

	void OnDestroy()
	{
		CancelInvoke("Check");

		GameEventManager.MatchStarted -= HandleMatchStarted;
	}

	void HandleMatchStarted ()
	{
		UserController = Singleton<GameManager>.Instance.EggControllerUser;
	}

	void OnPress(bool isDown)
	{
		if(isDown)
		{
			print("Super button pressed");
			GameEventManager.TriggerSuperBarFinishUser();

			SetSuperButtonActive(false);
		}
	}

	private void Check()
	{
		// This stays false until MatchStarted has cached UserController, and the fill must be
		// exactly 1.0.
		SetSuperButtonActive(!EggSuperPowerController.PowerActive && UserController != null && 
		                     UserController.SuperComboFillPercent == 1.0f 
		                     && !UserController.SuperPowerController.FrozenFromDizzy && GameManager.GameInProgress);
	}

	void SetSuperButtonActive(bool isActive)
	{
		// Returning when the state is unchanged keeps the tween and the iTween scale from
		// restarting every 0.2 seconds.
		if(buttonSuperBar.isEnabled == isActive)
		{
			return;
		}

		if(isActive)
		{
			Invoke("SetEffectActive", 1.0f);
		}
		else
		{
			CancelInvoke("SetEffectActive");
			ButtonEffect.SetActive(false);
		}
		
		buttonSuperBar.isEnabled = isActive;

		if(isActive)
		{
			buttonSuperBarColorTween.from = 0.3f;
			buttonSuperBarColorTween.to = 1.0f;

			iTween.ScaleTo(buttonSuperBar.gameObject, new Vector3(0.8f, 0.8f, 1.0f), 1f);
		}
		else
		{
			buttonSuperBarColorTween.from = 1.0f;
			buttonSuperBarColorTween.to = 0.3f;

			iTween.ScaleTo(buttonSuperBar.gameObject, new Vector3(0.7f, 0.7f, 1.0f), 1f);
		}
		buttonSuperBarColorTween.enabled = true;
	}

	void SetEffectActive()
	{
		ButtonEffect.SetActive(true);
	}

}
