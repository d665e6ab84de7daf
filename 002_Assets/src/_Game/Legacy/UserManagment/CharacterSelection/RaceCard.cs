/*
 * Drives one race card in character selection. ResetCard derives a status from the race data and
 * shows the matching locked, buy, choose or selected layout. Init resets the card, clears any
 * spawned egg-guy cards and then calls ResetCard. SetForComingSoon instead switches to a
 * placeholder mode that ResetCard skips. While enabled, the card reacts to level changes by
 * resetting, to cooldown toggles by sliding the energy tab, and to language changes by
 * relabelling. A click on a card that isn't a placeholder plays a race sound and passes raceIndex
 * to the CharacterSelectionPanel.
 */
using UnityEngine;

public class RaceCard : MonoBehaviour {
	
	
	/// <summary>
	/// Read through selfTranform. Init points it at this card's own transform through EggCardSetup.
	/// </summary>
	public Transform	_selfTranform;
	public Transform	_eggCardPortrait;
	public Transform	_eggCardParent;

	
	/// <summary>
	/// The _card1 energy.
	/// Back button should be on this object
	/// </summary>
	public Transform _card1Energy;
	
	/// <summary>
	/// The _card2 character name.
	/// Name of the character should be on this object
	/// </summary>
	public Transform _card2CharacterName;
	
	/// <summary>
	/// The _card3 character photo.
	/// Character photo should be on this object should be on this object
	/// </summary>
	public Transform _card3CharacterPhoto;
	
	/// <summary>
	/// The _card4 character background.
	/// Background that the egg should change depending on the level it is at should be on this object
	/// </summary>
	public Transform _card4CharacterBackground;
	
	public Transform _eggSelectParent;
	public Transform _eggBuyParent;
	public UILabel _eggBuyPriceLabel;
	public Transform _eggLockedBarParent;
	
	
	public Transform _eggLockedPortraitParent;
	
	
	public UILabel LevelNeededLabel;
	/// <summary>
	/// The sprite character portrait.
	/// Image of the character from the sprites that we have
	/// </summary>
	public UITexture spriteCharacterPortrait;
	
	public UITexture spriteCharacterPortraitMini;
	public UILabel labelCharacterName;
	public Transform EggGuyCardLoadingPlace;
	public GameObject EggGuyCardTemplate;
    public GameObject LockedPortraidParent;
    public UILabel CleanUpPriceLabel;

    /// <summary>
    /// While true, ResetCard returns at once and leaves the card content unchanged.
    /// </summary>
    public bool OnEggGuySelectMode;
	public UISprite spriteCharacterBackground;
	/// <summary>
	/// Passed to CharacterSelectionPanel.SelectCharacter when the card is clicked.
	/// </summary>
	public int raceIndex;


    public UILabel Pricelabel;
    public UISprite PriceGoldSprite;
    public GameObject ComingSoonParent;
    /// <summary>
    /// Set by SetForComingSoon and cleared by Init. While set, ResetCard does nothing and
    /// UpdateLabel shows the coming-soon text instead of the race name.
    /// </summary>
    bool ComingSoonMode = false;
    /// <summary>
    /// Remembers the state last applied by OpenCoolDownCard, so a repeated request for the same
    /// state is ignored.
    /// </summary>
    bool BackButtonIsOpen = false;


    /// <summary>
    /// Local y of the energy tab when closed and when open. Init snaps the tab to the closed value
    /// without animation.
    /// </summary>
    private float BackButtonCloseY = -34;
    private float BackButtonOpenY = -90;


    public Transform eggBuyBarParent;

    public UIDragScrollView UIDragScrollViewRef;
    public SnapPanel SnapPanelRef;
    public DragPanelScaler DragPanelScalerRef;


    /// <summary>
    /// Price colour for races sold only through an in-app purchase.
    /// </summary>
    public Color InAppPriceColor;

    public EggRaceData EggRace;

    /// <summary>
    /// Set by ResetCard from the race data, or to ComingSoon by SetForComingSoon. It picks the
    /// layout and decides whether OnClick reacts.
    /// </summary>
    public EggItemStatus status;
    
    /// <summary>
    /// Read-only access to the serialized card parts.
    /// </summary>
    public Transform selfTranform
    {
        get { return _selfTranform; }
    }
    
    public Transform eggCardPortrait
    {
        get { return _eggCardPortrait; }
    }
    
    public Transform eggCardParent
    {
        get { return _eggCardParent; }
    }
    
    public Transform card1Energy
    {
        get { return _card1Energy; }
    }
    
    public Transform card2CharacterName
    {
        get { return _card2CharacterName; }
    }
    
    public Transform card3CharacterPhoto
    {
        get { return _card3CharacterPhoto; }
    }
    
    public Transform card4CharacterBackground
    {
        get { return _card4CharacterBackground; }
    }

