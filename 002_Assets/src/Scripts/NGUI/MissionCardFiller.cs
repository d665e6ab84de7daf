using System;
using System.Collections;
using UnityEngine;

// The level-up card of the top bar: shows the mission just completed and the new level, then the mission that
// replaces it, then tells of what the new level unlocked, and closes.
public class MissionCardFiller : MonoBehaviour
{
	public UILabel Description;
	public UILabel Reward;
	public UISprite RewardIcon;
	public UILabel Progress;
	public UILabel LevelLabel;
	public GameObject CompletedObject;
	public EggUnlockGUIHelper UnlockHelper;
	public float ShowDuration = 2f;

	private TopBarGuiHandler TopBar;

	public void PlayLevelUpSequence(ObjectiveHolder completed, TopBarGuiHandler topBar)
	{
		TopBar = topBar;
		StopAllCoroutines();
		StartCoroutine(LevelUpSequence(completed, Array.IndexOf(Singleton<ObjManager>.Instance.CurrentObjectiveList, completed)));
	}

	public void FillCard(ObjectiveHolder mission)
	{
		Description.text = mission.Type == ObjManager.ObjTypes.DailyComplete ? Localization.Get(mission.Type.ToString()) : mission.GetFormatedDescription();
		Reward.text = mission.Reward + "";
		RewardIcon.spriteName = mission.RewardType == ObjectiveHolder.RewardTypes.Gold ? "01IconCoin" : "01IconEnergy";
		if (mission.Type == ObjManager.ObjTypes.DailyComplete)
			Progress.text = Singleton<ObjManager>.Instance.TimeRemainingForNextDaily();
		else
			Progress.text = Singleton<ObjManager>.Instance.GetObjectiveComplitionRateText(mission);
	}

	IEnumerator LevelUpSequence(ObjectiveHolder completed, int slot)
	{
		FillCard(completed);
		Progress.text = string.Empty;
		CompletedObject.SetActive(true);
		// ObjManager tells of the completion before it raises the level and replaces the mission.
		yield return null;
		LevelLabel.text = "Lvl " + ObjManager.CurrentLevel;
		yield return new WaitForSeconds(ShowDuration);

		CompletedObject.SetActive(false);
		FillCard(Singleton<ObjManager>.Instance.CurrentObjectiveList[slot]);
		NGUITools.PlaySound(TopBar.PageTurnSound);
		yield return new WaitForSeconds(ShowDuration);

		UnlockHelper.CheckAndAwardUnlocks(completed, Close);
	}

	void Close()
	{
		gameObject.SetActive(false);
		TopBar.ShakeObjectiveTap();
	}
}
