/*
 * Sets up a match. It spawns the opponent and the user egg from a shared base prefab and dresses
 * each with its race's models, texture, mass and fly effect. Both eggs rise into place with
 * physics off. After the rise, or after the network reports both sides ready, EggControlStart
 * turns physics on and starts the round. While a round runs, Update counts the round timer down
 * and ends the match at zero. In online games the master client sends its timer to the peer every
 * few seconds. It also tracks the match's first hit for the HUD.
 */
using UnityEngine;
using System;

public class GameManager : Singleton<GameManager>
{
    public GameObject EggBase;
    public Transform SpawnPoint1;
    public Transform SpawnPoint2;

    public GameObject EggObjectOpponent { get; private set; }
    public GameObject EggObjectUser { get; private set; }

    public EggController EggControllerOpponent { get; private set; }
    public EggController EggControllerUser { get; private set; }


    public GameObject EggUserComponentPref;
    public GameObject EggAIComponentPref;

    public SmoothFollow2D cameraScript;

    public GameObject versusCamera;
    public Color SameEggOpponentColor;

    const float EggPopDuration = 2.5f;

    public const float TIME_ROUND = 90;
    public const float timeDelayForCameraReadyAndStartGame = 1f;

    private Material materialEggOpponent = null;
    private Material materialEggUser = null;
    /// <summary>
    /// Static flag read by other classes, such as FightTextController, to know whether fighting is
    /// live; it is set only in EggControlStart and reset in Awake.
    /// </summary>
    public static bool GameInProgress = false;

    private float timeRemainig;

    private bool FirstHitCounted = false;

    public static float TimeReaminingForEndOfRound { get { return Singleton<GameManager>.Instance.timeRemainig; } }

