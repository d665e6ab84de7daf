using UnityEngine;

// The on-screen steps of the tutorial fight: jump, dive kick, hit the opponent, use the super power (its bar is
// filled for it), then leave through the menu button, which ends the tutorial for good. The tutorial fight has
// no other end: the AI stands still, no egg drops below 5 health and the round has no time limit.
public class UITutorialHelper : Singleton<UITutorialHelper>
{
	public GameObject StepsPanel;
	public UILabel StepLabel;

	private static readonly string[] StepKeys = { "TutorialJump", "TutorialKick", "TutorialHit", "TutorialSuper", "TutorialMenu" };
	private const int SuperStep = 3;
	private int Step = -1;

	void Start()
	{
		StepsPanel.SetActive(false);
	}

	void Update()
	{
		if (!TutorialManager.TutorialInAction || !GameManager.GameInProgress)
			return;

		if (Step < 0 || StepDone())
			ShowStep(Step + 1);
	}

	bool StepDone()
	{
		EggController user = Singleton<GameManager>.Instance.EggControllerUser;
		EggController opponent = Singleton<GameManager>.Instance.EggControllerOpponent;
		switch (Step)
		{
			case 0:
				return user.currentEggState == EggController.EggState.OnAirAfterFirstJump;
			case 1:
				return user.currentEggState == EggController.EggState.OnAirAfterSecondJump;
			case 2:
				return opponent.Health < opponent.MaxHealth;
			case SuperStep:
				return user.UsedSuperPower;
			default:
				return false;
		}
	}

	void ShowStep(int step)
	{
		Step = step;
		StepsPanel.SetActive(true);
		StepLabel.text = Localization.Get(StepKeys[step]);
		if (step == SuperStep)
			GameEventManager.TriggerSuperBarFillUser(1f);
	}

	// The menu button was pressed during the tutorial: its question leads out of the tutorial fight.
	public void MenuPressed()
	{
		StepsPanel.SetActive(false);
		TutorialManager.TutorialDone();
	}
}
