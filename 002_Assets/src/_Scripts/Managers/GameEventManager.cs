/// <summary>
/// The game's events: who raises them calls a Trigger method, who listens subscribes to the event.
/// It also keeps the state of the round that is being played.
/// </summary>
public static class GameEventManager
{
	/// <summary>
	/// The parameterless event type, also used for the events of UserManager, FacebookManager,
	/// GameCenterManager and EveryplayHelper.
	/// </summary>
	public delegate void GameEvent();
	public delegate void GameEventSetEnable(bool isEnable);
	public delegate void GameEventWithIntParameter(int value);
	public delegate void GameEventWithFloatParameter(float value);

	/// <summary>
	/// Only this class sets the state, and only through the three state triggers; every other
	/// trigger leaves it as it was.
	/// </summary>
	public enum GameState
	{
		ApplicationOpen,
		GameRoundStarted,
		GameRoundOver
	}

	/// <summary>
	/// Before any trigger runs this reads ApplicationOpen, the enum's default first member.
	/// </summary>
	public static GameState GameStateCurrent { get; private set; }

	public static event GameEvent MatchStarted;
	public static event GameEvent MatchEnd;
	public static event GameEvent CameraFadeOut;
	public static event GameEvent AssKick;
	public static event GameEvent ComboTimeFinishedUser;
	public static event GameEvent ComboTimeFinishedOpponent;
	public static event GameEvent SuperBarFinishUser;
	public static event GameEvent SuperBarFinishOpponent;
	public static event GameEvent JumpClicked;
	public static event GameEvent LeftButtonClicked;
	public static event GameEvent RightButtonClicked;
	public static event GameEventWithFloatParameter SuperBarFillUser;
	public static event GameEventWithFloatParameter SuperBarFillOpponent;
	public static event GameEventWithFloatParameter HitToOpponent;
	public static event GameEventWithFloatParameter HitToUser;
	public static event GameEventSetEnable SetEnableVersusCamera;

	/// <summary>
	/// Changes the state only; no event is raised.
	/// </summary>
	public static void TriggerApplicationOpen()
	{
		GameStateCurrent = GameState.ApplicationOpen;
	}

	/// <summary>
	/// The state is set before MatchStarted is raised, so a listener that reads GameStateCurrent
	/// already sees GameRoundStarted.
	/// </summary>
	public static void TriggerRoundStarted()
	{
		GameStateCurrent = GameState.GameRoundStarted;
		Raise(MatchStarted);
	}

	/// <summary>
	/// Same order as at round start: listeners of MatchEnd already see GameRoundOver.
	/// </summary>
	public static void TriggerRoundOver()
	{
		GameStateCurrent = GameState.GameRoundOver;
		Raise(MatchEnd);
	}

	public static void TriggerCameraFadeOut()
	{
		Raise(CameraFadeOut);
	}

	public static void TriggerAssKick()
	{
		Raise(AssKick);
	}

	public static void TriggerComboTimeFinishedUser()
	{
		Raise(ComboTimeFinishedUser);
	}

	public static void TriggerComboTimeFinishedOpponent()
	{
		Raise(ComboTimeFinishedOpponent);
	}

	public static void TriggerSuperBarFinishUser()
	{
		Raise(SuperBarFinishUser);
	}

	public static void TriggerSuperBarFinishOpponent()
	{
		Raise(SuperBarFinishOpponent);
	}

	public static void TriggerJumpClicked()
	{
		Raise(JumpClicked);
	}

	public static void TriggerLeftButtonClicked()
	{
		Raise(LeftButtonClicked);
	}

	public static void TriggerRightButtonClicked()
	{
		Raise(RightButtonClicked);
	}

	/// <summary>
	/// The fill value is passed on unchanged. UITutorialHelper sends 1 here to fill the user's bar
	/// at its super power step.
	/// </summary>
	public static void TriggerSuperBarFillUser(float fill)
	{
		Raise(SuperBarFillUser, fill);
	}

	public static void TriggerSuperBarFillOpponent(float fill)
	{
		Raise(SuperBarFillOpponent, fill);
	}

	/// <summary>
	/// The damage goes to the listeners as given, with no check here on its sign or range.
	/// </summary>
	public static void TriggerHitToOpponent(float damage)
	{
		Raise(HitToOpponent, damage);
	}

	public static void TriggerHitToUser(float damage)
	{
		Raise(HitToUser, damage);
	}

	/// <summary>
	/// The null check is written inline because there is no Raise overload for the bool delegate
	/// type.
	/// </summary>
	public static void TriggerSetEnableVersusCamera(bool isEnable)
	{
		if (SetEnableVersusCamera != null)
		{
			SetEnableVersusCamera(isEnable);
		}
	}

	/// <summary>
	/// The event arrives as a parameter, so the null check and the call use the same delegate. With
	/// no subscribers the call does nothing.
	/// </summary>
	private static void Raise(GameEvent gameEvent)
	{
		if (gameEvent != null)
		{
			gameEvent();
		}
	}

	/// <summary>
	/// The float form of Raise: the value reaches each subscribed handler in turn.
	/// </summary>
	private static void Raise(GameEventWithFloatParameter gameEvent, float value)
	{
		if (gameEvent != null)
		{
			gameEvent(value);
		}
	}
}
