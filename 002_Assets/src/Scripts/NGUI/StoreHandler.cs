/*
 * Builds the store panel as a row of purchasable cards in a horizontal NGUI scroll view and passes
 * taps on to StoreManager. InitWithType fills the panel from the gold or energy item lists, adding
 * an optional coin doubler card and a one-time promotion. InitWithRacePack fills it with one card
 * per egg race instead. Both methods store the caller's callback, clear any layout already open
 * through CloseTheShop, and end by springing the scroll view toward a chosen card. Taps go through
 * HandleCardClick to StoreManager.BuyItem with that same callback, and the close button reports
 * false to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreHandler : Singleton<StoreHandler> {
    #region Public Fields
    public UIButton CloseButton;

    public UnityEngine.GameObject CoinDublerPref;
    public Color EnergyCardColor;

    public CoinFlyAnimator EnergyFlyPref;
    public Color EnergyFontColor;

    public Color EveryplayCardColor;

    public Color FacebookCardColor;
    public Color GoldCardColor;
    public CoinFlyAnimator GoldFlyPref;
    public Color GoldFontColor;
    public GameObject PleaseWaitPanel;

    public UILabel PurchasesRemoveAdsLabel;
    public RacePackHandler RacePackPref;
    public UIButton RestoreButton;
    public StoreCardHandler StoreItemPref;
    public GameObject StorePanel;

    public UIScrollView StoreScrollView;
    public Color TwitterCardColor;

    public SpringPanel springPanel;
    #endregion Public Fields

    #region Private Fields
    /// <summary>
    /// Horizontal spacing between store item cards. A card in slot n sits at x = n × 250, and the
    /// scroll target uses the same step.
    /// </summary>
    private const int DistanceBetweenCards = 250;
    /// <summary>
    /// Spacing for race pack cards. It is also passed to each card's SnapPanel, so snapping matches
    /// the layout.
    /// </summary>
    public const int DistanceBetweenRacePackCards = 325;

    /// <summary>
    /// Result callback for the current store session. Both Init methods set it, every
    /// StoreManager.BuyItem call receives it, and the close button invokes it with false and then
    /// clears it.
    /// </summary>
    private Action<bool> Callback;

    /// <summary>
    /// Instance of CoinDublerPref, created each time the gold store opens and destroyed by
    /// CloseTheShop. HandleCardClick checks taps against it before looking at the card list.
    /// </summary>
    private UnityEngine.GameObject CoinDubler;

    /// <summary>
    /// After a promotion card has been shown, InitWithType zeroes AmonthNeeded, so each
    /// StoreHandler instance shows at most one promotion.
    /// </summary>
    private bool HasShownPromotionBefore = false;

    /// <summary>
    /// Local Y of the remove-ads label for each of the two layouts.
    /// </summary>
    private float AdLabelYForRacePack = -241;
    private float AdLabelYForStore = -188;

    /// <summary>
    /// Cards spawned for the current layout; CloseTheShop recycles them to the pool.
    /// </summary>
    private List<StoreCardInterface> StoreCardList;
    #endregion Private Fields

    #region Public Methods

    /// <summary>
    /// Static so callers without a reference can toggle the wait overlay. It goes through the
    /// singleton instance, so that instance must exist.
    /// </summary>
    public static void OpenPleaseWait(bool isOpen) {
        Singleton<StoreHandler>.Instance.PleaseWaitPanel.SetActive(isOpen);
    }

    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Creates pools for the two fly animators and hooks the close and restore buttons; OnDestroy
    /// removes the same two handlers.
    /// </summary>
    private void Start() {
        ObjectPoolExtensions.CreatePool<CoinFlyAnimator>(EnergyFlyPref);
        ObjectPoolExtensions.CreatePool<CoinFlyAnimator>(GoldFlyPref);
        UIEventListener.Get(CloseButton.gameObject).onClick += CloseClicked;
        UIEventListener.Get(RestoreButton.gameObject).onClick += RestoreClicked;
    }

    private void OnDestroy() {
        UIEventListener.Get(CloseButton.gameObject).onClick -= CloseClicked;
        UIEventListener.Get(RestoreButton.gameObject).onClick -= RestoreClicked;
    }

    #endregion Protected Methods

    #region Private Methods

    /// <summary>
    /// The shop closes first, then false is reported so the caller knows nothing was bought here.
    /// The callback is then cleared so a later close cannot fire it again, and the scene name goes
    /// out with the analytics event.
    /// </summary>
    private void CloseClicked(GameObject go) {
        CloseTheShop();
        if (Callback != null)
            Callback(false);

        Callback = null;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Scene", Application.loadedLevelName);
        AnalyticsManager.AddCreditsWithDefaultParameters("Button:CloseTheShop", parameters);
    }

    private void RestoreClicked(GameObject go) {
        Singleton<StoreManager>.Instance.RestorePurchases();
    }

    /// <summary>
    /// Cards are recycled rather than destroyed so the next Init can Spawn them again, and entries
    /// whose object is already gone are skipped. The doubler is destroyed because it is
    /// instantiated fresh on each gold opening.
    /// </summary>
    public void CloseTheShop() {
        if (StoreCardList != null)
            foreach (var item in StoreCardList) {
                if (item != null && item.gameObject != null)
                    ObjectPoolExtensions.Recycle<StoreCardInterface>(item);
            }

        if (CoinDubler != null)
            Destroy(CoinDubler);

        StorePanel.SetActive(false);
    }

    /// <summary>
    /// The doubler is matched first because it is not in StoreCardList. For a regular card, a tap
    /// on an unavailable item does nothing, and the card's promotion flag is passed along with the
    /// purchase.
    /// </summary>
    private void HandleCardClick(GameObject go) {
        if (go == CoinDubler) {
            Singleton<StoreManager>.Instance.BuyItem(Singleton<StoreManager>.Instance.GetProductByType(StoreManager.StoreItemObject.StoreItemType.CoinDubler), Callback);
            return;
        }

        foreach (var item in StoreCardList) {
            if (item.gameObject == go) {
                if (item.StoreItemInside.Available)
                    Singleton<StoreManager>.Instance.BuyItem(item.StoreItemInside, Callback, item.PromotionActive);
                return;
            }
        }
    }

    /// <summary>
    /// Race pack layout that reuses the store panel, with one card per EggRace entry except the
    /// first.
    /// </summary>
    public void InitWithRacePack(EggRaceData Race, System.Action<bool> callback = null) {
        AdManager.ShowBanner(false, true);
        Callback = callback;

        // Reopening while visible recycles the previous layout before a new card list replaces it.
        if (StorePanel.activeSelf)
            CloseTheShop();

        PurchasesRemoveAdsLabel.transform.localPosition = Vector3.up * AdLabelYForRacePack;
        StorePanel.SetActive(true);
        StoreCardList = new List<StoreCardInterface>();
        // Card i shows EggRace[i + 1], so five races give four cards at x 0, 325, 650 and 975.
        for (int i = 0; i < Singleton<EggTypeManager>.Instance.EggRace.Length - 1; i++) {
            EggRaceData race = Singleton<EggTypeManager>.Instance.EggRace[i + 1];
            RacePackHandler card = ObjectPoolExtensions.Spawn<RacePackHandler>(RacePackPref);
            UnityEngine.GameObject cardGO = card.gameObject;
            cardGO.transform.parent = StoreScrollView.transform;
            // The drag mover and the snap panel both need the card's cell index to map drags onto
            // 325-unit slots.
            cardGO.GetComponent<DragPanelCardMover>().currentCellIndex = i;

            SnapPanel snapPanel = cardGO.GetComponent<SnapPanel>();
            snapPanel.currentCellIndex = i;
            snapPanel.SetSnapPanel(springPanel, DistanceBetweenRacePackCards, 0);

            card.InitWithRace(race);
            StoreCardList.Add(card);
            cardGO.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            cardGO.transform.localPosition = new Vector3(i * DistanceBetweenRacePackCards, 0, 0);
            UIEventListener.Get(cardGO).onClick += HandleCardClick;
        }

        // The view moves right by 500 while the clip offset shifts left by 500. The two cancel, so
        // the visible window stays in place while the content origin sits 500 units right before
        // the spring runs.
        StoreScrollView.transform.localPosition = new Vector3(500, 0, 0);
        StoreScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(-500, 0);

        SpringPanel scrollSpring = StoreScrollView.GetComponent<SpringPanel>();
        // The spring pulls the view to minus the card's x, centring the requested race. Race.Index
        // 3 gives target x -650, the slot of card i = 2, which shows EggRace[3].
        scrollSpring.target = new Vector3((Race.Index - 1) * (DistanceBetweenRacePackCards) * -1, 0, 0);
        scrollSpring.strength = 5f;
        scrollSpring.enabled = true;
    }

    /// <summary>
    /// Gold or energy layout. AmonthNeeded is how much the caller is short of; a positive value
    /// asks for one promotion card.
    /// </summary>
    public void InitWithType(StoreManager.StoreItemObject.StoreItemType storeType, Action<bool> callback = null, int AmonthNeeded = 0) {
        AdManager.ShowBanner(false, true);
        Callback = callback;

        if (StorePanel.activeSelf)
            CloseTheShop();

        // The remove-ads label is hidden on jailbroken devices.
        PurchasesRemoveAdsLabel.gameObject.SetActive(!StoreManager.IsJailBroken);
        PurchasesRemoveAdsLabel.transform.localPosition = Vector3.up * AdLabelYForStore;
        if (HasShownPromotionBefore)
            AmonthNeeded = 0;

        StoreCardList = new List<StoreCardInterface>();
        List<StoreManager.StoreItemObject> itemsToUse = null;

        StorePanel.SetActive(true);

        // Only GoldPack and EnergyPack have item lists here. Any other type logs a warning and
        // stops before any card is built.
        if (storeType == StoreManager.StoreItemObject.StoreItemType.GoldPack)
            itemsToUse = Singleton<StoreManager>.Instance.StoreGoldItems;
        else if (storeType == StoreManager.StoreItemObject.StoreItemType.EnergyPack)
            itemsToUse = Singleton<StoreManager>.Instance.StoreEnergyItems;
        else {
            Debug.LogWarning("StoreHandler: Wrong Store Type");
            return;
        }

        // Sorts the StoreManager list itself in place, cheapest PriceUnity first, so card order
        // and the promotion pick both follow price.
        itemsToUse.Sort((x, y) => { return x.PriceUnity.CompareTo(y.PriceUnity); });

        // The doubler card appears only in the gold store, and only until it is owned.
        bool ShowDubler = (storeType == StoreManager.StoreItemObject.StoreItemType.GoldPack) && !StoreManager.HasCoinDubler;

        //Add Items
        int PromotionIndex = -1;
        for (int i = 0; i < itemsToUse.Count; i++) {
            StoreCardHandler card = ObjectPoolExtensions.Spawn<StoreCardHandler>(StoreItemPref);

            UnityEngine.GameObject cardGO = card.gameObject;
            bool HasPromotionNow = false;
            // The first unsponsored item in price order whose Amonth × PromotionMultiplier covers
            // the need gets the promotion; zeroing AmonthNeeded stops later items from matching.
            // With a need of 500, an item of 300 qualifies if 300 × PromotionMultiplier is at
            // least 500.
            if (AmonthNeeded > 0 && (itemsToUse[i].Amonth * StoreManager.PromotionMultiplier) >= AmonthNeeded &&
                itemsToUse[i].Sponsor == StoreManager.StoreItemObject.SponsorType.None) {
                HasPromotionNow = true;
                AmonthNeeded = 0;
                HasShownPromotionBefore = true;
                PromotionIndex = i;
            }

            card.InitWithStoreItem(itemsToUse[i], HasPromotionNow);

            StoreCardList.Add(card);
            cardGO.transform.parent = StoreScrollView.transform;
            cardGO.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

            // When the doubler is shown, unsponsored cards move one slot right to free a slot for
            // it, while sponsored cards keep their index. Items [sponsored, plain, plain] land at
            // x 0, 500 and 750.
            int offset = i;
            if (ShowDubler && itemsToUse[i].Sponsor == StoreManager.StoreItemObject.SponsorType.None)
                offset += 1;

            cardGO.transform.localPosition = new Vector3(offset * DistanceBetweenCards, 0, 0);

            UIEventListener.Get(cardGO).onClick += HandleCardClick;
        }

        // The doubler takes the slot of the first unsponsored item, x 250 in that example. If
        // every item is sponsored, FindIndex returns -1 and the doubler sits at x -250.
        int indexOfFirstNonOfferCard = itemsToUse.FindIndex(x => x.Sponsor == StoreManager.StoreItemObject.SponsorType.None);
        if (ShowDubler) {
            CoinDubler = Instantiate(CoinDublerPref) as UnityEngine.GameObject;
            CoinDubler.transform.parent = StoreScrollView.transform;
            CoinDubler.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            CoinDubler.transform.localPosition = new Vector3(indexOfFirstNonOfferCard * DistanceBetweenCards, 0, 0);
            UIEventListener.Get(CoinDubler).onClick += HandleCardClick;
        }

        StoreScrollView.transform.localPosition = new Vector3(500, 0, 0);
        StoreScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(-500, 0);

        SpringPanel scrollSpring = StoreScrollView.GetComponent<SpringPanel>();
        // With a promotion the target is -PromotionIndex × 250, so index 2 gives -500; without one
        // it is a fixed -390.
        scrollSpring.target = new Vector3(PromotionIndex == -1 ? -390 : PromotionIndex * -1 * DistanceBetweenCards, 0, 0);
        scrollSpring.strength = 5f;
        scrollSpring.enabled = true;
    }

    #endregion Private Methods
}
