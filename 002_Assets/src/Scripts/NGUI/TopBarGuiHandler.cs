/*
 * Drives the top bar HUD: player name, level, gold and energy counters, a slide-out objectives tab
 * and a countdown panel. Start subscribes to static events from FacebookManager, UserManager,
 * ObjManager and NetworkManager and pulls the current values once; OnDestroy unsubscribes the same
 * set. Gold and energy changes count the label upward in a coroutine that holds a per-label token,
 * so a newer change stops an older run. The coin and energy buttons open the StoreHandler
 * singleton on the matching store type, and both panels slide with iTween.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopBarGuiHandler : MonoBehaviour {
    #region Public Fields
    /// <summary>
    /// Static copies of the fly targets, set in Start from the inspector fields so other code can
    /// reach them without a handler reference. The last instance to start sets them.
    /// </summary>
    public static Transform GoldFlyEndPos;
    public static Transform EnergyFlyEndPos;

    public UIButton CoinButton;
    public UIButton EnergyButton;
    public Transform EnergyFlyEndPosL;

    public UILabel Energy_Count;

    public Transform GoldFlyEndPosL;
    public UILabel Gold_Count;
    public UILabel Level;

    public UIButton ObjectivesButton;

    public UILabel MultiTimerLabel;

    public GameObject MultiTimerObject;

    public UILabel Name;

    public GameObject ObjBackGroundShadow;

    public ObjectiveCardFiller ObjFiller1;
    public ObjectiveCardFiller ObjFiller2;
    public ObjectiveCardFiller ObjFiller3;

    public AudioClip PageTurnSound;

    public AudioClip ZamaniGeldiClip;
    public MissionCardFiller LevelUpCard;
    #endregion Public Fields

    #region Private Fields
    /// <summary>
    /// Local Y positions between which the countdown panel and the objectives button tween.
    /// </summary>
    private float MultiButtonCloseY = 15;
    private float MultiButtonOpenY = -65;

    private float ObjectiveCloseY = 330.4f;
    private float ObjectiveOpenY = -103;

    /// <summary>
    /// Increasing token source. CurrentCounterNos keeps the latest token per label, which lets
    /// IncreaseLabelWithEffect tell when a newer run has taken over.
    /// </summary>
    private int CurrentCounterNo = 0;

    private Dictionary<UILabel, int> CurrentCounterNos = new Dictionary<UILabel, int>();

    private bool MultiButtonIsOpen = false;
    private bool ObjectiveIsOpen = false;
    #endregion Private Fields

    #region Public Methods
    /// <summary>
    /// Does nothing when the tab is already in the requested state, and refuses to open while the
    /// level-up card is showing. The shadow appears with the tab, and because its click also
    /// toggles the tab, tapping outside closes it.
    /// </summary>
    public void OpenObjectivesTab(bool open, float time = 1) {
        if (ObjectiveIsOpen == open || (open && LevelUpCard.gameObject.activeSelf))
            return;

        ObjectiveIsOpen = open;

        Vector3 newPos = ObjectivesButton.transform.localPosition;
        newPos.y = open ? ObjectiveOpenY : ObjectiveCloseY;

        iTween.MoveTo(ObjectivesButton.gameObject, iTween.Hash("position", newPos, "islocal", true, "time", time));

        ObjBackGroundShadow.SetActive(open);

        NGUITools.PlaySound(PageTurnSound);
    }

    /// <summary>
    /// Uses the same guard and tween as the objectives tab, for the countdown panel. CountDown
    /// reads MultiButtonIsOpen to stop early.
    /// </summary>
    public void OpenMultiButtonPanel(bool open, float time = 1) {
        if (MultiButtonIsOpen == open)
            return;

        MultiButtonIsOpen = open;

        Vector3 newPos = MultiTimerObject.transform.localPosition;
        newPos.y = open ? MultiButtonOpenY : MultiButtonCloseY;

        iTween.MoveTo(MultiTimerObject, iTween.Hash("position", newPos, "islocal", true, "time", time));
    }

    public void ShakeObjectiveTap() {
        iTween.PunchPosition(ObjectivesButton.gameObject, Vector3.down * 0.3f, 2);
    }

    /// <summary>
    /// The countdown runs about ten seconds and closes the panel when it finishes.
    /// </summary>
    public void StartMultiTimer() {
        StartCoroutine(CountDown());
    }

    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Pulls every value once after subscribing, so the bar shows current values before any event
    /// fires.
    /// </summary>
    private void Start() {
        GoldFlyEndPos = GoldFlyEndPosL;
        EnergyFlyEndPos = EnergyFlyEndPosL;

        UIEventListener.Get(CoinButton.gameObject).onClick += CoinButtonClick;
        UIEventListener.Get(EnergyButton.gameObject).onClick += EnergyButtonClick;
        UIEventListener.Get(ObjectivesButton.gameObject).onClick += ObjectiveButtonClick;
        UIEventListener.Get(ObjBackGroundShadow).onClick += ObjectiveButtonClick;

        FacebookManager.FullNameReceived += SetFacebookInfo;
        UserManager.EnergyChanged += SetEnergyCount;
        UserManager.GoldCountChanged += SetGoldCount;
        ObjManager.MissionDataChanged += SetLevel;

        NetworkManager.ConnectionClosed += HandleConnectionClosed;

        CheckMainStats();

        ObjManager.LevelComplete += HandleLevelComplete;
    }

    private void OnDestroy() {
        CancelInvoke();

        UIEventListener.Get(CoinButton.gameObject).onClick -= CoinButtonClick;
        UIEventListener.Get(EnergyButton.gameObject).onClick -= EnergyButtonClick;
        UIEventListener.Get(ObjectivesButton.gameObject).onClick -= ObjectiveButtonClick;
        UIEventListener.Get(ObjBackGroundShadow).onClick -= ObjectiveButtonClick;

        FacebookManager.FullNameReceived -= SetFacebookInfo;
        UserManager.EnergyChanged -= SetEnergyCount;
        UserManager.GoldCountChanged -= SetGoldCount;
        ObjManager.MissionDataChanged -= SetLevel;

        NetworkManager.ConnectionClosed -= HandleConnectionClosed;
        ObjManager.LevelComplete -= HandleLevelComplete;
    }

    #endregion Protected Methods

    #region Private Methods

    private void CheckMainStats() {
        SetFacebookInfo();
        SetEnergyCount();
        SetGoldCount();
        SetLevel();
    }

    private void CoinButtonClick(GameObject go) {
        // Opens the store on gold items with no callback and no promotion amount.
        Singleton<StoreHandler>.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.GoldPack);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Scene", Application.loadedLevelName);
        AnalyticsManager.AddCreditsWithDefaultParameters("Button:CoinButtonClick", parameters);
    }

    private void EnergyButtonClick(GameObject go) {
        Singleton<StoreHandler>.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.EnergyPack);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Scene", Application.loadedLevelName);
        AnalyticsManager.AddCreditsWithDefaultParameters("Button:EnergyButtonClick", parameters);
    }

    /// <summary>
    /// A closed connection hides the countdown panel, which also ends a running CountDown at its
    /// next check.
    /// </summary>
    private void HandleConnectionClosed() {
        OpenMultiButtonPanel(false);
    }

    private void HandleLevelComplete(ObjectiveHolder level) {
        // While this card is active, OpenObjectivesTab refuses to open the tab.
        LevelUpCard.gameObject.SetActive(true);
        LevelUpCard.PlayLevelUpSequence(level, this);
    }

    private void ObjectiveButtonClick(GameObject go) {
        OpenObjectivesTab(!ObjectiveIsOpen);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Scene", Application.loadedLevelName);
        // IsOpen is read after the toggle, so it logs the state after the click; that state is
        // unchanged if the level-up card blocked opening.
        parameters.Add("IsOpen",ObjectiveIsOpen.ToString());
        AnalyticsManager.AddCreditsWithDefaultParameters("Button:ObjectiveButtonClick", parameters);
    }

    private void SetEnergyCount() {
        StartCoroutine(IncreaseLabelWithEffect(Energy_Count, UserManager.EnergyCount));
    }

    private void SetFacebookInfo() {
        Name.text = FacebookManager.FullName;
    }

    private void SetGoldCount() {
        // Gold counts up over at most 3 seconds in GameScene01 and 2 seconds elsewhere.
        StartCoroutine(IncreaseLabelWithEffect(Gold_Count, UserManager.GoldCount, Application.loadedLevelName == "GameScene01" ? 3 : 2));
    }

    /// <summary>
    /// Fills up to three objective cards from slots 0 to 2 of CurrentObjectiveList. A card whose
    /// slot is null is left unchanged.
    /// </summary>
    private void SetLevel() {
        Level.text = "Lvl " + ObjManager.CurrentLevel;
        if (Singleton<ObjManager>.Instance.CurrentObjectiveList[0] != null)
            ObjFiller1.SetObjective(Singleton<ObjManager>.Instance.CurrentObjectiveList[0]);
        if (Singleton<ObjManager>.Instance.CurrentObjectiveList[1] != null)
            ObjFiller2.SetObjective(Singleton<ObjManager>.Instance.CurrentObjectiveList[1]);
        if (Singleton<ObjManager>.Instance.CurrentObjectiveList[2] != null)
            ObjFiller3.SetObjective(Singleton<ObjManager>.Instance.CurrentObjectiveList[2]);
    }

    #endregion Private Methods

    #region Coroutines
    /// <summary>
    /// Shows 10 down to 1, one second apart, then closes the panel. If the panel is closed
    /// elsewhere, the loop exits at its next check. ZamaniGeldiClip plays once at 3 when the
    /// language is Turkish.
    /// </summary>
    private System.Collections.IEnumerator CountDown() {
        OpenMultiButtonPanel(true);

        int count = 10;
        while (count > 0) {
            if (!MultiButtonIsOpen)
                yield break;

            MultiTimerLabel.text = string.Format(Localization.Get("Starting in {0} secs"), count);
            if (count == 3 && FacebookManager.LanguageToUse == SystemLanguage.Turkish)
                NGUITools.PlaySound(ZamaniGeldiClip);

            yield return new WaitForSeconds(1);
            count--;
        }

        OpenMultiButtonPanel(false);
    }

    private System.Collections.IEnumerator IncreaseLabelWithEffect(UILabel label, int ToAmonth, float MaxDuration = 2) {
        // The new token is registered before anything else, so any earlier run on the same label
        // stops after its current wait.
        int MyNo = CurrentCounterNos[label] = ++CurrentCounterNo;

        int startingValue = 0;
        // A label that reads 0, or does not parse as an integer, is set straight to the target
        // with no animation.
        int.TryParse(label.text, out startingValue);

        if (startingValue == 0) {
            label.text = ToAmonth.ToString();
            yield break;
        }

        // Step time is MaxDuration / diff clamped to 0.033–0.1 s. Step size keeps the whole run
        // near MaxDuration and is never under 1. From 100 to 200 over 2 s: 2/100 = 0.02 clamps to
        // 0.033, the step is 100 / 2 × 0.033 = 1.65, about 61 steps.
        int diff = ToAmonth - startingValue;
        float TimeBetween = Mathf.Clamp((MaxDuration / diff), 0.033f, 0.1f);

        float currentValue = startingValue;
        var DiffPerInterval = diff / MaxDuration * TimeBetween;
        if (DiffPerInterval < 1)
            DiffPerInterval = 1;

        // A target at or below the start skips the loop, so decreases show at once.
        while (currentValue < ToAmonth) {
            currentValue += DiffPerInterval;
            label.text = ((int)currentValue).ToString();
            yield return new WaitForSeconds(TimeBetween);

            if (MyNo != CurrentCounterNos[label])
                yield break;
        }

        // Writes the exact target, since the truncated float steps can overshoot it.
        label.text = ToAmonth.ToString();
    }
    #endregion Coroutines
}
