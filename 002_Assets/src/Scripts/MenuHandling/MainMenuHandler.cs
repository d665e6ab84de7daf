/*
 * Drives the main menu: it wires every menu button to one click handler, moves the UI between the
 * stages of MenuStages, and slides the play pole, back button, fight button and side panel in and
 * out with iTween. Start decides which buttons are visible (endless unlock, free endless,
 * multiplayer on iPhone only) and whether to skip straight to race selection. ButtonClicked and
 * Update feed stage changes into GoToState, which opens and closes the panels for that stage and
 * then records it in CurrentStage. Each slide helper keeps a bool of its own open state and
 * returns early when asked for the state it already has, so repeated calls start no new tweens.
 */
using System.Collections;
using UnityEngine;

public class MainMenuHandler : Singleton<MainMenuHandler>
{
  public GameObject SidePanel;
  public UIButton SideMenuButton;
  public UIButton PlayButton;
  public UIButton PlayMultiplayerButton;
  public UIButton PlayEndless;
  public GameObject PlayEndlessDisabled;
  public GameObject EndlessPriceTag;
  public GameObject EndlessFreeTag;
  /// <summary>
  /// Static, so it keeps its value across menu reloads; Start only ever sets it to true and
  /// StartEndlessGame is the one place that sets it back to false.
  /// </summary>
  public static bool EndlessIsFree { get; private set; }
  public UIButton LanguageButton;
  public UISprite LanguageSprite;
  public UIButton LeaderboardButton;
  public UIButton SoundButton;
  public UIButton MusicButton;
  public UIButton EveryplayButton;
  public GameObject InfoPanel;
  public UIButton SyritiaButton;
  public UIButton InfoButton;
  public UIButton HelpButton;
  public UIButton BackButton;
  public UIButton FightButton;
  public UIButton LoginFacebook;
  public UIButton LoginGuest;
  public GameObject CharacterSelectionPanel;
  public GameObject EggSelectionPanel;
  public CharacterSelectionPanel CharacterSelectionRef;
  public TopBarGuiHandler TopBarGuiHandlerRef;
  public GameObject LoginButtons;
  public GameObject PlayButtons;
  public GameObject PlayPolePanel;
  public GameObject MultiPlayerDisabledPanel;

  public enum MenuStages
  {
    Start,
    RaceSelect,
    EggSelect,
    StoreGold,
    StoreEnergy,
    DailyGold,
    LogIn,
}

  public MenuStages CurrentStage;
  private MenuStages LastStage;

  public bool FightButtonLocked = false;
  /// <summary>
  /// Static callback raised by OpenCoolDownTap; it may be null when nothing has subscribed.
  /// </summary>
  public static GameEventManager.GameEventSetEnable SetCoolDownActive;

  private bool SideBarOpen = false;
  private bool PlayPoleIsOpen = false;
  private bool FightButtonIsOpen = false;
  private bool BackButtonIsOpen = false;
  /// <summary>
  /// Local coordinates for the two ends of each slide; the Open* helpers below tween between these
  /// pairs, for example the play pole between y 0 and y -660.
  /// </summary>
  private const float PlayPoleOpenY = 0f;
  private const float PlayPoleCloseY = -660f;
  private const float BackButtonOpenY = 43f;
  private const float BackButtonCloseY = -80f;
  private const float FightButtonOpenY = 100f;
  private const float FightButtonCloseY = -120f;
  private const float SidePanelClosedX = -52f;
  private const float SidePanelOpenedX = 42f;

  /// <summary>
  /// Static, so it survives scene reloads: only the first menu load in a session (or a return from
  /// an endless match) stays on the Start stage.
  /// </summary>
  public static bool FirstTimeMenu = true;
  