    void OnEnable()
    {
        // Subscriptions exist only while the card is enabled, so hidden cards ignore level,
        // cooldown and language changes.
        ObjManager.LevelChanged += ResetCard;
        MainMenuHandler.SetCoolDownActive += OpenCoolDownCard;
        FacebookManager.LanguageChanged += UpdateLabel;
    }

    void OnDisable()
    {
        ObjManager.LevelChanged -= ResetCard;
        MainMenuHandler.SetCoolDownActive -= OpenCoolDownCard;
        FacebookManager.LanguageChanged -= UpdateLabel;
    }

    void UpdateLabel()
    {
        if (ComingSoonMode)
            labelCharacterName.text = Localization.Get("Coming Soon");
        else
            labelCharacterName.text = Localization.Get(EggRace.RaceType.ToString());
    }
    
    public void Init()
    {
        // Clears the scaler's race; ResetCard sets it again only for a bought race with a chosen
        // guy.
        DragPanelScalerRef.Race = null;
        ComingSoonMode = false;
		ComingSoonParent.SetActive(false);

        // The energy tab snaps closed here, but BackButtonIsOpen is not reset, so a later
        // OpenCoolDownCard for the old state is still skipped.
        var card1EnergyPos = card1Energy.transform.localPosition;
        card1EnergyPos.y = BackButtonCloseY;
        card1Energy.transform.localPosition = card1EnergyPos;

        spriteCharacterPortrait.enabled = true;

        if (EggGuyCardLoadingPlace.childCount >= 1)
        {
            // Recycles from the last child down, so the indices still to visit stay valid if a
            // child leaves this parent.
            for (int i = EggGuyCardLoadingPlace.childCount - 1; i >= 0; i--)
            {
                EggGuyCardLoadingPlace.GetChild(i).Recycle();
            }
        }
        EggCardSetup(transform);
        // ResetCard runs last, after coming-soon mode is cleared, so its early return doesn't stop
        // it.
        ResetCard();
    }

    public void SetForComingSoon()
    {
        DragPanelScalerRef.Race = null;
        ComingSoonMode = true;
        // The ComingSoon status makes OnClick ignore this card. The select and locked bars, both
        // portraits and any spawned egg-guy cards are removed.
        status = EggItemStatus.ComingSoon;
        _eggSelectParent.gameObject.SetActive(false);
        _eggLockedBarParent.gameObject.SetActive(false);
        card4CharacterBackground.gameObject.SetActive(true);
        spriteCharacterPortraitMini.mainTexture = null;
        spriteCharacterPortrait.enabled = false;
        ComingSoonParent.SetActive(true);
        labelCharacterName.text = Localization.Get("Coming Soon");
        if (EggGuyCardLoadingPlace.childCount >= 1)
        {
            for (int i = EggGuyCardLoadingPlace.childCount - 1; i >= 0; i--)
            {
                EggGuyCardLoadingPlace.GetChild(i).Recycle();
            }
        }
    }


    void OnClick()
    {
        if (status != EggItemStatus.ComingSoon)
        {
            // Plays the sound of the last chosen guy. When none is chosen, a negative index such
            // as -1 is raised to 0 by Mathf.Max.
            AudioSource.PlayClipAtPoint(EggRace.SoundList[Mathf.Max(0,EggRace.LastChoosenGuyIndex)], Vector3.zero);

            // Expects the card to sit exactly two levels below the CharacterSelectionPanel.
            transform.parent.parent.GetComponent<CharacterSelectionPanel>().SelectCharacter(raceIndex);

        }
    }
    
    void EggCardSetup(Transform characterCard)
    {
        _selfTranform = characterCard;
    }

