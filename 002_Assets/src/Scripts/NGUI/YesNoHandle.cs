/*
 * Runs a single modal yes/no popup. AskQuestion sets the text, the buttons, the callback and an
 * optional card shown beside the question. A click on either button hides the popup, reports true
 * or false to the stored callback a frame later, and destroys the card. The AskBuy helpers build a
 * card and localized purchase text, call AskQuestion, then mark the question as a purchase so Yes
 * plays a sound. The exit question adds a 60-second countdown; when it runs out, a static flag
 * makes the next YesNoHandle to start show an OK-only notice.
 */
using System;
using System.Collections;
using UnityEngine;

public class YesNoHandle : Singleton<YesNoHandle> {
    #region Public Fields
    /// <summary>
    /// True from AskQuestion until a button result or CancelAllQuestions, so other code can tell a
    /// popup is up.
    /// </summary>
    public static bool PopUpActive = false;

    public GameObject EggCardTemplate;
    public GameObject EggRaceTemplate;
    public GameObject GameCardPlace;

    public UIButton NoButton;

    public UILabel PriceLabel;

    public UISprite PriceSprite;

    public AudioSource PurchaseSound;

    public UILabel QuestionLabel;
    public GameObject StoreItemTemplate;
    public UIButton YesButton;
    public UILabel YesButtonLabel;
    public GameObject YesNoParent;
    #endregion Public Fields

    #region Private Fields
    /// <summary>
    /// X of the popup when a card is shown beside it, and when none is.
    /// </summary>
    private int MainXWithCard = 142;
    private int MainXWithOutCard = 0;

    private Action<bool> CallBack;
    /// <summary>
    /// Each AskQuestion clears this, so the AskBuy methods set it after that call.
    /// </summary>
    private bool isPurchaseQuestion;

    private DateTime ExitTime;

    private string ExitQuestion;

    private Action<bool> ExitGameCallback;

    /// <summary>
    /// Static, so it survives the scene change the exit callback may trigger and can be read by the
    /// next instance's Start.
    /// </summary>
    private static bool ShowDisconnectText = false;
    #endregion Private Fields

    #region Enums
    private enum QuestionTypes {
        BuyEgg,
        UnlockEgg
    }
    #endregion Enums

    #region Public Methods
    public void AskBuyCardQuestion(EggGuyData EggGuyToAsk, Action<bool> callback) {
        UnityEngine.GameObject card = Instantiate(EggCardTemplate) as UnityEngine.GameObject;
        card.GetComponent<EggCardHandler>().InitWithEgg(EggGuyToAsk, false);

        // NGUI panel depth orders drawing, so the card draws above panels of lower depth.
        card.GetComponent<UIPanel>().depth = 50;

        AskQuestion(string.Format(Localization.Get("BuyEggString"), Localization.Get(EggGuyToAsk.Race.RaceType.ToString()), EggGuyToAsk.Price), callback, card);
        // Must follow AskQuestion, which resets the flag.
        isPurchaseQuestion = true;
    }

    public void AskBuyItemQuestion(StoreManager.StoreItemObject Item, Action<bool> callback) {
        UnityEngine.GameObject card = null;

        // Items without a sprite name get no card, and the popup stays centred.
        if (Item.ImageSpriteName != string.Empty) {
            card = Instantiate(StoreItemTemplate) as UnityEngine.GameObject;
            card.GetComponent<StoreCardHandler>().InitWithStoreItem(Item, false);
        }

        string question;
        // Objective skips ask by price alone; other items name the amount, gold or energy, and the
        // price.
        if (Item.Type == StoreManager.StoreItemObject.StoreItemType.ObjectiveSkip)
            question = string.Format(Localization.Get("BuyObjectiveSkipString"), Item.GetFormatedPrice());
        else
            question = string.Format(Localization.Get("BuyStoreItemString"), Item.Amonth, Localization.Get(Item.Type == StoreManager.StoreItemObject.StoreItemType.GoldPack ? "Gold Pieces" : "Energy"), Item.GetFormatedPrice());

        AskQuestion(question, callback, card, 1);
        isPurchaseQuestion = true;
    }

    public void AskBuyRaceQuestion(EggRaceData Race, Action<bool> callback) {
        UnityEngine.GameObject raceCard = Instantiate(EggRaceTemplate) as UnityEngine.GameObject;
        // The race template must hold a UITexture on its second child, which receives the race's
        // profile image.
        raceCard.transform.GetChild(1).GetComponent<UITexture>().mainTexture = Race.RaceProfileImage;

        AskQuestion(string.Format(Localization.Get("UnlockRaceString"), Localization.Get(Race.RaceType.ToString()), Race.Price), callback, raceCard,2);
        isPurchaseQuestion = true;
    }

    /// <summary>
    /// During the tutorial the question is OK-only and has no countdown. Otherwise, when online and
    /// outside Endless mode, CheckExitTime refreshes the label and watches the 60-second deadline.
    /// </summary>
    public void AskExitGameQuestion(Action<bool> callback) {
        ExitGameCallback = callback;

        ExitTime = DateTime.Now.AddSeconds(60);
        ExitQuestion = Localization.Get(TutorialManager.TutorialInAction ? "AfterTutorialExit" : "ExitMatch");

        // Answering by button stops the countdown before passing the answer on.
        AskQuestion(ExitQuestion, answer => {
            CancelInvoke("CheckExitTime");
            callback(answer);
        },null, 0,TutorialManager.TutorialInAction);
        if (!TutorialManager.TutorialInAction && AdManager.internetAvailable && MatchManager.CurrentGameMode != MatchManager.GameType.Endless)
            InvokeRepeating("CheckExitTime", 0, 0.002f);
    }

