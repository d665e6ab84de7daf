/*
 * Lays out a race's egg-guy cards, each over a background that shows a localized fact, and handles
 * choosing, unlocking or buying a guy. InitWithRace creates a card for each slot except the race's
 * last chosen one. That slot receives an existing card after a delay, and click handlers are
 * hooked 1.2 s later, once that card is in place. A click on a bought guy moves its card into the
 * big slot and makes it the chosen guy. A locked guy opens the objectives or the race store, and
 * an unbought guy starts a purchase that replays the click on success. OnDisable unhooks and
 * destroys every card and background.
 */
using UnityEngine;
using System.Collections;

public class ManuEggCreationHelper : MonoBehaviour {
	
	public Transform[] EggPlaceList;
	public GameObject EggBackgroundTemplate;
	public GameObject EggCardTemplate;
	public GameObject BigEggCardPlace;
	
	GameObject[] EggBackgroundList;
	EggCardHandler[] EggCardHandlerList;
	EggCardHandler SelectedCard;
	GameObject ObjectInProgress;
	EggGuyData EggGuyInProgress;
	int CurrentRaceIndex;
	
	
	void OnEnable(){
		FacebookManager.LanguageChanged += HandleLanguageChanged;
	}
	
	void HandleLanguageChanged ()
	{
		// Relocalizes each background's fact. Keys run four per race, so race index 2, slot 0
		// gives EggFact9. A result equal to the key is shown as blank.
		for(int i=0;i<EggBackgroundList.Length;i++){
			GameObject background = EggBackgroundList[i];
			UILabel BackgroundLabel = background.GetComponentInChildren<UILabel>();
			string key = "EggFact"+(CurrentRaceIndex*4 + i+1);
			string text = Localization.Get(key);
			if(text == key){
				text = string.Empty;
			}
			BackgroundLabel.text = text;
		}
	}

	public void InitWithRace(EggRaceData eggRace,GameObject SelectedEggObject = null){
		// Both arrays hold four entries and are indexed by place position, so EggPlaceList must
		// have at most four entries.
		EggCardHandlerList = new EggCardHandler[4];
		EggBackgroundList = new GameObject[4];
		CurrentRaceIndex = eggRace.Index;
		
		for(int i=0;i<EggPlaceList.Length;i++){
			// The slot of the last chosen guy gets no new card. If SelectedEggObject is given, it
			// moves in later; otherwise that slot stays null and never gets a click handler.
			if(eggRace.LastChoosenGuyIndex != i) {
				GameObject card = Instantiate(EggCardTemplate) as GameObject;
				EggCardHandler cardHandler = card.GetComponent<EggCardHandler>();
				EggCardHandlerList[i] = cardHandler;
				card.transform.parent = EggPlaceList[i];
				card.transform.localPosition = Vector3.zero;
				card.transform.localScale = Vector3.one;
				card.transform.localRotation = Quaternion.identity;
	
				cardHandler.InitWithEgg(eggRace.GuyList[i]);
				cardHandler.StartComeInFromBelowAnimation();
				cardHandler.EggCardIndex = i;
			}else if(SelectedEggObject != null){
				StartCoroutine(AssignSendEggCard(SelectedEggObject,i));
			}

			GameObject BG  = Instantiate(EggBackgroundTemplate) as GameObject;
			UILabel lblBG = BG.GetComponentInChildren<UILabel>(); 
			string key = "EggFact"+(eggRace.Index*4 + i+1);
			string text = Localization.Get(key);
			if(text == key){
				text = string.Empty;
			}
			lblBG.text = text;

			BG.transform.parent = EggPlaceList[i];
			BG.transform.localPosition = Vector3.zero;
			BG.transform.localScale = Vector3.one;
			BG.transform.localRotation = Quaternion.identity;
			EggBackgroundList[i] = BG;
		}
		
		// The 1.2 s delay comes after AssignSendEggCard's 1.1 s wait, so the moved-in card is
		// already in EggCardHandlerList when the handlers are attached.
		Invoke("SetButtonFunction",1.2f);
	}
	
	/// <summary>
	/// Moves the existing selected card into slot i but keeps its child at the big card's position
	/// and scale. Recording it as SelectedCard makes later clicks on it do nothing beyond the
	/// sound. The cooldown tab opens when the guy has heat.
	/// </summary>
	IEnumerator AssignSendEggCard(GameObject SelectedEggObject , int i){
		yield return new WaitForSeconds(1.1f);// just waiting to go after the animation a little to let that go firsts
		EggCardHandler cardHandler = SelectedEggObject.GetComponent<EggCardHandler>();
		cardHandler.EggCardIndex = i;
		SelectedCard = cardHandler;
		EggCardHandlerList[i] = cardHandler;
		
		SelectedEggObject.transform.parent = EggPlaceList[i];
		SelectedEggObject.transform.localPosition = Vector3.zero;
		SelectedEggObject.transform.localScale = Vector3.one;
		Transform CardChild = SelectedEggObject.transform.GetChild(0);
		CardChild.transform.localScale = BigEggCardPlace.transform.localScale;
		CardChild.transform.position = BigEggCardPlace.transform.position;
		ObjectInProgress = cardHandler.Button.gameObject;
		MainMenuHandler.OpenCoolDownTap(cardHandler.EggGuyInside.CurrentHeat!=0);
	}
	