    public void ResetCard()
    {

        // Placeholder cards and cards in egg-guy select mode keep whatever they currently show.
        if (ComingSoonMode || OnEggGuySelectMode)
            return;

        // A bought race with a chosen guy (index 0 or more) is Selected and hands itself to the
        // scaler. A bought race without one is NothingSelected. An unbought race is
        // UnlockedNotBought or Locked, depending on isUnlocked.
        if (EggRace.isBought)
        {
            if (EggRace.LastChoosenGuyIndex >= 0)
            {
                status = EggItemStatus.CharacterSelectionSelected;
                DragPanelScalerRef.Race = EggRace;
            }
            else
            {
                status = EggItemStatus.CharacterSelectionNothingSelected;
            }
        }
        else
        {
            if (EggRace.isUnlocked)
                status = EggItemStatus.UnlockedNotBought;
            else
                status = EggItemStatus.Locked;
        }


        spriteCharacterPortrait.mainTexture = EggRace.RaceProfileImage;
        spriteCharacterPortraitMini.mainTexture = EggRace.RaceProfileImage;
        labelCharacterName.text = Localization.Get(EggRace.RaceType.ToString());
        CleanUpPriceLabel.text = EggRace.EnergyNeededToClean.ToString();


        // Each status turns on exactly one of the select, buy or locked bars, or none when a guy
        // is selected, and sets the background sprite to match.
        switch (status)
        {
            case EggItemStatus.Locked:
                _eggSelectParent.gameObject.SetActive(false);
                _eggLockedBarParent.gameObject.SetActive(true);
	            LockedPortraidParent.SetActive(true);
                eggBuyBarParent.gameObject.SetActive(false);
                
                card4CharacterBackground.gameObject.SetActive(true);
                card4CharacterBackground.GetComponent<UISprite>().spriteName = "01CardClear";
                // The NeedLevel text is a format string filled with the race's minimum level.
                LevelNeededLabel.text = string.Format(Localization.Get("NeedLevel"), EggRace.MinLvlRequared);
                break;
            case EggItemStatus.UnlockedNotBought:
                _eggSelectParent.gameObject.SetActive(false);
                eggBuyBarParent.gameObject.SetActive(true);
                _eggLockedBarParent.gameObject.SetActive(false);
                LockedPortraidParent.SetActive(false);
                card4CharacterBackground.GetComponent<UISprite>().spriteName = "01CardBuy";
                card4CharacterBackground.gameObject.SetActive(true);
                // In-app-only races take their price from the store item for the race, in the
                // in-app colour, with no gold icon and the label at x 85. Other races show their
                // gold price with the icon, in the gold font colour, with the label at x 123.
                if (EggRace.InAppOnly)
                {
                    StoreManager.StoreItemObject item =  Singleton<StoreManager>.Instance.GetObjectForRace(EggRace.RaceType);


                    Pricelabel.text = item.GetFormatedPrice() ;
                    Pricelabel.color = InAppPriceColor;
                    Vector3 PriceLabelPos = Pricelabel.transform.localPosition;
                    PriceLabelPos.x = 85;
                    Pricelabel.transform.localPosition = PriceLabelPos;

                    PriceGoldSprite.enabled = false;
                }
                else
                {
                    Pricelabel.text = EggRace.Price.ToString();
                    PriceGoldSprite.enabled = true;
                    Pricelabel.color = Singleton<StoreHandler>.Instance.GoldFontColor;
                    Vector3 PriceLabelPos = Pricelabel.transform.localPosition;
                    PriceLabelPos.x = 123;
                    Pricelabel.transform.localPosition = PriceLabelPos;
                }
                break;
            case EggItemStatus.CharacterSelectionNothingSelected:
                _eggSelectParent.gameObject.SetActive(true);
                eggBuyBarParent.gameObject.SetActive(false);
                _eggLockedBarParent.gameObject.SetActive(false);
	            LockedPortraidParent.SetActive(false);
                card4CharacterBackground.GetComponent<UISprite>().spriteName = "01CardClear";
                card4CharacterBackground.gameObject.SetActive(true);
                break;
            case EggItemStatus.CharacterSelectionSelected:
                // Read before the loop; it is used to fill the freshly made egg-guy card.
                EggGuyData eggGuySelected = EggTypeManager.GetSelectedEggOfRace(EggRace);
                _eggSelectParent.gameObject.SetActive(false);
                card4CharacterBackground.gameObject.SetActive(false);
                _eggLockedBarParent.gameObject.SetActive(false);
                eggBuyBarParent.gameObject.SetActive(false);
	            LockedPortraidParent.SetActive(false);
                // Any previously spawned egg-guy card is recycled, so only one is shown after each
                // reset.
                for (int i = EggGuyCardLoadingPlace.childCount - 1; i >= 0; i--)
                {
                    EggGuyCardLoadingPlace.GetChild(i).Recycle();
                }
                GameObject eggCard = Instantiate(EggGuyCardTemplate) as GameObject;
                // After reparenting, the local position, scale and rotation are reset so the card
                // lines up with the loading place.
                eggCard.transform.parent = EggGuyCardLoadingPlace;
                eggCard.transform.localPosition = Vector3.zero;
                eggCard.transform.localScale = Vector3.one;
                eggCard.transform.localRotation = Quaternion.identity;
                eggCard.GetComponent<EggCardHandler>().InitWithEgg(eggGuySelected);
                break;
            default:
                Debug.LogError("Error - Status " + status);
                break;
        }
    }
    
    public void OpenCoolDownCard(bool open)
    {
        float time = 1;
        // While the card is inactive, the call returns before BackButtonIsOpen changes, so the
        // next call made while active still applies.
        if (!gameObject.activeInHierarchy) return;
        if (BackButtonIsOpen == open) return;

        BackButtonIsOpen = open;
        var energyTabPos = card1Energy.transform.localPosition;
        energyTabPos.y = open ? BackButtonOpenY : BackButtonCloseY;
        // Tweens the tab in local space over one second to the open or closed y.
        iTween.MoveTo(card1Energy.gameObject, iTween.Hash("position", energyTabPos, "islocal", true, "time", time));
        
        // The collider switches at once, so the tab is clickable only while open, even during the
        // slide.
        card1Energy.collider.enabled = open;
    }

    public override string ToString()
    {
        return string.Format("[CharacterCard]");
    }
}
