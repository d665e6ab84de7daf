/*
 * Fills an objective card with the objective's description, reward and progress, and offers a paid
 * skip. SetObjective is the entry point. It marks the card as new when the objective changes after
 * the first fill, and switches between a daily-complete layout with a big countdown and the normal
 * layout. It also starts once-per-second timers that write the time left until the next daily.
 * Start hooks the skip button; OnDestroy unhooks it and cancels the timers.
 */
using System;
using UnityEngine;

public class ObjectiveCardFiller : MonoBehaviour {	
	
	public UILabel Objective_Description;
	public UILabel Objective_Reward;	
	public UISprite Objective_RewardImage;
	public UILabel Objective_RewardLabel;
	public UILabel Objective_Progress;
	public UIButton ObjectiveSkipButton;
	
	public UILabel CountDownLabel;
	public UILabel CountDownLabelBig;
	
	public GameObject AroundThingsForDaily;
	
	public GameObject NewLabel;
	
	ObjectiveHolder ObjectiveInside;
	
	bool initialFill = true;
	
	void  Start () {
		UIEventListener.Get(ObjectiveSkipButton.gameObject).onClick += ObjectiveSkipButtonClick;
	}
	
	void OnDestroy(){
		UIEventListener.Get(ObjectiveSkipButton.gameObject).onClick -= ObjectiveSkipButtonClick;
		CancelInvoke();
	}

	public void SetObjective(ObjectiveHolder ObjectiveToFill){	
		if((this == null) ||(gameObject == null))
		{
			return;
		}
		
		// The first change of objective only clears initialFill, so the very first fill never
		// shows NewLabel; every later change does.
		if(ObjectiveInside != ObjectiveToFill){
			if(initialFill)
				initialFill = false;
			else if(NewLabel != null)
				NewLabel.SetActive(true);
		}
		
		// A completed daily hides the regular decorations and shows the big countdown, refreshed
		// every second from time zero. If either reference is missing, it logs and returns before
		// any text field is filled.
		if(ObjectiveToFill.Type == ObjManager.ObjTypes.DailyComplete){
			if(AroundThingsForDaily == null)
			{
				Debug.LogError("ObjectiveCardFiller AroundThingsForDaily is null");
				return;
			}
			if(CountDownLabelBig == null)
			{
				Debug.LogError("ObjectiveCardFiller AroundThingsForDaily is null");
				return;
			}
			
			AroundThingsForDaily.SetActive(false);
			CountDownLabelBig.gameObject.SetActive(true);			
			InvokeRepeating("UpdateFinishedDaily",0,1);
			
		}else{
			if(AroundThingsForDaily != null)
				AroundThingsForDaily.SetActive(true);
			if(CountDownLabelBig != null && CountDownLabelBig.gameObject != null)
				CountDownLabelBig.gameObject.SetActive(false);
		}
	
		
		// Daily-group objectives refresh the small countdown label once per second, starting at
		// once.
		if(ObjectiveToFill.ObjectiveType == ObjectiveHolder.ObjectiveGroupType.Daily){
			InvokeRepeating("UpdateDailyCountDown",0,1);
		}
		ObjectiveInside = ObjectiveToFill;
		Objective_Description.text = ObjectiveInside.GetFormatedDescription();	
		Objective_Reward.text = ObjectiveInside.Reward + "";
		Objective_Progress.text = Singleton<ObjManager>.Instance.GetObjectiveComplitionRateText(ObjectiveInside);
	}
	
	void UpdateFinishedDaily()
	{	
		CountDownLabelBig.text = Singleton<ObjManager>.Instance.TimeRemainingForNextDaily();
	}
	
	void UpdateDailyCountDown(){
		CountDownLabel.text = Singleton<ObjManager>.Instance.TimeRemainingForNextDaily();
	}
	
	void ObjectiveSkipButtonClick(GameObject go)
	{
		
		// The skip costs half of LevelStarted, rounded up in energy. For example, LevelStarted 5
		// gives ceil(2.5) = 3.
		int Price = Mathf.CeilToInt(ObjectiveInside.LevelStarted/2f);
		Singleton<YesNoHandle>.Instance.AskQuestion(Localization.Get("SkipItText"),
			(bool accepted) => {
				{
					if(accepted){
						// With enough energy, the price is deducted before the skip. Otherwise the
						// energy store opens with the shortfall: a price of 3 with 1 energy passes
						// 2.
						if(UserManager.EnergyCount >= Price){
							UserManager.EnergyCount -= Price;
							Singleton<ObjManager>.Instance.SkipObjective(ObjectiveInside);
						}
						else
						{
							Singleton<StoreHandler>.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.EnergyPack,null,Price - UserManager.EnergyCount);
						}
					}
				}
			},null);
		// The price is set on the dialog right after the question is opened, so the player sees
		// the cost before answering.
		Singleton<YesNoHandle>.Instance.SetPrice(Price, true);
	}
}