    /// <summary>
    /// Dismisses the popup without invoking the callback and destroys the card under GameCardPlace.
    /// </summary>
    public void CancelAllQuestions() {
        CallBack = null;
        PopUpActive = false;
        CancelInvoke("CheckExitTime");
        YesNoParent.SetActive(false);

        if (GameCardPlace.transform.childCount != 0)
            Destroy(GameCardPlace.transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// Call after AskQuestion, because AskQuestion hides the price label and sprite again. Colours
    /// come from the StoreHandler singleton.
    /// </summary>
    public void SetPrice(int Price, bool isEnergy) {
        PriceLabel.enabled = true;
        PriceSprite.enabled = true;
        PriceLabel.text = Price.ToString();
        PriceLabel.color = isEnergy ? Singleton<StoreHandler>.Instance.EnergyFontColor : Singleton<StoreHandler>.Instance.GoldFontColor;
        PriceSprite.spriteName = isEnergy ? "01IconEnergy" : "01IconCoin";
    }

    #endregion Public Methods

    #region Protected Methods

    private void Start() {
        UIEventListener.Get(YesButton.gameObject).onClick += ButtonClicked;
        UIEventListener.Get(NoButton.gameObject).onClick += ButtonClicked;

        // Shows the notice left by a timed-out exit question, once, OK-only and with no callback.
        if (ShowDisconnectText) {
            ShowDisconnectText = false;
            AskQuestion(Localization.Get("SigleOpponentLeft"), null, null, 0,true);
        }
    }

    private void OnDestroy() {
        // The null checks cover buttons already destroyed during teardown.
        if (YesButton != null)
            UIEventListener.Get(YesButton.gameObject).onClick -= ButtonClicked;

        if (NoButton != null)
            UIEventListener.Get(NoButton.gameObject).onClick -= ButtonClicked;
    }
    #endregion Protected Methods

    #region Private Methods

    private void ButtonClicked(GameObject go) {
        StartCoroutine(ButtonClickedHelper(go));
    }

    /// <summary>
    /// The popup is hidden at once and the callback runs on the next frame. Only the Yes and No
    /// buttons give an answer, and the purchase sound needs both a Yes and a purchase question.
    /// </summary>
    private IEnumerator ButtonClickedHelper(GameObject go) {
        YesNoParent.SetActive(false);
        yield return null;

        if (go == YesButton.gameObject) {
            if (CallBack != null)
                CallBack(true);

            if (isPurchaseQuestion)
                PurchaseSound.Play();
        } else if (go == NoButton.gameObject)
            if (CallBack != null)
                CallBack(false);

        // State is reset and the side card destroyed whatever the answer.
        CallBack = null;
        PopUpActive = false;

        if (GameCardPlace.transform.childCount != 0)
            Destroy(GameCardPlace.transform.GetChild(0).gameObject);
    }

    public void CheckExitTime() {
        // Seconds are rounded up and shown clamped to 0–60.
        int secondsLeft = Mathf.CeilToInt((float)(ExitTime - DateTime.Now).TotalSeconds);
        QuestionLabel.text = ExitQuestion + "\n\n" + Mathf.Clamp(secondsLeft, 0, 60);

        // Under 1 means the deadline has passed; over 61 means the clock now reads earlier than
        // when the question was asked. Either way the flag is set and the exit callback gets true
        // directly, not through the popup's wrapped callback.
        if ((secondsLeft < 1 || secondsLeft > 61)) {
            ShowDisconnectText = true;

            ExitGameCallback(true);
        }
    }
    #endregion Private Methods

    /// <summary>
    /// JustOk hides No and centres a Yes labelled Ok; otherwise Yes sits at x 70. With a card, the
    /// popup shifts to x 142 and the card is parented to GameCardPlace and placed by code: 0 at
    /// full scale at the origin, 1 at 0.57 scale at (107, 126), 2 at 1.07 scale at y -8.85. Any
    /// other code keeps the card's own scale and position.
    /// </summary>
    public void AskQuestion(string Question, Action<bool> callback, UnityEngine.GameObject objectToPutAside = null, int placementCode = 0, bool JustOk = false) {
        PriceLabel.enabled = false;
        PriceSprite.enabled = false;
        isPurchaseQuestion = false;
        PopUpActive = true;
        CallBack = callback;
        YesNoParent.SetActive(true);
        QuestionLabel.text = Question;

        NoButton.gameObject.SetActive(!JustOk);
        YesButtonLabel.text = Localization.Get(JustOk ? "Ok" : "Yes");
        YesButton.transform.localPosition = new Vector3(JustOk ? 0 : 70, -170, 0);

        if (objectToPutAside == null) {
            var newPos = YesNoParent.transform.localPosition;
            newPos.x = MainXWithOutCard;
            YesNoParent.transform.localPosition = newPos;
        } else {
            var newPos = YesNoParent.transform.localPosition;
            newPos.x = MainXWithCard;
            YesNoParent.transform.localPosition = newPos;

            objectToPutAside.transform.parent = GameCardPlace.transform;
            objectToPutAside.transform.localRotation = Quaternion.identity;

            if (placementCode == 0) {
                objectToPutAside.transform.localScale = Vector3.one;
                objectToPutAside.transform.localPosition = Vector3.zero;
            } else if (placementCode == 1) {
                objectToPutAside.transform.localScale = new Vector3(0.57f, 0.57f, 0.57f);
                objectToPutAside.transform.localPosition = new Vector3(107, 126, 0);
            } else if (placementCode == 2) {
                objectToPutAside.transform.localScale = Vector3.one * 1.07f;
                objectToPutAside.transform.localPosition = new Vector3(0, -8.85f, 0);
            }
        }
    }
}