    void Awake() {
        // Besides raising the open event, Awake uses a 60 fps target except on low-end devices and
        // keeps the screen awake.
        GameEventManager.TriggerApplicationOpen();
        if (!StoreManager.IsLowEndDevice ()) {
            Application.targetFrameRate = 60;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        timeRemainig = TIME_ROUND;
        GameInProgress = false;
    }

    // Use this for initialization
    void Start () {
        InitializeEggs();

        // Only the master client broadcasts its timer, first after 5 s and then every 5 s, so both
        // peers agree on it.
        if (NetworkManager.IsConnectedToPeer && NetworkManager.IsMasterClient)
            InvokeRepeating ("SendTimeRemainingToRemote", 5, 5);
    }

    void OnEnable () {
        GameEventManager.SetEnableVersusCamera += setEnableVersusCamera;

        // The ready handler is attached only if the opponent was already ready when this object
        // was enabled.
        if (NetworkManager.IsOpponentReady)
            NetworkManager.ReadyForFight += StartMultiPlayerGame;
    }

    void OnDisable () {
        GameEventManager.SetEnableVersusCamera -= setEnableVersusCamera;

        NetworkManager.ReadyForFight -= StartMultiPlayerGame;
    }

    /// <summary>
    /// A value received from the peer replaces the local timer outright.
    /// </summary>
    public void SetRemoteTimeRemaining(float time){
        timeRemainig = time;
    }

    #region Events Subscribers

    void setEnableVersusCamera(bool isEnable){
        versusCamera.SetActive (isEnable);
    }

    void StartMultiPlayerGame()
    {
        Invoke ("EggControlStart", 3.5f);
    }
    #endregion

	// Update is called once per frame
	void Update ()
	{       
		// The timer does not run during the tutorial or in Endless mode, which has no time limit.
		if(GameInProgress
		   && !TutorialManager.TutorialInAction
		   && MatchManager.CurrentGameMode != MatchManager.GameType.Endless) {
			float newTimeRemaining = timeRemainig - Time.deltaTime;
			if (newTimeRemaining > 0)
				timeRemainig = newTimeRemaining;
			else {
				timeRemainig = 0;
				// The peer is sent 0 before the match end is calculated.
				Singleton<NetworkManager>.Instance.SendTimeRemaining (0);
				MatchManager.Instance.MatchEndCalculation ();
			}
		}
	}

	void SendTimeRemainingToRemote(){
		Singleton<NetworkManager>.Instance.SendTimeRemaining (timeRemainig);
	}

	private void AssignEggToEggBase(GameObject eggBase, EggGuyData eggGuy)
	{
		// The base prefab must have children at these paths, or the lookups below fail.
		Transform fullEggTransform = eggBase.transform.FindChild ("Models/Full");
		Transform brokenEggTransform = eggBase.transform.FindChild ("Models/Broken");
		Transform flyEffectTransform = eggBase.transform.FindChild ("FlyEffect");
		
		GameObject fullEgg = Instantiate (eggGuy.Race.ModelFull) as GameObject;
		fullEgg.transform.parent = fullEggTransform.transform;
		fullEgg.transform.localPosition = Vector3.zero;
		fullEgg.transform.localRotation = Quaternion.identity;
		fullEgg.transform.localScale = Vector3.one;
		
		MeshRenderer eggRenderer = fullEgg.GetComponentInChildren<MeshRenderer> ();
		// The crack handler and the controller both get the full model's renderer, so cracks and
		// material changes act on the visible shell.
		fullEggTransform.GetComponent<EggCrackHandler>().MeshToCrack = eggRenderer;
		
		EggController eggController = eggBase.GetComponent<EggController>();
		eggController.transformEggForMaterial = eggRenderer.transform;
		
		eggRenderer.materials [0].mainTexture = eggGuy.EggTexture;
		
		GameObject brokenEgg = (GameObject) Instantiate (eggGuy.Race.ModelBreaking);
		brokenEgg.transform.parent = brokenEggTransform.transform;
		brokenEgg.transform.localPosition = Vector3.zero;
		brokenEgg.transform.localRotation = Quaternion.identity;
		brokenEgg.transform.localScale = Vector3.one;
		
		MeshRenderer[] brokenEggRenderers = brokenEgg.GetComponentsInChildren<MeshRenderer>();
		
		foreach (MeshRenderer brokenRenderer in brokenEggRenderers)
			brokenRenderer.material.mainTexture = eggGuy.EggTexture;
		
		// The broken model is textured now but kept hidden until it is enabled elsewhere.
		brokenEggTransform.gameObject.SetActive (false);
		
		eggBase.rigidbody.mass = eggGuy.Race.Weight;
		eggController.SelectedEgg = eggGuy;
		
		GameObject flyEffectInstance = Instantiate (eggGuy.Race.FlyEffect) as GameObject;
		
		// The prefab's spawn position is read before parenting and reused as the local offset, so
		// the effect sits at that offset from the egg.
		Vector3 localPos = flyEffectInstance.transform.position;
		flyEffectInstance.transform.parent = flyEffectTransform;
		flyEffectInstance.transform.localPosition = localPos;
		
		eggController.FlyEffect = flyEffectInstance.GetComponent<FlyEffectHelper>();
	}

	void InitializeEggs()
	{
		bool isUserRightSpawned = false;

		var opponentSelectedEgg = Singleton<OpponentManager>.Instance.CurrentOpponent.OpponentEggGuy;

		// The tutorial and Endless mode always use the first egg in the full list as the opponent.
		if (TutorialManager.TutorialInAction || MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
			opponentSelectedEgg = Singleton<EggTypeManager>.Instance.ListOfAllGameEggs[0];
		SpawnOpponent (opponentSelectedEgg);

		// isUserRightSpawned is always false here, so the user spawns at SpawnPoint1 and the
		// opponent at SpawnPoint2.
		EggObjectUser = (GameObject) UnityEngine.Object.Instantiate(EggBase, (isUserRightSpawned ? SpawnPoint2 : SpawnPoint1).position, Quaternion.identity);
		EggObjectUser.name = "Egg Player";
		EggControllerUser = EggObjectUser.GetComponent<EggController>();
		EggControllerUser.isUserEgg = true;

		GameObject EggUserComponentPrefInstance = (GameObject)Instantiate(EggUserComponentPref);
		EggUserComponentPrefInstance.transform.parent = EggObjectUser.transform;
		
		EggGuyData userSelectedEgg = Singleton<UserManager>.Instance.ChoosenEggGuy;
		if(TutorialManager.TutorialInAction)
			userSelectedEgg = Singleton<EggTypeManager>.Instance.ListOfAllGameEggs[4];

		AssignEggToEggBase(EggObjectUser, userSelectedEgg);
		
		// sets kinematic mode for the falling animation
		EggObjectUser.rigidbody.isKinematic = true;
		// The egg rises 6 units over 2.5 s after a 1 s delay, ending at 3.5 s, the same delay used
		// before control starts.
		iTween.MoveFrom(EggObjectUser, iTween.Hash("position", EggObjectUser.transform.position - new Vector3(0, 6, 0), "easetype", "easeOutCubic", "time", EggPopDuration, "delay", 1f));
		if (!NetworkManager.IsConnectedToPeer)
			Invoke ("EggControlStart", 3.5f);
        else {
            // Online, the start waits for the peer's ready signal, which leads to
            // StartMultiPlayerGame and the same 3.5 s delay.
            Singleton<NetworkManager>.Instance.SendReadyForFight();
        }
	}
	
	private void SpawnOpponent(EggGuyData guyInRace)
	{
		bool isUserRightSpawned = false;

		EggObjectOpponent = UnityEngine.Object.Instantiate(EggBase, (isUserRightSpawned ? SpawnPoint1 : SpawnPoint2).position, Quaternion.identity) as GameObject;
		EggObjectOpponent.name = "Egg Opponent";
		EggControllerOpponent = EggObjectOpponent.GetComponent<EggController>();
		EggControllerOpponent.isUserEgg = false;

		GameObject EggAIComponentPrefInstance = Instantiate(EggAIComponentPref) as GameObject;
		EggAIComponentPrefInstance.transform.parent = EggObjectOpponent.transform;
		EggAIComponentPrefInstance.transform.localPosition = Vector3.zero;

		AssignEggToEggBase(EggObjectOpponent, guyInRace);

		// If both fighters use the same egg, the opponent is tinted so the two can be told apart.
		if (guyInRace == Singleton<UserManager>.Instance.ChoosenEggGuy) {
			MeshRenderer eggRenderer = EggControllerOpponent.EggFullObject.GetComponentInChildren<MeshRenderer>();
			eggRenderer.materials[0].color = SameEggOpponentColor;
		}
		
		// sets kinematic mode for the falling animation
		EggObjectOpponent.rigidbody.isKinematic = true;
		iTween.MoveFrom(EggObjectOpponent, iTween.Hash("position", EggObjectOpponent.transform.position - new Vector3(0, 6, 0), "easetype", "easeOutCubic", "time", EggPopDuration, "delay", 1f));
	}
	
	void EggControlStart()
	{
		// Without both eggs the match cannot run, so the scene returns to the main menu.
		if (EggObjectUser == null || EggObjectOpponent == null) {
			Debug.LogError("EggControlStart has null eggs");
			Application.LoadLevel ("MainMenu01");
			return;
		}

		EggObjectOpponent.rigidbody.isKinematic = false;
		EggObjectOpponent.rigidbody.useGravity = true;
		EggObjectUser.rigidbody.isKinematic = false;
		EggObjectUser.rigidbody.useGravity = true;
		cameraScript.isMatchStarted = true;

		GameEventManager.TriggerRoundStarted ();
        GameInProgress = true;
	}

	public void SpawnNewSurvivalEgg(int index)
	{
		// Eggs up to 20 levels above the player's level are allowed. At level 5 the limit is 25,
		// and if the last egg with a requirement of 25 or less is at index 3, the pick is from 0
		// to 3 because the upper bound is exclusive.
		int myLevel = ObjManager.CurrentLevel + 20;
		int maxIndex = Singleton<EggTypeManager>.Instance.ListOfAllEggsTotal.FindLastIndex (x => x.MinLvlRequared <= myLevel);
		SpawnOpponent(Singleton<EggTypeManager>.Instance.ListOfAllEggsTotal[UnityEngine.Random.Range(0, maxIndex + 1)]);
		// Physics is turned back on 2.5 s after the spawn through ReleaseOpponentEgg.
		Invoke ("ReleaseOpponentEgg", EggPopDuration);

		EggControllerOpponent.eggRotateController.MakeTornodoEffect ();
		Singleton<MapMainHandler> .Instance.PlayEggRiseEffect ();
	}

	void ReleaseOpponentEgg(){		
		EggObjectOpponent.rigidbody.isKinematic = false;
	}

	#region First Hit for HUD

	/// <summary>
	/// Returns true only on the first call for this manager, whoever landed the hit. A first hit on
	/// the user shows the first crack and increments the count. A first hit on the opponent only
	/// uses up the flag.
	/// </summary>
	public bool CheckFirstHit(bool isUser)
	{
		if (!FirstHitCounted) {
			FirstHitCounted = true;

            if (isUser)
            {
			    Singleton<FightTextController>.Instance.ShowFirstCrack (isUser);
			    MatchManager.FirstHitCount++;
            }

			return true;
		}
		return false;
	}
	#endregion
}