	void SetButtonFunction(){
		for(int i=0; i<EggCardHandlerList.Length;++i){
			if(EggCardHandlerList[i] != null){
				UIEventListener.Get(EggCardHandlerList[i].Button.gameObject).onClick += CardClicked;
			}
		}
	}
		
	void CardClicked(GameObject go){
		// The clicked object is the card's button, two levels below its EggCardHandler. The sound
		// is chosen by the card's slot index.
		EggCardHandler eggHandler = go.transform.parent.parent.GetComponent<EggCardHandler>();
		AudioSource.PlayClipAtPoint(eggHandler.EggGuyInside.Race.SoundList[eggHandler.EggCardIndex],Vector3.zero);
		
		// Clicking the current selection only plays its sound.
		if(SelectedCard == eggHandler){
			return;
		}
		ObjectInProgress = go;
		EggGuyInProgress = eggHandler.EggGuyInside;
		
		if(EggGuyInProgress.isBought){
			print("assignment is done");
			Singleton<UserManager>.Instance.ChoosenEggGuy = EggGuyInProgress;
			// Flies through the midpoint between the card and the big slot, shifted -0.4 in z, and
			// ends at the big slot. It takes one second while scaling to the big slot's size.
			iTween.MoveTo(go.transform.parent.gameObject,iTween.Hash("time",1,"path",new Vector3[]{(go.transform.parent.position + BigEggCardPlace.transform.position)/2 +new Vector3(0,0,-0.4f), BigEggCardPlace.transform.position}));
			iTween.ScaleTo(go.transform.parent.gameObject,BigEggCardPlace.transform.localScale,1);
			
			
			// Called before SelectedCard is replaced, so it sends the previous selection back and
			// lowers the other cards.
			ResetOldSelectedEgg();
			
			// Depth 10 draws the new selection above the old one (9) and the rest (8).
			eggHandler.gameObject.GetComponent<UIPanel>().depth = 10;			
			SelectedCard = eggHandler;
			Singleton<MainMenuHandler>.Instance.FightButtonLocked = false;
			MainMenuHandler.OpenCoolDownTap(EggGuyInProgress.CurrentHeat != 0f );
			Singleton<MainMenuHandler>.Instance.OpenObjectivesTab(false,1);
		}else if (!EggGuyInProgress.isUnlocked){
			print("Level not there yet!");
			// A locked guy of race 0 opens the objectives tab; a guy of any other race opens the
			// store for its race pack.
			if(EggGuyInProgress.Race.Index == 0)
				Singleton<MainMenuHandler>.Instance.OpenObjectivesTab(true,1f);
			else
				Singleton<StoreHandler>.Instance.InitWithRacePack(EggGuyInProgress.Race);
			
		}else{
			print("it is not bought yet");
			// After a successful purchase, the click is replayed on ObjectInProgress, so the guy,
			// now bought, takes the selection branch.
			Singleton<EggTypeManager>.Instance.BuyEggCard(EggGuyInProgress, true, (bool bought) => {
				if(bought)
				{
					eggHandler.EggBuyAnimation();
					CardClicked(ObjectInProgress);
				}
			});
		}
	}

	void ResetOldSelectedEgg(){
		// only animation if already there is an eggCard
		if(SelectedCard != null){				
			Transform OldSelectedCard = SelectedCard.transform.GetChild(0);
			// The old selection's card child returns to local (-27,124,0) at 0.77 scale over one
			// second, and its panel drops to depth 9.
			iTween.MoveTo(OldSelectedCard.gameObject,iTween.Hash("position",new Vector3(-27,124,0),"islocal",true,"time",1));
			iTween.ScaleTo(OldSelectedCard.gameObject,new Vector3(0.77f,0.77f,0.77f),1);
			SelectedCard.gameObject.GetComponent<UIPanel>().depth = 9;
		}
		
		
		// Every card other than the selection, skipping empty slots, goes to depth 8.
		foreach(EggCardHandler card in EggCardHandlerList){
			if(card != SelectedCard && card != null){
				card.gameObject.GetComponent<UIPanel>().depth = 8;
			}
		}
		
	}
	
	void OnDisable(){
		FacebookManager.LanguageChanged -= HandleLanguageChanged;
		// Unhooks clicks before destroying, including the card that was moved in from outside;
		// empty slots are skipped.
		foreach(EggCardHandler card in EggCardHandlerList){
			if(card != null){
				UIEventListener.Get(card.Button.gameObject).onClick -= CardClicked;
				Destroy(card.gameObject);
			}
		}
		
		foreach(GameObject go in EggBackgroundList){
			Destroy(go);
		}
	}
}
