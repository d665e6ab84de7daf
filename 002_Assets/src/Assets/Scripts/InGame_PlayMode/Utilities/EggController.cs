/*
 * Drives one egg in a two-egg match. Taps become a two-stage jump: a tilted hop, then an aimed
 * kick. Collisions with the ground, borders and the other egg are turned into damage, and the
 * health and super bars are kept in step. When this egg hits the other egg head-first but not
 * head-to-head, it sends that egg a "healthReduce" message, which lowers health through
 * SetReducedHealth, where breaking apart and match end happen. In a peer game the user egg sends
 * its jumps, health, super fill and position, and the opponent egg replays them with x mirrored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class EggController : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every EggController; the user egg uses it to spawn the head-block
	/// effect at most once per second.
	/// </summary>
	private static float LastHeadBlockTime;

	public Transform CollectableCoinPref;

	/// <summary>
	/// Tap sequence: WillJump becomes WillDash after the dive jump, then AfterDash after the kick.
	/// OnCollisionEnter returns it to WillJump when it is AfterDash or when FlyStateResetTime has
	/// passed.
	/// </summary>
	private FlyState CurrentFlyState = FlyState.WillJump;

	public float DamageStatMultiplier;

	private float DragOnEffectSuperBonusByOtherEgg = 20f;

	public GameObject EggBrokenObject;

	public GameObject EggFullObject;

	private bool EggOnGround;

	public FlyEffectHelper FlyEffect;

	/// <summary>
	/// Set 0.5 s ahead on each dive jump. Example: dive at t=10 and touch the ground at t=10.3, and
	/// WillDash survives so the kick is still available; touch at t=10.6 and the state resets to
	/// WillJump.
	/// </summary>
	private float FlyStateResetTime;

	/// <summary>
	/// Origin of the current flight; GetHealthReduceAmount scales damage by the distance from here.
	/// It is reset on leaving the ground, on border and egg contacts, and on each jump.
	/// </summary>
	private Vector3 FlyStartLocation = Vector3.zero;

	public Transform HeadBlockEffectPref;

	public GameEventManager.GameEvent HealthChanged;

	public float JumpStatMultiplier;

	private float LastGroundTime;

	public float MaxHealth = 50f;

	/// <summary>
	/// Speed cap enforced in FixedUpdate unless the super power allows super speed.
	/// </summary>
	private const float MAX_SPEED_LIMIT = 30f;

	/// <summary>
	/// Angles below are measured between an egg's up axis and the line from its centre to the
	/// contact point: under 45 is the head, over 120 the bottom, over 160 the bottom peak.
	/// </summary>
	private const float ANGLE_FOR_EGG_HEAD = 45f;

	private const float ANGLE_FOR_EGG_BOTTOM = 120f;

	private const float ANGLE_FOR_EGG_BOTTOMPEAK = 160f;

	/// <summary>
	/// Damage multipliers picked by GetHealthReduceAmount from the other egg's contact angle: side
	/// 1, bottom 2, bottom peak 3.
	/// </summary>
	private const float HEALTREDUCE_MULTIPLIER_SIDE = 1f;

	private const float HEALTREDUCE_MULTIPLIER_BOTTOM = 2f;

	private const float HEALTREDUCE_MULTIPLIER_BOTTOMPEAK = 3;

	private Vector3 MyLastPos;

	private const float smoothnessForDragInitialSet = 0.015f;

	/// <summary>
	/// Offset still to be applied to the mirrored remote egg; FixedUpdate moves a twentieth of it
	/// each physics step.
	/// </summary>
	private Vector3 RemoteEggDiff;

	private Vector3 RemoteEggPos;

	/// <summary>
	/// Null means no new remote rotation since the last physics step; RemotePostionFix sets it and
	/// FixedUpdate consumes and clears it.
	/// </summary>
	private float? RemoteEggRot;

    /// <summary>
    /// Scales every amount passed to fillSuperBar before it is added to the bar.
    /// </summary>
    private float SuperPowerFillMultiplier = 1f;

    public EggGuyData SelectedEgg;

    /// <summary>
    /// Super bar fraction; SetModifiedSuperFill caps it at 1.
    /// </summary>
    public float SuperComboFillPercent;

  public EggSuperPowerController SuperPowerController;

  private EggSuperPowerController _opponentSuperPowerController;

	private AudioSource audioSource;

	public SmoothFollow2D cameracode;

	private Color colorInitial;

	public Color colorOnHit = Color.white;

	private float currentRotationTorqueValue;

	public ParticleSystem dieAndSoulEscapeEffect;

	public ParticleSystem eggAssKickEffect;

	public ParticleSystem eggHitEffect;

	private EggObject eggObjectScript;

	public ParticleSystem eggPiecesEffect;

	public EggRotateController eggRotateController;

	public ParticleSystem firstJumpEffect;

	public ParticleSystem groundHitEffect;

	private HealthReductionMessage healtReduceMessage;

	private ProfileBarController healthbar;

	private ProfileBarController healthbarRedForCombo;

    public bool isUserEgg;

    private Material materialEgg;

    /// <summary>
    /// Created with capacity 50, and only for the opponent egg in a peer game.
    /// </summary>
    private FixedSizedQueue<TimeStampedPosition> postionQueue;

    public EggState previousEggState;
	private const float RecoverPower = 5f;
	private const float RecoverPowerAir = 30f;

    public ParticleSystem secondJumpEffect;

    private bool shouldChangeColorAsHit;

    private bool shouldChangeColorToDefault;

    /// <summary>
    /// Color.Lerp factor applied once per frame by the hit flash in Update.
    /// </summary>
    private float smoothnessForColorChangeHit = 0.3f;

    private ProfileBarController superComboBar;

    private float timeLimitForTouchControl = 0.2f;

    public Transform transformEggForMaterial;

    /// <summary>
    /// The z axis, the only axis the righting torque in DOTheHaciDontLayDown turns the egg around.
    /// </summary>
    private readonly Vector3 torqueVector = Vector3.forward;

	public Transform EndlessModeCrackPref;

	private const float angleForDiveKickLimit = 45f;

	private const float jumpMultiplier = 1f;

	private const float SecondJumpMultiplier = 2f;

	private const float forceSuperPowerJump = 75f;

	private const float AllowedAngleToFall = 0f;

	private const float TurnPowerGround = 300f;

	/// <summary>
	/// Cap on broken shell pieces kept in the scene; SetReducedHealth destroys the oldest above it.
	/// </summary>
	private const int MaxNumberOfEggSchells = 100;

	/// <summary>
	/// This egg's own speed must exceed this for a non-head-to-head contact to deal damage.
	/// </summary>
	private const float minFlySpeedToDamage = 7f;

	/// <summary>
	/// Static, so pieces from every egg broken during the session count toward one cap; the extra
	/// capacity covers one break's overshoot before trimming.
	/// </summary>
	private static List<GameObject> BrokenEggPieces = new List<GameObject>(MaxNumberOfEggSchells+10);

	public AudioClip CrackDownEggFx;

	public AudioClip[] DamageSoundFXList;

	/// <summary>
	/// One cooldown shared by the head-block and damage sounds, so either one silences both for 0.5
	/// s.
	/// </summary>
	private float HeadBlockPlayNextTime;

	public AudioClip HeadBlockSoundFX;

	public AudioClip[] JumpAttackSoundFXList;

	private int lastDamageSoundIndex;

	private int lastJumpSoundIndex;

	public EggState currentEggState = EggState.NaN;

	public bool GotHitBySuper { get; set; }

	public bool UsedSuperPower { get; set; }

	public bool HeadBlockUsed { get; set; }

	public bool AssKickUsed { get; set; }

	public float FirstHitGameTime { get; set; }

	public float MaxAirTime { get; set; }

	/// <summary>
	/// Looks up the other egg from GameManager on first use and caches it once found.
	/// </summary>
	public EggSuperPowerController OpponentSuperPowerController
	{
		get
		{
			if (this._opponentSuperPowerController == null)
			{
				if (this.isUserEgg)
				{
					this._opponentSuperPowerController = Singleton<GameManager>.Instance.EggControllerOpponent.GetComponent<EggSuperPowerController>();
				}
				else
				{
					this._opponentSuperPowerController = Singleton<GameManager>.Instance.EggControllerUser.GetComponent<EggSuperPowerController>();
				}
			}
			return this._opponentSuperPowerController;
		}
	}

	/// <summary>
	/// The setter raises HealthChanged on every assignment, even when the value is unchanged.
	/// </summary>
	public float Health {
		get { return this._health; }
		private set {
			this._health = value;
			if (this.HealthChanged != null) {
				this.HealthChanged();
			}
		}
	}

	/// <summary>
	/// Backing field for Health; writing it directly skips the HealthChanged event.
	/// </summary>
	public float _health = 100f;

	// Use this for initialization
	private void Awake()
	{
		// Fetched in Awake so that Start can set CameraReaction on it.
		this.cameracode = Camera.main.GetComponent<SmoothFollow2D>();
		this.audioSource = GetComponent<AudioSource>();
	}

	private void Start()
	{
		// Derives play stats from the selected egg. Example: Jump 30, Damage 20 and Armor 20 give
		// a jump multiplier of 12, a damage multiplier of 2 and a MaxHealth of 50.
		this.JumpStatMultiplier = 9f + SelectedEgg.Jump / 10f;

		this.DamageStatMultiplier = SelectedEgg.Damage / 10f;

		this.MaxHealth = 10 + SelectedEgg.Armor * 2f;

		// Endless-mode opponents get a fifth of the health, e.g. 50 becomes 10.
		if (!this.isUserEgg && MatchManager.CurrentGameMode == MatchManager.GameType.Endless) {
			MaxHealth /= 5;
		}

		// Opponents on levels below 7 get reduced health that grows with the level. With MaxHealth
		// 50, level 0 gives 25 and level 6 gives 25 + 300/14 ≈ 46.4; from level 7 the value stays
		// as computed.
		if (!this.isUserEgg && ObjManager.CurrentLevel <7){
			MaxHealth = MaxHealth/2+MaxHealth*ObjManager.CurrentLevel/14;
		}
       

		// Static event; OnDestroy removes the handler so that a destroyed egg stops receiving it.
		GameEventManager.MatchStarted += HandleMatchStarted;

		this.eggObjectScript = GetComponentInChildren<EggObject>();

		// The hit flash in Update tints this material, and colorInitial is the colour it fades
		// back to.
		this.materialEgg = this.transformEggForMaterial.renderer.materials[0];

		this.colorInitial = this.materialEgg.color;

		this.firstJumpEffect.startColor = this.SelectedEgg.TailEffectColor;

		this.cameracode.CameraReaction = 0.7f;

		// The pool must exist before OnCollisionEnter spawns head-block effects from it.
		HeadBlockEffectPref.CreatePool();

		if (this.isUserEgg)
		{
			this.healthbar = Singleton<MatchCountShowHandler>.Instance.PlayerHealthBar;

			this.healthbarRedForCombo = Singleton<MatchCountShowHandler>.Instance.PlayerHealthBarRed;

			this.superComboBar = Singleton<MatchCountShowHandler>.Instance.PlayerSuperBar;
		}
		else {
			this.healthbar = Singleton<MatchCountShowHandler>.Instance.OpponentHealthBar;
            // Only the opponent's health bar is filled to full, 1.5 s after start.
            Invoke("FillHealthToFull", 1.5f);

			this.healthbarRedForCombo = Singleton<MatchCountShowHandler>.Instance.OpponentHealthBarRed;

			this.superComboBar = Singleton<MatchCountShowHandler>.Instance.OpponentSuperBar;
		}

		// Runs after the bars are chosen, so HealthChanged fires with the full starting health.
		this.Health = this.MaxHealth;

		if (this.eggRotateController) {
			this.eggRotateController.Invoke("MakeTornodoEffect", 1f);
		}

		if (this.isUserEgg) {
			GameEventManager.ComboTimeFinishedUser += makeComboBarSync;
			GameEventManager.SuperBarFillUser += fillSuperBar;

			GameEventManager.SuperBarFinishUser += finishSuperBar;

			// if network game subscribe to the events
			if (NetworkManager.IsConnectedToPeer) {

				NetworkManager.OpponentHealthReceived += RemoteHealthReceived;
				// Sends this egg's pose to the peer every 0.1 s, starting after 2 s.
				InvokeRepeating("SendLocalPeerPositionFix", 2f, 0.1f);
			}
		}
		else {
			// Starts the remote target at the current position so early corrections do not pull
			// the egg away.
			RemoteEggPos = transform.position;
			GameEventManager.ComboTimeFinishedOpponent += makeComboBarSync;

			GameEventManager.SuperBarFillOpponent += fillSuperBar;

			GameEventManager.SuperBarFinishOpponent += finishSuperBar;

			// if network game subscribe to the events
			if (NetworkManager.IsConnectedToPeer) {

				Debug.Log("EggController start on Local network mode");

				NetworkManager.RemoteJumpForDive += RemoteJumpForDiveEvent;
				NetworkManager.RemoteJumpForKick += RemoteJumpForKickEvent;
				NetworkManager.RemoteUsedSuperPower += RemoteSuperPowerEvent;

				NetworkManager.RemoteLocationReceived += RemotePostionFix;

				NetworkManager.OpponentSuperFillReceived += RemoteEnergyFillReceived;

				postionQueue = new FixedSizedQueue<TimeStampedPosition>(50);

			}
			else {
				Debug.Log("game starts in AI mode");
			}

		}
	}

    /// <summary>
    /// Fills the opponent's health bar to full; called from Start through Invoke.
    /// </summary>
    private void FillHealthToFull()
    {
        healthbar.setFillRate(1, 0.07f);
    }

	/// <summary>
	/// The super bar starts full at match start, except while the tutorial runs.
	/// </summary>
	void HandleMatchStarted()
	{
		if (!TutorialManager.TutorialInAction)
			SetModifiedSuperFill(1f);
	}

	void OnDestroy()
	{
		GameEventManager.MatchStarted -= HandleMatchStarted;
		if (this.isUserEgg) {
			GameEventManager.ComboTimeFinishedUser -= makeComboBarSync;
			GameEventManager.SuperBarFillUser -= fillSuperBar;
			GameEventManager.SuperBarFinishUser -= finishSuperBar;

			// Also stops the repeating position send started in Start.
			NetworkManager.OpponentHealthReceived -= RemoteHealthReceived;
			CancelInvoke("SendLocalPeerPositionFix");
		}
		else {
			GameEventManager.ComboTimeFinishedOpponent -= makeComboBarSync;
			GameEventManager.SuperBarFillOpponent -= fillSuperBar;
			GameEventManager.SuperBarFinishOpponent -= finishSuperBar;

			NetworkManager.RemoteJumpForDive -= RemoteJumpForDiveEvent;
			NetworkManager.RemoteJumpForKick -= RemoteJumpForKickEvent;
			NetworkManager.RemoteUsedSuperPower -= RemoteSuperPowerEvent;
			NetworkManager.RemoteLocationReceived -= RemotePostionFix;
			NetworkManager.OpponentSuperFillReceived -= RemoteEnergyFillReceived;
		}

	}

	private void RemoteJumpForDiveEvent(float value) {
		// network games are multiplayer, so the remote player sees reverse of the world
		this.JumpForDive(-value);
	}

	private void RemoteJumpForKickEvent(float value) {
		// network games are multiplayer, so the remote player sees reverse of the world
		this.JumpForKick(-value);
	}

	private void RemoteSuperPowerEvent(){
		Debug.Log("EggController gets SuperPower event ");
		GameEventManager.TriggerSuperBarFinishOpponent();
	}

	/// <summary>
	/// Mirrors the peer's pose into this world: x and rotation are negated and y is kept. The
	/// difference is taken from the position at the end of the last physics step. Example: received
	/// (3, 1) becomes (-3, 1); with MyLastPos (-2.5, 1) the difference is (-0.5, 0). Packets that
	/// arrive while no game is in progress are dropped.
	/// </summary>
	private void RemotePostionFix(float x, float y, float r) {
		if (GameManager.GameInProgress) {
            RemoteEggPos.x = -x;
            RemoteEggPos.y = y;
			this.RemoteEggDiff = RemoteEggPos - this.MyLastPos;
			this.RemoteEggRot = -r;
          

		}
	}

	private void RemoteHealthReceived(float remoteHealth){
		this.SetReducedHealth(remoteHealth);
	}

	private void RemoteEnergyFillReceived(float energyfill){
		this.SetModifiedSuperFill(energyfill);
	}

	/// <summary>
	/// Sends the raw local pose; the receiver does the mirroring.
	/// </summary>
	private void SendLocalPeerPositionFix() {
		if (NetworkManager.IsConnectedToPeer && GameManager.GameInProgress) {
			Singleton<NetworkManager>.Instance.SendPeerPosition (transform.position.x, transform.position.y, transform.localRotation.eulerAngles.z);
		}
	}

	/// <summary>
	/// Caps speed and, for a remote opponent, eases toward the received pose.
	/// </summary>
	private void FixedUpdate()
	{
        if (rigidbody)
        {
            if (!SuperPowerController.SuperSpeedPossible)
            {
                // limit the velocity
                if (rigidbody.velocity.magnitude > MAX_SPEED_LIMIT && !rigidbody.isKinematic)
                {
                    rigidbody.velocity = rigidbody.velocity.normalized * MAX_SPEED_LIMIT;
                }
            }
            if (!this.isUserEgg && NetworkManager.IsConnectedToPeer && GameManager.GameInProgress)
            {

				if (!this.SuperPowerController.Frozen) {
					// Each step moves 1/20 of the remaining offset until less than 0.2 is left. A
					// 1.0 offset shrinks by a factor of 0.95 per step, so it falls under 0.2 after
					// about 32 steps unless a new packet replaces it.
					if (this.RemoteEggDiff.magnitude >= 0.2f) {
						var addPosition = this.RemoteEggDiff / 20f;
						this.transform.position += addPosition;
						this.RemoteEggDiff -= addPosition;
					}
				}



				// Blends 10% of the way toward the received angle once per packet, since the value
				// is cleared right after.
				if (this.RemoteEggRot != null) {
					Quaternion eggRot = this.transform.localRotation;
					Vector3 tempRot = eggRot.eulerAngles;
					tempRot.z = Mathf.LerpAngle (tempRot.z, this.RemoteEggRot.Value, 0.1f);
					eggRot.eulerAngles = tempRot;
					this.transform.localRotation = eggRot;
					this.RemoteEggRot = null;
				}

				// Recorded after the corrections so the next packet's difference is measured from
				// where the egg actually is.
				MyLastPos = this.transform.position;
            }
        }
	}

	private void Update()
	{
		// Hit flash: lerps toward colorOnHit until the grayscale values are within 0.03, then
		// lerps back to colorInitial the same way.
		if (this.shouldChangeColorAsHit)
		{
			this.materialEgg.color = Color.Lerp(this.materialEgg.color, this.colorOnHit, this.smoothnessForColorChangeHit);

			if (Mathf.Abs(this.materialEgg.color.grayscale - this.colorOnHit.grayscale) < 0.03f)
			{
				this.shouldChangeColorAsHit = false;

				this.shouldChangeColorToDefault = true;
			}
		}
		else if (this.shouldChangeColorToDefault)
		{
			this.materialEgg.color = Color.Lerp(this.materialEgg.color, this.colorInitial, this.smoothnessForColorChangeHit);

			if (Mathf.Abs(this.materialEgg.color.grayscale - this.colorInitial.grayscale) < 0.03f)
			{
				this.shouldChangeColorToDefault = false;
			}
		}

        // Passive fill of 1/45 per second, so an empty bar with no other changes is full after 45
        // s.
        if (this.SuperComboFillPercent < 1 && !TutorialManager.TutorialInAction)
        {
            SetModifiedSuperFill(this.SuperComboFillPercent + 1f * (Time.deltaTime / 45));
        }

		// Keeps pushing the egg upright every frame while it touches the ground.
		if (EggOnGround)
		DOTheHaciDontLayDown();
	}

	private void makeCollisionWithGround(Collision collision)
	{
		this.EggOnGround = true;
		if (this.rigidbody)
		{
			this.currentEggState = EggState.OnGroundEntered;

			// LastGroundTime is 0 until the egg first leaves the ground, so the first landing
			// records no air time. Example: left at 12.0 and landed at 13.5, giving 1.5 s.
			if (this.LastGroundTime != 0)
			{
				var fallTime = Time.time - this.LastGroundTime;
				this.MaxAirTime = Mathf.Max(this.MaxAirTime, fallTime);
			}
		}
	}

	private void makeCollisionWithBorder(Collision collision)
	{
		if (this.rigidbody)
		{
            this.currentEggState = EggState.OnBorderEntered;
		}
	}

	private void makeCollisionWithOtherEgg(Collision collision)
	{
        this.currentEggState = EggState.CrashedWithOtherEgg;
	}

	/// <summary>
	/// Leaving the ground starts a flight: its origin and take-off time feed damage and MaxAirTime.
	/// </summary>
	private void OnCollisionExit(Collision collision)
	{
		if (collision.gameObject.CompareTag("Ground"))
		{
			EggOnGround = false;
			FlyStartLocation = this.transform.position;
			LastGroundTime = Time.time;
		}
	}

	/// <summary>
	/// Lets other code set the flight origin, with the same 0.5 s window before a collision resets
	/// the fly state.
	/// </summary>
	public void SetFlyLocation(Vector3 startPos) {
		FlyStartLocation = startPos;
		FlyStateResetTime = Time.time + 0.5f;
	}

	private void OnCollisionEnter(Collision collision)
	{

		// Before the game is in progress, any collision just makes a random small hop;
		// JumpForDiveEnd uses multiplier 0.4 in that case.
		if (!GameManager.GameInProgress)
		{
			this.JumpForDive(UnityEngine.Random.Range(-1f, 1f));
			return;
		}

		if (this.CurrentFlyState == FlyState.AfterDash || FlyStateResetTime < Time.time)
		{
			CurrentFlyState = FlyState.WillJump;
		}

        // Any collision ends the kick's fly effect.
        FlyEffect.StopEffect();
		if (collision.gameObject.CompareTag("Ground"))
		{
			this.previousEggState = this.currentEggState;
			this.makeCollisionWithGround(collision);
		}
		else if (collision.gameObject.CompareTag("Border") || collision.gameObject.CompareTag("SuperPowerEgg"))
		{
			this.previousEggState = this.currentEggState;
			this.makeCollisionWithBorder(collision);

            
            FlyStartLocation = this.transform.position;

		}
		else if (collision.gameObject.CompareTag("Egg"))
		{
			this.previousEggState = this.currentEggState;
			this.makeCollisionWithOtherEgg(collision);

            // Vector3.Angle gives 0 to 180. A contact away from this egg's head does nothing in
            // this branch beyond setting the state and the flight origin.
            if (collision.contacts != null && collision.contacts.Length > 0) {
                Vector3 diffVector = collision.contacts[0].point - this.transform.position;

                float angle = Vector3.Angle(diffVector, this.transform.up);
				if (Mathf.Abs(angle) < ANGLE_FOR_EGG_HEAD)
				{
					Vector3 otherDiffVector = collision.contacts[0].point - collision.transform.position;

					float angleFromOther = Mathf.Abs(Vector3.Angle(otherDiffVector, collision.transform.up));

					// Both heads touching is a head block: feedback only, no damage to either egg.
					if (angleFromOther < ANGLE_FOR_EGG_HEAD)
					{
						if (isUserEgg)
						{
							InGameEffectManager.shakeHardVersusBar();
							InGameComboManager.hitHeadBlock();
							PlayHeadBlockSound();
							HeadBlockUsed = true;
	                        if (LastHeadBlockTime + 1 < Time.time)
	                        {
	                            HeadBlockEffectPref.Spawn(collision.contacts[0].point);
	                            LastHeadBlockTime = Time.time;
	                        }
						}
                        
                        // The effect is placed at the contact point at a fixed depth of 4.
                        this.eggHitEffect.transform.position = new Vector3(collision.contacts[0].point.x, collision.contacts[0].point.y, 4);
                        this.eggHitEffect.Play();
					}
					else if (this.rigidbody.velocity.magnitude > minFlySpeedToDamage)
					{
                        // The struct field is reused for each hit; SendMessage runs healthReduce
                        // on the other egg's components.
                        this.healtReduceMessage.amountOfHealthReduce = GetHealthReduceAmount(angleFromOther, collision.rigidbody);
                        this.healtReduceMessage.pointOfContact = collision.contacts[0].point;
                        collision.transform.SendMessage("healthReduce", this.healtReduceMessage);


                        // No damage sound when the opponent's immunity will block the hit.
                        if (!this.OpponentSuperPowerController.PowerImmunityOn)
                        {
                            PlayDamageSound();
                        }

						if(isUserEgg)
						{
							InGameEffectManager.shakeVersusBarOpponent();
							InGameComboManager.hitByUser();
							GameEventManager.TriggerHitToOpponent(this.healtReduceMessage.amountOfHealthReduce);
							// A bottom-peak hit counts as an ass kick and a perfect hit.
							if (angleFromOther > ANGLE_FOR_EGG_BOTTOMPEAK)
							{
								GameEventManager.TriggerAssKick();
								AssKickUsed = true;
								MatchManager.PerfectHitCount++;
							}
							// Zero means no hit recorded yet; the value stored is the round time
							// elapsed at the first hit.
							if (FirstHitGameTime == 0 )
							{
								FirstHitGameTime = GameManager.TIME_ROUND - GameManager.TimeReaminingForEndOfRound;
							}
						}
						else {
							InGameEffectManager.shakeVersusBarUser();
							InGameComboManager.hitByOpponent();
							GameEventManager.TriggerHitToUser(this.healtReduceMessage.amountOfHealthReduce);
						}
                        // While the snake power is active, each damaging hit dizzies the opponent.
                        if (SuperPowerController.SnakePowerActive)
                        {
                            OpponentSuperPowerController.GetDizzy(1);
                        }
					}
				}
			}
			
			// Any egg contact restarts the flight, so the next hit's damage is measured from here.
			FlyStartLocation = this.transform.position;
		}
	}

	/// <summary>
	/// Damage = clamp(flight distance / 2, 1, 7) × angle multiplier × DamageStatMultiplier.
	/// Example: a contact angle of 170 gives ×3 and a 6-unit flight gives 3; with a damage stat
	/// multiplier of 2 the result is 18. Flights under 2 units hit the floor of 1, and those of 14
	/// units or more cap at 7.
	/// </summary>
	float GetHealthReduceAmount(float angleOtherEgg, Rigidbody otherEgg)
	{
		float HealthReduceMultiplier = 1f;

		if (angleOtherEgg > ANGLE_FOR_EGG_BOTTOMPEAK)
		{
			HealthReduceMultiplier = HEALTREDUCE_MULTIPLIER_BOTTOMPEAK;
		}
		else if (angleOtherEgg > ANGLE_FOR_EGG_BOTTOM)
		{
			HealthReduceMultiplier = HEALTREDUCE_MULTIPLIER_BOTTOM;
		}
		else
		{
			HealthReduceMultiplier = HEALTREDUCE_MULTIPLIER_SIDE;
		}

        var diveDistance = (transform.position - FlyStartLocation).magnitude;
        var velocityOffPoint = diveDistance / 2;
        velocityOffPoint = Mathf.Clamp(velocityOffPoint,1,7);

		return velocityOffPoint * HealthReduceMultiplier * DamageStatMultiplier;
	}

	void MakeColorNormal()
	{
		this.shouldChangeColorToDefault = true;
	}

	/// <summary>
	/// The red combo bar catches up to the current health fill when the combo time ends.
	/// </summary>
	void makeComboBarSync()
	{
		this.healthbarRedForCombo.setFillRate(this.healthbar.getFillRate(), 0.3f);
	}

	/// <summary>
	/// Scales the amount, adds it and clamps to 0..1. A user egg in a peer game sends the new fill,
	/// which the peer applies to its opponent egg through RemoteEnergyFillReceived.
	/// </summary>
	void fillSuperBar(float percent)
	{
        percent *= SuperPowerFillMultiplier;
        SetModifiedSuperFill(Mathf.Clamp01(this.SuperComboFillPercent + percent));

        if (this.isUserEgg && NetworkManager.IsConnectedToPeer && GameManager.GameInProgress)
        {
            Singleton<NetworkManager>.Instance.SendSuperFillAmonth(this.SuperComboFillPercent);
        }

	}

    /// <summary>
    /// Only the upper bound is clamped. The (int) cast makes the full-bar effects start only when
    /// the fill reaches exactly 1, because any value below 1 truncates to 0.
    /// </summary>
    void SetModifiedSuperFill(float modifiedPercentege)
    {
            if (modifiedPercentege > 1)
            {
                modifiedPercentege = 1;
            }
            SuperComboFillPercent = modifiedPercentege;
            this.superComboBar.setFillRate(this.SuperComboFillPercent, 0.3f);
            if ((int)SuperComboFillPercent == 1)
            {
                this.superComboBar.startChangeColor();
                if(isUserEgg)
                {
                    InGameEffectManager.setActiveSuperBarFullEffectUser(true);
                }
                else
                {
                    InGameEffectManager.setActiveSuperBarFullEffectOpponent(true);
                }
            }
    }

	void finishSuperBar()
	{
        // Only the user egg checks for a full bar, so a triggered opponent event starts its power
        // even if its local bar is not full.
        if(isUserEgg && (int)SuperComboFillPercent<1)
        {
            return;
        }

        // PowerActive is a static flag on EggSuperPowerController, so this also blocks while the
        // other egg's power is active.
        if (EggSuperPowerController.PowerActive || SuperPowerController.Frozen) {
            return;
        }

		this.SuperComboFillPercent = 0f;

		this.superComboBar.setFillRate(this.SuperComboFillPercent, 0.3f);

		this.superComboBar.stopChangeColor();
		if(isUserEgg)
		{
			InGameEffectManager.setActiveSuperBarFullEffectUser(false);
            if (NetworkManager.IsConnectedToPeer)
            {
                // The peer receives this as RemoteSuperPowerEvent on its opponent egg.
                Singleton<NetworkManager>.Instance.SendPeerSuperPower();
            }
		}
		else
		{
			InGameEffectManager.setActiveSuperBarFullEffectOpponent(false);
		}

		SuperPowerController.StartSuperPower ();
		this.UsedSuperPower = true;
	}

	/// <summary>
	/// Receiver of the "healthReduce" message sent by the attacking egg. With immunity on, the hit
	/// is ignored, and a shield plays the block sound. Otherwise effects are placed 1 unit deeper
	/// in z, and the number of emitted pieces is the truncated damage. Example: 5 damage against
	/// MaxHealth 50 gives a percent of 0.4 and an effect start size of 0.42.
	/// </summary>
	public void healthReduce(HealthReductionMessage healthReduceMessage)
	{
		if (SuperPowerController.PowerImmunityOn)
		{
			if (SuperPowerController.ShildEffectOn)
			{
				PlayHeadBlockSound();
			}
			return;
		}

		float healthreducePercent;

        var point = healthReduceMessage.pointOfContact + new Vector3(0,0,1f);

        this.eggAssKickEffect.transform.position = point;

        this.eggPiecesEffect.transform.position = point;

        this.eggHitEffect.transform.position = point;


        this.eggPiecesEffect.Emit((int)healthReduceMessage.amountOfHealthReduce);
		healthreducePercent = Mathf.Clamp01(healthReduceMessage.amountOfHealthReduce * 4f / MaxHealth);
    
        this.eggAssKickEffect.startSize = 0.3f + 0.3f * healthreducePercent;

		this.eggAssKickEffect.Play();

		this.eggHitEffect.Play();

		// A user egg in a peer game takes its health only from the peer, through
		// RemoteHealthReceived.
		if(NetworkManager.IsConnectedToPeer && isUserEgg)
		{
				// remote events will reduce the health
		}
		else {
			float reducedHealth;
			
			// Damage is truncated to a whole number before it is subtracted, e.g. 4.8 removes 4.
			reducedHealth = Mathf.Clamp (Health - (int)healthReduceMessage.amountOfHealthReduce, 0, MaxHealth);

			// During the tutorial, health cannot drop below 5.
			if (TutorialManager.TutorialInAction && reducedHealth < 5f)
			{
				reducedHealth = 5f;
			}

			// The opponent egg's new health is sent; the peer applies it to its user egg.
			if (!this.isUserEgg && NetworkManager.IsConnectedToPeer) {
				Singleton<NetworkManager>.Instance.SendHealthAmonth (reducedHealth);
			}
			
			SetReducedHealth (reducedHealth);
		}
		
    }

	/// <summary>
	/// Applies a new health value from a local hit or from the peer. Immunity is checked again
	/// because the peer path enters here directly. A loss over a third of MaxHealth dizzies the
	/// egg, e.g. losing 25 of 60.
	/// </summary>
	private void SetReducedHealth(float reducedHealth) {
		if (SuperPowerController.PowerImmunityOn)
		{
			return;
		}
		float diff = Health - reducedHealth;

		if (diff > MaxHealth/3) {
			SuperPowerController.GetDizzy (3);
		}

		this.Health = reducedHealth;

		this.shouldChangeColorAsHit = true;

		if (EggSuperPowerController.PowerActive) {
			GotHitBySuper = true;
			SuperPowerController.GetHitByOpponent(diff);
		}

		// Health of 1 or less counts as broken and is set to 0.
		if (this.Health <= 0+1)
		{
            FlyEffect.StopEffect();
			if (this.dieAndSoulEscapeEffect)
			{
				this.dieAndSoulEscapeEffect.transform.position = transform.position;
				this.dieAndSoulEscapeEffect.Play(true);
			}
			this.PlayCrackDownSound();

            this.Health = 0f;
			// A kinematic body stops physics here, and JumpForDive and both jump-end methods check
			// for it.
			this.rigidbody.isKinematic = true;
			this.EggFullObject.SetActive(false);
			this.EggBrokenObject.SetActive(true);

			this.EggBrokenObject.transform.rotation = EggFullObject.transform.rotation;

            // Unparenting keeps the shell pieces in the scene when the egg object is destroyed.
            EggBrokenObject.transform.parent = null;
            var bodies = this.EggBrokenObject.GetComponentsInChildren<Rigidbody>();
            foreach (var item in bodies)
            {
                item.AddExplosionForce(60, transform.position, 3);
                BrokenEggPieces.Add(item.gameObject);
            }

            // Trims the oldest pieces first. Example: 95 stored plus 12 new gives 107, so the
            // first 7 are destroyed and removed.
            if (BrokenEggPieces.Count > MaxNumberOfEggSchells)
            {
                var excessPieceCount = BrokenEggPieces.Count - MaxNumberOfEggSchells;
                for (int i = 0; i < excessPieceCount; i++)
                {
                    Destroy(BrokenEggPieces[i]);
                }
                BrokenEggPieces.RemoveRange(0, excessPieceCount);
            }



			EndlessModeCrackPref.Spawn(transform.position);

			this.eggPiecesEffect.Emit(50);

			// An endless-mode opponent is removed after 4 s; any other break ends the match.
			if (MatchManager.CurrentGameMode == MatchManager.GameType.Endless && !this.isUserEgg)
			{
				MatchManager.Instance.EndlessModeOpponentCracked();
				this.Invoke("DestroyThisForEndless", 4f);
			}
			else {
				InGameEffectManager.startSlowMotionEffect();
				
				
				
				MatchManager.Instance.MatchEndCalculation();
				
				if (!this.isUserEgg)
				{

                    // Sprays 20 coins in a fan. For i from 0 to 19 the direction is (i-10,
                    // 10-|10-i|): i=0 gives (-10,0), i=10 gives (0,10) and i=15 gives (5,5). The
                    // force is 50 scaled by a random 0.5 to 1.5.
                    int numOfCoins = 20;
					float CoinsForceMultiplier = 50;
                    int halfCoinCount = numOfCoins / 2;
                    for (int i = 0; i < numOfCoins; i++)
                    {
                        Vector3 coinDirection = new Vector3((i - halfCoinCount), (halfCoinCount - Mathf.Abs((halfCoinCount - i))), 0);
                        ((CollectableCoinPref.Spawn(transform.position)).GetComponent<Rigidbody>()).AddForce(coinDirection.normalized * CoinsForceMultiplier * UnityEngine.Random.Range(0.5f,1.5f));
                    }

				}
			}
		}
		// Updates the bar on every call that gets past the immunity check, including the break.
		this.healthbar.setFillRate(this.Health / this.MaxHealth, 0.3f);
	}

	private void DestroyThisForEndless()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Tap entry point: the first tap dives, the second kicks, and further taps are ignored until a
	/// collision resets the fly state. The default of 0 dives straight up.
	/// </summary>
	public void makeJumpForDiveKick(float screenPositionNormalized = 0) {
		if (!GameManager.GameInProgress) {
			return;
		}

		if (SuperPowerController.Frozen)  {
			return;
		}

		if (CurrentFlyState == FlyState.WillDash)
		{
            JumpForKick();
			FlyStartLocation = this.transform.position;
			this.CurrentFlyState = FlyState.AfterDash;
		}
		else if (this.CurrentFlyState == FlyState.WillJump)
		{
            JumpForDive (screenPositionNormalized);
			FlyStartLocation = this.transform.position;
			this.CurrentFlyState = FlyState.WillDash;
			FlyStateResetTime = Time.time + 0.5f;
		}
	}

    void JumpForDive(float screenPositionNormalized)
    {
        if (this.rigidbody && !this.rigidbody.isKinematic)
        {
			if (this.isUserEgg && NetworkManager.IsConnectedToPeer) {
				// Sends the raw value; the receiver negates it to mirror the jump.
				Singleton<NetworkManager>.Instance.SendJumpForDive(screenPositionNormalized);
			}

            this.previousEggState = this.currentEggState;
            this.currentEggState = EggState.OnAirAfterFirstJump;

            this.eggRotateController.StopTornadoEffect();

            // Maps input from -1..1 to a tilt of up to 45°, e.g. 0.5 gives 22.5°. The impulse
            // waits for the tween's JumpForDiveEnd callback, so it follows the new facing.
            float finalAngle = screenPositionNormalized*angleForDiveKickLimit;


            // Tween time grows with the angle to turn: 90° takes 0.1 s and no turn takes 0.
            float AngleDiff = (Mathf.Abs(Mathf.DeltaAngle(this.transform.rotation.eulerAngles.z, finalAngle)) / 180);
            iTween.RotateTo(this.gameObject, iTween.Hash(
                "z", finalAngle, "easetype", "easeOutQuart", "time", 0.2f * AngleDiff, "ignoretimescale", false, "onComplete", "JumpForDiveEnd", "onCompleteTarget", this.gameObject));
        }

    }

    /// <summary>
    /// Velocity is cleared so every jump gives the same push. Because the force is multiplied by
    /// mass, the speed change is JumpStatMultiplier × multiplier, e.g. 12, or 4.8 if the egg hit
    /// the other egg while turning.
    /// </summary>
    void JumpForDiveEnd()
    {
        if (this.rigidbody && !this.rigidbody.isKinematic)
        {
			var multiplier = 1f;

			if (this.currentEggState == EggState.CrashedWithOtherEgg) {
				multiplier *= 0.4f;
			}

			if (!GameManager.GameInProgress) {
				multiplier = 0.4f;
			}

            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;

            if (this.SuperPowerController.JumpEffectsActive )
            {
                this.firstJumpEffect.Play(true);
            }

            this.rigidbody.AddRelativeForce(Vector3.up * this.JumpStatMultiplier * this.rigidbody.mass * multiplier, ForceMode.Impulse);

            if (GameManager.GameInProgress)
            {
                PlayRaceSound();
            }
        }
    }

   

    void JumpForKick ( float? preComputedDegree = null)
    {

        // The tornado effect runs even when the egg is frozen, since it comes before the frozen
        // check.
        if (eggRotateController)
            eggRotateController.MakeTornodoEffect();

        if (SuperPowerController.Frozen)
        {
            return;
        }


        if (this.rigidbody)
        {
            this.previousEggState = this.currentEggState;
            this.currentEggState = EggState.OnAirAfterSecondJump;

            // The kick facing is clamped to 90..270, where the egg's up axis points level or
            // downward, so the impulse never pushes upward. 180 is straight down and is used when
            // there is no touch.
            float degree = 180;

            if (isUserEgg)
            {
                if (Input.touchCount > 0)
                {
                    var point = Input.touches[0].position;
                    if (InputEggController.instance.CurrentControl == InputEggController.EggControlType.TapToScreen)
                    {
                        var eggScreenPoint = Camera.main.WorldToScreenPoint(transform.position);
                        // A tap directly below the egg gives atan2 = -90, then -180, then 180
                        // after wrapping. A tap level with the egg and to its right gives 180,
                        // then 90.
                        degree = Mathf.Atan2(point.y - eggScreenPoint.y, eggScreenPoint.x - point.x) * Mathf.Rad2Deg;
                    } else if (InputEggController.instance.CurrentControl == InputEggController.EggControlType.SwipeAndKick)
                    {
                        degree = Mathf.Atan2(Input.touches[0].deltaPosition.y, -Input.touches[0].deltaPosition.x) * Mathf.Rad2Deg;
                    }

                    degree -= 90;
                    if (degree < 0)
                    {
                        degree += 360;
                    }

                    degree = Mathf.Clamp(degree, 90, 270);
                }

				// Negating on the receiver mirrors the kick, e.g. 120 becomes -120, the same
				// facing as 240.
				if (NetworkManager.IsConnectedToPeer)
				{
					Singleton<NetworkManager>.Instance.SendJumpForKick (degree);
				}
            } else if (preComputedDegree != null)
            {
                degree = (float)preComputedDegree;
            }
            else if (this.SuperPowerController.LostAIMode)
            {
                degree = UnityEngine.Random.Range(90f, 270);
            }
            else {

                var opponent = Singleton<GameManager>.Instance.EggObjectUser;
                var angleToOpponent = Mathf.Atan2(opponent.transform.position.y - transform.position.y, transform.position.x - opponent.transform.position.x) * Mathf.Rad2Deg;
                // Cubing a value in ±4.4 gives an error of up to about ±85°, with most picks
                // small: 2 gives 8 and 4.4 gives 85.2. An opponent straight below yields 180.
                var randomDegree = Mathf.Pow(UnityEngine.Random.Range(-4.4f, 4.4f), 3);
                angleToOpponent += randomDegree;
                if (90 - angleToOpponent < 0) { angleToOpponent -= 360; }
                degree = Mathf.Clamp(90 - angleToOpponent, 90, 270);
            }
         

            var rotationFraction = (Mathf.Abs(Mathf.DeltaAngle(this.transform.rotation.eulerAngles.z, degree)) / 180);
            iTween.RotateTo(this.gameObject, iTween.Hash(
                "z", degree, "easetype", "easeOutQuart", "time", 0.2f * rotationFraction, "ignoretimescale", false, "onComplete", "JumpForKickEnd", "onCompleteTarget", this.gameObject));
        }



    }

    /// <summary>
    /// Twice the dive's speed change along the kick facing, e.g. 24 for a multiplier of 12;
    /// velocity is cleared first.
    /// </summary>
    void JumpForKickEnd()
    {
        if (this.rigidbody && !this.rigidbody.isKinematic)
        {

           

            this.secondJumpEffect.Play(true);

            FlyEffect.StartEffect();

            this.rigidbody.velocity = Vector3.zero;
            this.rigidbody.angularVelocity = Vector3.zero;
            this.rigidbody.AddRelativeForce(Vector3.up * this.JumpStatMultiplier * this.rigidbody.mass * SecondJumpMultiplier, ForceMode.Impulse);
            PlayJumpSound();
        }
    }

	/// <summary>
	/// Super-power jump: no turn and an immediate push of 75 along the current up axis. The speed
	/// change exceeds the 30 cap, so it lasts only while SuperSpeedPossible holds.
	/// </summary>
	public void JumpThird()
	{
		if (this.eggRotateController)
			this.eggRotateController.MakeTornodoEffect();

		if (this.rigidbody)
		{
			this.FlyStartLocation = this.transform.position;
			this.previousEggState = this.currentEggState;
			this.currentEggState = EggState.OnAirAfterSecondJump;
			if (this.SuperPowerController.JumpEffectsActive) {
				this.secondJumpEffect.Play(true);
			}
			FlyEffect.StartEffect();
			this.rigidbody.velocity = Vector3.zero;
			this.rigidbody.angularVelocity = Vector3.zero;
			this.rigidbody.AddRelativeForce(Vector3.up * forceSuperPowerJump * this.rigidbody.mass, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Maps the tilt to -1..1 and pushes against it. Example: 45° gives 0.25 and a torque of -75
	/// about z; 300° gives -0.333 and a torque of +100. Exactly 180 takes the second branch and
	/// gets -1.
	/// </summary>
	public void DOTheHaciDontLayDown()
	{

		if (this.rigidbody)
		{
			
			if (!GameManager.GameInProgress)
			{
				return;
			}

			var angle = this.transform.localRotation.eulerAngles.z;

			var value = 0f;

			if (angle < 180)
			{
				if (angle > 0)
				{
					value = angle / 180;
				}
			}
			else if (angle < 360)
			{
				value = (360 - angle) / (-180);
			}

			
			if (value != 0)
			{
				Vector3 torque = this.torqueVector*TurnPowerGround*-value;
				this.rigidbody.AddTorque(torque);

			}
		}

	}

	/// <summary>
	/// Plays only when the source is idle, since setting the clip would cut off the current sound.
	/// </summary>
	private void PlayRaceSound()
	{
		if (!this.audioSource.isPlaying)
		{
			this.audioSource.clip = this.SelectedEgg.Race.GetAttackSound();
			this.audioSource.Play();
		}
	}

	private void PlayHeadBlockSound()
	{
		if (this.HeadBlockPlayNextTime < Time.time)
		{
			this.audioSource.PlayOneShot(this.HeadBlockSoundFX);
			this.HeadBlockPlayNextTime = Time.time + 0.5f;
		}
	}

	/// <summary>
	/// Cycles through the clips in turn; the list needs at least one clip.
	/// </summary>
	public void PlayJumpSound()
	{
		this.audioSource.PlayOneShot(this.JumpAttackSoundFXList[this.lastJumpSoundIndex]);
		this.lastJumpSoundIndex = (this.lastJumpSoundIndex + 1) % this.JumpAttackSoundFXList.Length;
	}

	private void PlayDamageSound()
	{
		if (this.HeadBlockPlayNextTime < Time.time)
		{
			this.audioSource.PlayOneShot(this.DamageSoundFXList[this.lastDamageSoundIndex]);
			this.lastDamageSoundIndex = (this.lastDamageSoundIndex + 1) % this.DamageSoundFXList.Length;
			this.HeadBlockPlayNextTime = Time.time + 0.5f;
		}
	}

	private void PlayCrackDownSound()
	{
		this.audioSource.PlayOneShot(this.CrackDownEggFx);
	}

	/// <summary>
	/// Payload passed through SendMessage from the attacking egg to healthReduce.
	/// </summary>
	public struct HealthReductionMessage
	{
		public float amountOfHealthReduce;

		public Vector3 pointOfContact;

		public HealthReductionMessage(float amonth, Vector3 point)
		{
			amountOfHealthReduce = amonth;
			pointOfContact = point;
		}
	}

	/// <summary>
	/// Pooled position sample: GetInstance reuses a recycled object when one is available, and
	/// Recycle returns it to the shared pool, so callers must stop using it afterwards.
	/// </summary>
	class TimeStampedPosition {
		static readonly Stack<TimeStampedPosition> Pool = new Stack<TimeStampedPosition>(50);

		public float timeStamp;

		public Vector3 position;

		public static TimeStampedPosition GetInstance(Vector3 pos, float time)
		{
			TimeStampedPosition instance;


			if (Pool.Count != 0) {
				instance = Pool.Pop();
			}
			else {
				instance = new TimeStampedPosition();
			}

			instance.timeStamp = time;
			instance.position = pos;


			return instance;
		}

		public void Recycle() {
			Pool.Push(this);
		}

	}

	enum FlyState
	{
		WillJump,
		WillDash,
		AfterDash
	}

	/// <summary>
	/// NaN is the starting value of currentEggState.
	/// </summary>
	public enum EggState
	{
		OnGroundEntered,
		OnBorderEntered,
		OnAirAfterFirstJump,
		OnAirAfterSecondJump,
		CrashedWithOtherEgg,
		EggOnDizzy,
        OnAirAfterSuperJump,
        NaN
	}

    /// <summary>
    /// Per-type touch flags and timestamps, plus per-state flags and times, indexed by the enums'
    /// numeric values. Four touch slots cover Ground through InputForJump.
    /// </summary>
    class TouchStateOptions {


        readonly bool[] hasTouched;

        readonly float[] timeAtTouch;


        readonly bool[] isInState;

        readonly float[] timeAtStateChange;

        public enum TouchableType{
            Ground,Egg,Border,InputForJump,NaN
        }

        public TouchStateOptions()
        {
            hasTouched = new bool[4];   
            timeAtTouch = new float[4];

            isInState = new bool[7];
            timeAtStateChange = new float[7];
        }

        public bool hasTouchedGround{
            get{
                return hasTouched[(int)TouchableType.Ground];
            }
        }

        public bool hasTouchedEgg{
            get{
                return hasTouched[(int)TouchableType.Egg];
            }
        }

        public bool hasTouchedBorder{
            get{
                return hasTouched[(int)TouchableType.Border];
            }
        }

        public float timeForJumpTouch{
            get{
                return timeAtTouch[(int)TouchableType.InputForJump];
            }
        }

        /// <summary>
        /// Marks the type as touched and records the time.
        /// </summary>
        public void Touched(TouchableType type){
            hasTouched[(int)type] = true;
            timeAtTouch[(int)type] = Time.time;
        }

        /// <summary>
        /// Clears the flag but keeps the last touch time.
        /// </summary>
        public void TouchReset(TouchableType type)
        {
            hasTouched[(int)type] = false;
        }

        public void TouchResetAll()
        {

			for (int i = 0; i < 4; i++)
			{
				TouchReset((TouchableType)i);
			}

        }

        public void StateChange(EggState state)
        {   
            isInState[(int)state] = true;
            timeAtStateChange[(int)state] = Time.time;
        }

        /// <summary>
        /// Also records the time, so TimeForState returns the time of the last change, start or
        /// end.
        /// </summary>
        public void StateEnd(EggState state)
        {   
            isInState[(int)state] = false;
            timeAtStateChange[(int)state] = Time.time;
        }

        public float TimeForState(EggState state)
        {
            return timeAtStateChange[(int)state];
        }


        /// <summary>
        /// One-line debug summary of the touch flags and the key state times.
        /// </summary>
        public override string ToString()
        {
           

			return "hasTouchedGround: (" + timeAtTouch[(int)TouchableType.Ground] + ") " + hasTouchedGround +
					" ,hasTouchedEgg: (" + timeAtTouch[(int)TouchableType.Egg] + ") " + hasTouchedEgg +
					" ,hasTouchedBorder: (" + timeAtTouch[(int)TouchableType.Border] + ") " + hasTouchedBorder +
					" ,On Ground Last Time : (" + timeAtStateChange[(int)EggState.OnGroundEntered] + ") " +
                    " ,On First Air Last Time : (" + timeAtStateChange[(int)EggState.OnAirAfterFirstJump] + ") " +
					" ,On Second Air Last Time : (" + timeAtStateChange[(int)EggState.OnAirAfterSecondJump] + ") " +
					" ,Time " + Time.time;
        }
    }
}