  void Start()
  {
    Application.targetFrameRate = 30;

    // Endless mode stays hidden behind the disabled placeholder until the player reaches level 20.
    bool unlockEndless = ObjManager.CurrentLevel >= 20;
    PlayEndlessDisabled.SetActive(!unlockEndless);
    PlayEndless.gameObject.SetActive(unlockEndless);

    // Endless is free when more than a day has passed since the stored last run; with no stored
    // value the default 0 counts from the epoch, so the first run is free. For example, a run 30
    // hours ago gives 1.25 days and makes it free, while 20 hours gives about 0.83 and leaves the
    // flag as it was.
    if ((StoreManager.GetNow() - StoreManager.GetDateFromEpoch(CryptoPlayerPrefs.GetLong("LastEndlessTime", 0L))).TotalDays > 1)
    {
      EndlessIsFree = true;
    }

    EndlessPriceTag.SetActive(!EndlessIsFree);
    EndlessFreeTag.SetActive(EndlessIsFree);

    // All buttons share one handler, which tells them apart by the sender object; OnDestroy
    // removes each subscription again.
    FacebookManager.LanguageChanged += SetLanguageIcon;
    UIEventListener.Get(SideMenuButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(PlayButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(PlayMultiplayerButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(PlayEndless.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(LeaderboardButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(LanguageButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(SoundButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(MusicButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(EveryplayButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(SyritiaButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(InfoButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(HelpButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(BackButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(FightButton.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(LoginFacebook.gameObject).onClick += ButtonClicked;
    UIEventListener.Get(LoginGuest.gameObject).onClick += ButtonClicked;

    StartCoroutine(FirstTimeObjectivesOpener());

    // Multiplayer is offered only on iPhone, and there only when NetworkManager reports a network
    // is possible; otherwise the disabled panel is shown in its place.
    if (Application.platform == RuntimePlatform.IPhonePlayer)
    {
      if (!NetworkManager.NetworkPossible())
      {
        PlayMultiplayerButton.gameObject.SetActive(false);
        MultiPlayerDisabledPanel.SetActive(true);
      }
    }
    else
    {
      PlayMultiplayerButton.gameObject.SetActive(false);
    }

    TutorialManager.TutorialInAction = false;
    // Coming back to the menu after a non-endless match jumps straight to race selection instead
    // of the start screen.
    if (FirstTimeMenu || MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
    {
      FirstTimeMenu = false;
    }
    else
    {
      Singleton<MainMenuHandler>.Instance.GoToState(MenuStages.RaceSelect);
    }

    SetLanguageIcon();
  }

  private void OnDestroy()
  {
    // LanguageChanged is a static event, so without this the handler would still be called after
    // this menu object is destroyed.
    FacebookManager.LanguageChanged -= SetLanguageIcon;
    UIEventListener.Get(SideMenuButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(PlayButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(PlayMultiplayerButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(PlayEndless.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(LeaderboardButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(LanguageButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(SoundButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(MusicButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(EveryplayButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(SyritiaButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(InfoButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(HelpButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(BackButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(FightButton.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(LoginFacebook.gameObject).onClick -= ButtonClicked;
    UIEventListener.Get(LoginGuest.gameObject).onClick -= ButtonClicked;
  }

  private void SetLanguageIcon()
  {
    // The icon is chosen from the current language, so it refreshes whenever LanguageChanged
    // fires.
    LanguageSprite.spriteName = FacebookManager.LanguageToUse == SystemLanguage.English ? "IconTr" : "IconEN";
  }

  /// <summary>
  /// Shows either the login buttons or the play buttons, then after 0.3 s slides the play pole in,
  /// but only if no click has moved the stage away from Start in the meantime.
  /// </summary>
  IEnumerator FirstTimeObjectivesOpener()
  {
    LoginButtons.SetActive(FacebookManager.ShouldShowLoginScreen);
    PlayButtons.SetActive(!FacebookManager.ShouldShowLoginScreen);

    yield return new WaitForSeconds(.3f);
    if (CurrentStage == MenuStages.Start)
    {
      OpenPlayPolePanel(true, .5f);
      
      if (!FacebookManager.ShouldShowLoginScreen)
      {
        yield return new WaitForSeconds(.7f);
        TopBarGuiHandlerRef.ShakeObjectiveTap();
      }
    }
  }

  /// <summary>
  /// Slides the pole out, swaps the login buttons for the play buttons while it is hidden, and
  /// slides it back; the 0.5 s wait matches the tween time so the swap is not seen.
  /// </summary>
  IEnumerator PlayAfterLoginSequence()
  {
    OpenPlayPolePanel(false, .5f);
    yield return new WaitForSeconds(.5f);
    LoginButtons.SetActive(false);
    PlayButtons.SetActive(true);
    
    OpenPlayPolePanel(true, .5f);
    yield return new WaitForSeconds(.7f);
    OpenObjectivesTab(true);
  }

  /// <summary>
  /// Same hide, swap and show sequence as PlayAfterLoginSequence, but back to the login buttons and
  /// without opening the objectives tab.
  /// </summary>
  IEnumerator BackToLoginSequence()
  {
    OpenPlayPolePanel(false, .5f);
    yield return new WaitForSeconds(.5f);
    LoginButtons.SetActive(true);
    PlayButtons.SetActive(false);

    OpenPlayPolePanel(true, .5f);
  }

  /// <summary>
  /// Lets other code start the multiplayer flow as if the multiplayer button had been clicked.
  /// </summary>
  public void GoToNetworkSelection()
  {
    ButtonClicked(PlayMultiplayerButton.gameObject);
  }

  void ButtonClicked(GameObject go)
  {
    if (go == SideMenuButton.gameObject)
    {
      OpenSideTab(!SideBarOpen);
      OpenObjectivesTab(false);
      // Analytics is logged only when the side bar opens, not when it closes.
      if (SideBarOpen)
      {
        AnalyticsManager.AddCreditsWithDefaultParameters("Button:SideBar");
      }
    }
    else if (go == PlayButton.gameObject)
    {
      MatchManager.CurrentGameMode = MatchManager.GameType.Single;
      NetworkManager.DisconnectFromPeers();
      GoToState(MenuStages.RaceSelect);
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:PlayButton");
    }
    else if (go == PlayMultiplayerButton.gameObject)
    {
      MatchManager.CurrentGameMode = MatchManager.GameType.Multi;
      OpenSideTab(false);
      OpenObjectivesTab(false);

      Singleton<NetworkManager>.Instance.FindLocalPlayer();
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:PlayMultiplayerButton");
    }
    else if (go == PlayEndless.gameObject)
    {
      // Three paths: a free run starts at once; too little energy opens the energy store for the
      // price; otherwise a yes/no dialog asks, and only a yes takes the energy and starts the run
      // with the coin effect.
      if (EndlessIsFree)
      {
        StartCoroutine(StartEndlessGame());
      }
      else if (UserManager.EnergyCount < MatchManager.EndlessModePrice)
      {
        StoreHandler.Instance.InitWithType(StoreManager.StoreItemObject.StoreItemType.EnergyPack, null, MatchManager.EndlessModePrice);
      }
      else
      {
        YesNoHandle.Instance.AskQuestion(Localization.Get("EndlessModeQuestion"), (answer) =>
        {
          if (answer)
          {
            UserManager.EnergyCount -= MatchManager.EndlessModePrice;
            StartCoroutine(StartEndlessGame(true));
          }
        });
        YesNoHandle.Instance.SetPrice(MatchManager.EndlessModePrice, true);
      }
    }
    else if (go == InfoButton.gameObject)
    {
      InfoPanel.SetActive(true);
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:InfoButton");
    }
    else if (go == SoundButton.gameObject)
    {
      MusicManager.Instance.SetSoundOn(!MusicManager.Instance.IsSoundOn);
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:SoundButton", new System.Collections.Generic.Dictionary<string, string> { { "IsSoundOn", MusicManager.Instance.IsSoundOn.ToString() } });
    }
    else if (go == MusicButton.gameObject)
    {
      MusicManager.Instance.SetMusicOn(!MusicManager.Instance.IsMusicOn);
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:MusicButton", new System.Collections.Generic.Dictionary<string, string> { { "IsMusicOn", MusicManager.Instance.IsMusicOn.ToString() } });
    }
    else if (go == EveryplayButton.gameObject)
    {
      Everyplay.Show();
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:EveryplayButton");
    }
    else if (go == SyritiaButton.gameObject)
    {
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:SyritiaButton");
      Application.OpenURL("itms-apps://itunes.apple.com/artist/id000000000");
    }
    else if (go == LanguageButton.gameObject)
    {
      FacebookManager.LanguageToUse = FacebookManager.LanguageToUse == SystemLanguage.English ?
        SystemLanguage.Turkish : SystemLanguage.English;
    }
    else if (go == LeaderboardButton.gameObject)
    {
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:LeaderboardButton");
      GameCenterManager.Instance.OpenHighestLeaderboard();
    }
    else if (go == BackButton.gameObject)
    {
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:BackButton", new System.Collections.Generic.Dictionary<string, string> { { "CurrentStage", CurrentStage.ToString() } });
      // Back steps one stage at a time: EggSelect to RaceSelect to Start to LogIn; from LogIn or
      // the store stages it does nothing.
      if (CurrentStage == MenuStages.EggSelect)
      {
        GoToState(MenuStages.RaceSelect);
      }
      else if (CurrentStage == MenuStages.RaceSelect)
      {
        GoToState(MenuStages.Start);
      }
      else if (CurrentStage == MenuStages.Start)
      {
        GoToState(MenuStages.LogIn);
      }
    }
    else if (go == FightButton.gameObject)
    {
      if (NetworkManager.IsConnectedToPeer)
      {
        Singleton<NetworkManager>.Instance.SendReadySignal();
      }

      FightSearcherLink.VersusHandle.gameObject.SetActive(true);
      // After one second the menu destroys itself, unless a peer connection exists at that moment
      // (see DestroySelf).
      Invoke("DestroySelf", 1f);
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:FightButton", new System.Collections.Generic.Dictionary<string, string> { { "IsConnectedToPeer", NetworkManager.IsConnectedToPeer.ToString() } });
    }
    else if (go == HelpButton.gameObject)
    {
      TutorialManager.ShowInGameTutorial();
      AnalyticsManager.AddCreditsWithDefaultParameters("Button:HelpTutorial");
    }
    else if (go == LoginFacebook.gameObject)
    {
      Singleton<FacebookManager>.Instance.LoginWithFacebook();
      StartCoroutine(PlayAfterLoginSequence());
    }
    else if (go == LoginGuest.gameObject)
    {
      StartCoroutine(PlayAfterLoginSequence());
    }
  }

  /// <summary>
  /// With coin effects, three coins are sent 0.1 s apart (at 0, 0.1 and 0.2 s) and the 1.3 s wait
  /// lets them land before the menu changes. The run time is stored before the stage change, so the
  /// free flag and tags are already off by the time race selection opens.
  /// </summary>
  IEnumerator StartEndlessGame(bool withCoinFlyEffects = false)
  {
    if (withCoinFlyEffects)
    {
      for (int i = 0; i < 3; i++)
      {
        Invoke("SendFlyingCoin", i * .1f);
      }

      yield return new WaitForSeconds(1.3f);
    }
    
    CryptoPlayerPrefs.SetLong("LastEndlessTime", StoreManager.Instance.GetEpochTime());
    EndlessIsFree = false;
    EndlessPriceTag.SetActive(!EndlessIsFree);
    EndlessFreeTag.SetActive(EndlessIsFree);

    MatchManager.CurrentGameMode = MatchManager.GameType.Endless;
    NetworkManager.DisconnectFromPeers();
    GoToState(MenuStages.RaceSelect);
    AnalyticsManager.AddCreditsWithDefaultParameters("Button:PlayEndless");
  }

  private void SendFlyingCoin()
  {
    // The coins fly toward a point 3 units behind the endless button on the z axis, jittered by up
    // to 0.2 in x and 0.04 in y so they do not stack.
    Vector3 targetPos = PlayEndless.transform.position + Vector3.back * 3f;
    targetPos.x += UnityEngine.Random.Range(-.2f, .2f);
    targetPos.y += UnityEngine.Random.Range(-.04f, .04f);

    CoinFlyAnimator energyCoin = StoreHandler.Instance.EnergyFlyPref.Spawn();
    energyCoin.FlyTo(TopBarGuiHandler.EnergyFlyEndPos.position, targetPos, PlayEndless.GetComponentInChildren<UILabel>(), 1f, 1f);
  }

  void Update()
  {
    // Escape mirrors the back button for the two inner stages only; it never leaves Start for
    // LogIn.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      if (CurrentStage == MenuStages.EggSelect)
      {
        GoToState(MenuStages.RaceSelect);
      }
      else if (CurrentStage == MenuStages.RaceSelect)
      {
        GoToState(MenuStages.Start);
      }
    }
  }

  private void DestroySelf()
  {
    // The peer connection is checked when the delayed call runs, not when the fight button was
    // pressed.
    if (!NetworkManager.IsConnectedToPeer)
    {
      Destroy(gameObject);
    }
  }

  /// <summary>
  /// Each case sets the panels for the new stage; stages without a case (the store and daily gold
  /// stages) change nothing on screen and are only recorded in CurrentStage. EggSelect leaves the
  /// character and egg panels as they are.
  /// </summary>
  public void GoToState(MenuStages stage)
  {
    switch (stage)
    {
      case MenuStages.Start:
        CharacterSelectionPanel.SetActive(false);
        EggSelectionPanel.SetActive(false);
        OpenPlayPolePanel(true, .5f);
        OpenFightButtonPanel(false, .5f);
        TopBarGuiHandlerRef.ShakeObjectiveTap();
        HelpButton.gameObject.SetActive(true);
        NetworkManager.DisconnectFromPeers();
        // The back button appears on the start screen only when not logged in to Facebook, since
        // its only use there is going back to login.
        OpenBackButtonPanel(!FB.IsLoggedIn, .5f);
        break;

      case MenuStages.RaceSelect:
        OpenSideTab(false);
        OpenObjectivesTab(false);
        OpenPlayPolePanel(false, .5f);
        OpenBackButtonPanel(true, .5f);
        CharacterSelectionRef.Reset();
        CharacterSelectionPanel.SetActive(true);
        EggSelectionPanel.SetActive(false);
        OpenFightButtonPanel(false, .5f);
        HelpButton.gameObject.SetActive(false);
        break;

      case MenuStages.EggSelect:
        AdManager.ShowBanner(false, true);
        OpenBackButtonPanel(true, .5f);
        OpenSideTab(false);
        OpenObjectivesTab(false);
        break;

      case MenuStages.LogIn:
        OpenBackButtonPanel(false, .5f);
        StartCoroutine(BackToLoginSequence());
        OpenObjectivesTab(false);
        break;

      default:
        break;
    }
    LastStage = CurrentStage;
    CurrentStage = stage;
  }

  /// <summary>
  /// Static entry point: it notifies SetCoolDownActive if anything is subscribed, then shows the
  /// fight button only while the chosen egg guy's CurrentHeat is below 1, using the default 0.5 s
  /// slide.
  /// </summary>
  public static void OpenCoolDownTap(bool isOpen)
  {
    if (MainMenuHandler.SetCoolDownActive != null)
    {
      MainMenuHandler.SetCoolDownActive(isOpen);
    }
    Singleton<MainMenuHandler>.Instance.OpenFightButtonPanel(UserManager.Instance.ChoosenEggGuy.CurrentHeat < 1);
  }

  void OpenSideTab(bool open, float time = 1)
  {
    // Returning early keeps SideBarOpen in step with the panel's position and stops the button
    // from rotating on a call that changes nothing.
    if (SideBarOpen == open) { return; }
    SideBarOpen = open;
    Vector3 topPos = SidePanel.transform.localPosition;
    topPos.x = open ? SidePanelOpenedX : SidePanelClosedX;
    iTween.MoveTo(SidePanel, iTween.Hash("position", topPos, "islocal", true, "time", time));
    // Each real toggle turns the button a further 180 degrees, so it alternates between two
    // orientations.
    iTween.RotateAdd(SideMenuButton.gameObject, new Vector3(0f, 0f, 180f), .5f);
  }

  public void OpenObjectivesTab(bool open, float time = 1)
  {
    TopBarGuiHandlerRef.OpenObjectivesTab(open,  time);
  }
  IEnumerator OpenObjectivesWithDelay(float delay = 1)
  {
    yield return new WaitForSeconds(delay);
    if (CurrentStage == MenuStages.Start)
    {
      TopBarGuiHandlerRef.ShakeObjectiveTap();
    }
  }
  void OpenPlayPolePanel(bool open, float time = .5f)
  {
    if (PlayPoleIsOpen == open) { return; }
    PlayPoleIsOpen = open;
    Vector3 topPos = PlayPolePanel.transform.localPosition;
    topPos.y = open ? PlayPoleOpenY: PlayPoleCloseY;
    iTween.MoveTo(PlayPolePanel, iTween.Hash("position", topPos, "islocal", true, "time", time));
  }
  void OpenBackButtonPanel(bool open, float time = .5f)
  {
    if (BackButtonIsOpen == open) { return; }
    BackButtonIsOpen = open;
    Vector3 topPos = BackButton.transform.localPosition;
    topPos.y = open ? BackButtonOpenY : BackButtonCloseY;
    iTween.MoveTo(BackButton.gameObject, iTween.Hash("position", topPos, "islocal", true, "time", time));
  }
  public void OpenFightButtonPanel(bool open, float time = .5f)
  {
    // While FightButtonLocked is set the button can be neither opened nor closed; it stays where
    // it is.
    if (FightButtonIsOpen == open || FightButtonLocked) { return; }
    FightButtonIsOpen = open;
    Vector3 topPos = FightButton.transform.localPosition;
    topPos.y = open ? FightButtonOpenY : FightButtonCloseY;
    iTween.MoveTo(FightButton.gameObject, iTween.Hash("position", topPos, "islocal", true, "time", time));

    if (open)
    {
      StartCoroutine(ShakeFightButton());
    }
  }

  /// <summary>
  /// Shakes the open fight button at growing intervals of 2, 3, 4 s and so on; the loop ends after
  /// the current wait once FightButtonIsOpen turns false.
  /// </summary>
  IEnumerator ShakeFightButton()
  {
    float shakeDuration = 2f;
    while (FightButtonIsOpen)
    {
      yield return new WaitForSeconds(shakeDuration);
      shakeDuration ++;
      iTween.ShakePosition(FightButton.gameObject, new Vector3(.01f, .01f, 0),.5f);
    }
  }
}
