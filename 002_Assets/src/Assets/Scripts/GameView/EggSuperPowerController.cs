/*
 * Starts one egg's race-specific super power when StartSuperPower is called, dispatching on the
 * selected race to a routine that freezes the rigidbody, raises the static PowerActive and
 * PowerImmunityOn flags, spawns pooled effects and schedules its own stop through Invoke, a
 * coroutine timer or a handler callback. Each egg's controller finds the other egg's controller
 * lazily and drives it directly for two-sided effects such as LostAIMode, the Owl material swap
 * and the chicken's mid-air freeze. Per-frame work runs in Update only while the duck or snake
 * power is active. There the user egg reads touches, the AI acts at random when no peer is
 * connected, and touch coordinates are exchanged through NetworkManager in multiplayer. A hit
 * taken during a chameleon power can end that power early and make the hit egg dizzy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// One instance sits on each egg and the two reach each other through opponentSuperController,
/// while PowerActive, LastPowerType, LastPowerWasUser and FlockOfBirdsInstance are static and so
/// shared by both eggs.
/// </summary>
public class EggSuperPowerController : MonoBehaviour 
{
	//for snake effect
	public TweenPosition SnakePowerImagePref;
	/// <summary>
	/// Set only after the burrow tweens finish; while true, Update calls SnakePowerUpdate every
	/// frame.
	/// </summary>
	public bool SnakePowerActive = false;
	/// <summary>
	/// Mass before the snake power, written back in EndSnakePower.
	/// </summary>
	float SnakeStartMass;
	/// <summary>
	/// Upward force given to the kinematic-released rigidbody on each snake hit.
	/// </summary>
	const float SnakeHitKick = 1800;
	/// <summary>
	/// Base time unit: the burrow, sink and end tweens each take twice this (0.5s), and a hit flies
	/// up for this long before being pulled down.
	/// </summary>
	const float FlyDuration = .25f;
	const float SnakeDownPullForce = 700;
	const float SnakeDownTime = 0.25f;
	/// <summary>
	/// Set when the 5s window closes while a hit is still in flight, so SnakePowerUpdate ends the
	/// power once the egg lands.
	/// </summary>
	bool SnakePowerIsEnding = false;
	/// <summary>
	/// Also used by PlayPenguenPower as the 0.3 step between penguins and in its stop time.
	/// </summary>
	const float SnakeHitMass = 0.3f;
	/// <summary>
	/// Index into SnakePowerSounds that wraps around: with three clips it plays 0, 1, 2, 0, ...
	/// </summary>
	int LastSnakeSoundPlayed = 0;
	/// <summary>
	/// True from the start of a hit until the egg falls below y -11, and blocks new jumps
	/// meanwhile.
	/// </summary>
	bool SnakeHitting = false;
	public AudioClip[] SnakePowerSounds; 
	
	
	//for OWL power
	public string OwlHandlerResourceName;
	float OwlPowerDuration = 10;
	public Material OwlMaterial; //used to assign readed to egg parralel
	
	//for Parrot power
	public Transform EyePatchPref;
	public string ParrotShipResourceName;
	Transform EyePatchPrefInstance;
	public float ParrotPowerDuration = 10;
	/// <summary>
	/// Ship handler whose PowerFinished event calls StopParrotPower.
	/// </summary>
	PriteShipHandler PriteHandler;
	
	//for penguen
	public string PenguenKamikazeResourceName;
	/// <summary>
	/// Penguins alternate right and left of the landing point.
	/// </summary>
	const int NumberOfKamikazeFighters = 6;
	
	//for duck
	static ParticleEmitter FlockOfBirdsInstance; //this should be static!!!! because duck can hit opponent and opponent in same time has power duck. FlockOfBirds should be added only one time for Duck power
	/// <summary>
	/// Time.time at which the AI duck places its next target.
	/// </summary>
	float AIShootTime;
	bool DuckPowerActive = false;
	public AudioClip DuckSoundFloak;
	public DuckTargetObject DuckTargetPref;
	public float DuckPowerDuration = 7;
	public ParticleEmitter FlockOfBirds;
	/// <summary>
	/// AI aim point, reset to the opponent's position after every shot and then offset at random.
	/// </summary>
	Vector3 LastPos;
	
	//for charmelion
	public Material CharmelionMaterial;
	public ParticleSystem CharmelionPowerEffect;
	public AudioClip CharmelionSoundAppear;
	public AudioClip CharmelionSoundBlend;
	float CharmelionPowerDuration = 5;
	
	//for chicken!!!
	public ParticleSystem ChickenPowerEffect;
	public AudioClip ChickenSoundFXDrill;
	public AudioClip ChickenSoundFXHalo;
	
	//dame for AI
	float AIDiff = -7.0f; 
	
	/// <summary>
	/// False while an owl or chameleon power hides the non-user egg.
	/// </summary>
	public bool JumpEffectsActive = true;
	
	
	/// <summary>
	/// Raised by the PowerActive setter with the new value on every assignment.
	/// </summary>
	public static GameEventManager.GameEventSetEnable PowerActivation;
	static bool _powerActive = false;
	
	
	/// <summary>
	/// True while the pooled shield is attached as a child (parrot and duck powers).
	/// </summary>
	public bool ShildEffectOn = false;
	
	
	//dizzy effect
	
	public Transform DizzyPref;
	Transform DizzyTrasform;
	/// <summary>
	/// True from the start of a chicken power until stopChickenPower.
	/// </summary>
	public bool SuperSpeedPossible = false;
	public bool FrozenFromDizzy = false;
	public bool FrozenFromPower = false;
	public bool FrozenInAir = false;
	public Transform ShielfPref;
	Transform ShielfPrefInstance;

	
	
	/// <summary>
	/// Set on the opponent's controller during owl, parrot, duck and chameleon powers.
	/// </summary>
	public bool LostAIMode = false;
	/// <summary>
	/// Raised when a power starts and at round end; the stop routines or SetPowerActiveOff clear
	/// it.
	/// </summary>
	public bool PowerImmunityOn = false;
	
	public EggController eggController;
	
	

	// Use this for initialization
	void Start () 
	{
		//pre spawn for TouchEffectPref
		ObjectPoolExtensions.CreatePool<DuckTargetObject>(DuckTargetPref);
		// Pools are made up front so Spawn calls in GetDizzy and the shield code find them ready.
		ObjectPoolExtensions.CreatePool<Transform>(DizzyPref);
		ObjectPoolExtensions.CreatePool<Transform>(ShielfPref);
		
		
		
		// Removed again in OnDestroy so the static event keeps no reference to a destroyed
		// controller.
		MatchManager.RoundEnded += HandleRoundEnded;
		
		// Writes the backing field directly, so PowerActivation is not raised for this reset.
		_powerActive = false;

		PreLoadEffects();
		SuperPowerUseCount = 0;
	}
	
	void OnDestroy() {
		MatchManager.RoundEnded -= HandleRoundEnded;
	}
	
	/// <summary>
	/// Starts async loads only for the races whose power later calls Resources.Load on a named
	/// resource; the other races use inspector references.
	/// </summary>
	void PreLoadEffects(){
		switch(eggController.SelectedEgg.Race.RaceType)
        {
            case RaceTypes.Parrot:
				Resources.LoadAsync(ParrotShipResourceName);
				break;
			case RaceTypes.Owl:
				Resources.LoadAsync(OwlHandlerResourceName);
				break;
			case RaceTypes.Penguin:
				Resources.LoadAsync(PenguenKamikazeResourceName);
				break;
		}
	}
	
	void HandleRoundEnded()
	{
		//to prevent chicken suford ghost bonus, if user se power before round end
		PowerImmunityOn = true;
	}
	
	/// <summary>
	/// Resolved lazily from GameManager: the user egg takes the opponent object and the opponent
	/// egg takes the user object.
	/// </summary>
	EggSuperPowerController opponentSuperController;
	
	public void StartSuperPower()
	{
		StartCoroutine(PlaySuperPowerHelper());
	}
	
	/// <summary>
	/// Runs to yield break in the same frame. It resolves the opponent and the AI difficulty before
	/// dispatching, because every race routine uses opponentSuperController and the AI branches
	/// read AIDiff.
	/// </summary>
	IEnumerator PlaySuperPowerHelper(){
		
		if(opponentSuperController==null)
		{
			if(eggController.isUserEgg)
    		{
				opponentSuperController = GameManager.Instance.EggObjectOpponent.GetComponent<EggSuperPowerController>();
    		}
    		else
    		{
				opponentSuperController = GameManager.Instance.EggObjectUser.GetComponent<EggSuperPowerController>();
			}
		}
		
		// Difficulty is always read from the opponent egg's AI component, whichever side fires the
		// power.
		if(AIDiff == -7.0)
		{
			AIDiff = GameManager.Instance.EggObjectOpponent.GetComponentInChildren<EggAIDiveKick>().Difficulty;
		}
		
		switch(eggController.SelectedEgg.Race.RaceType)
        {
            case RaceTypes.Chicken:
                PlayChickenPower();
                break;
            case RaceTypes.Duck:
                PlayDuckPower();
                break;
            case RaceTypes.Chameleon:
                PlayCharmelionPower();
                break;
            case RaceTypes.Parrot:
                PlayParrotPower();
                break;
            case RaceTypes.Penguin:
                PlayPenguenPower();
                break;
            case RaceTypes.Owl:
                PlayOwlPower();
                break;
			case RaceTypes.Snake:
				StartCoroutine(PlaySnakePower());
				break;
			// Any race not listed falls back to the chicken power.
			default:
				PlayChickenPower();
				break;
		}
		// Recorded after the race routine returns; IsOwnerOfSuper and GetHitByOpponent read these
		// static values.
		LastPowerWasUser = eggController.isUserEgg;
		LastPowerType = eggController.SelectedEgg.Race.RaceType;
		FightTextController.Instance.ShowSuperPowerText(eggController.SelectedEgg.Race.RaceType);
		SuperPowerUseCount++;
		yield break;
	}
	
	void Update()
	{
		if(DuckPowerActive)
		{
			DuckUpdate();
		}
		if(SnakePowerActive)
		{
			SnakePowerUpdate();
		}
	}
	
	/// <summary>
	/// Compares the static last-firing side with this egg: after the user fires, this is true on
	/// the user's controller and false on the opponent's.
	/// </summary>
	public bool IsOwnerOfSuper
	{
		get{ 
			return LastPowerWasUser == eggController.isUserEgg;
		}
	}
	
	
	#region Snake Power
	/// <summary>
	/// Sequence: light mass and kinematic body, flip upside down for 0.5s, sink to y -10.5 over
	/// 0.5s, then a 5s window in which touches or the AI trigger hits.
	/// </summary>
	IEnumerator PlaySnakePower(){
		SnakeStartMass = rigidbody.mass;
		rigidbody.mass = SnakeHitMass;
		PowerImmunityOn = true;
		PowerActive = true;
		FrozenFromPower = true;
		// Kinematic while underground, so physics cannot move the egg until a hit releases it.
		rigidbody.isKinematic = true;
		SnakePowerIsEnding = false;
		ObjectPoolExtensions.CreatePool(SnakePowerImagePref);
		//to remove shield collider
		eggController.EggFullObject.transform.GetChild(0).gameObject.layer=16 ;
		iTween.RotateTo(gameObject, new Vector3(0,0,180), FlyDuration*2);
		yield return new WaitForSeconds(FlyDuration*2);
		
		Vector3 targetPos = transform.position;
		targetPos.y = -10.5f;
		iTween.MoveTo(gameObject, targetPos, FlyDuration*2);
		yield return new WaitForSeconds(FlyDuration*2);
		transform.localRotation = Quaternion.identity;
		SnakePowerActive = true;
		//for multiplayer
		if(NetworkManager.IsConnectedToPeer)
		{
			// Peer touches trigger hits on this egg; the handler is removed in EndSnakePower.
			NetworkManager.SuperPowerTouch2dReceived+=DoSnakeJump;
		}
		yield return new WaitForSeconds(5);
		// If no hit is in flight, end at once; otherwise wait for the landing in SnakePowerUpdate.
		if(SnakeHitting == false)
		{
			StartCoroutine(EndSnakePower());
		}
		else
		{
			//it means when reached to down again
			SnakePowerIsEnding = true;
		}
	}
	
	/// <summary>
	/// Handles landing detection each frame, then starts new hits from the first touch (user egg)
	/// or at random (offline AI).
	/// </summary>
	void SnakePowerUpdate(){		
		if(SnakeHitting)
		{
			// it means that egg goes down because of snake hitting
			if(transform.position.y<-11f)
			{
				rigidbody.isKinematic = true;
				SnakeHitting = false;
				if(SnakePowerIsEnding==true)
				{
					StartCoroutine(EndSnakePower());
				}
			}
		}
		
		if(eggController.isUserEgg)
		{
			if(Input.touchCount > 0&&!SnakeHitting)
			{
			   Vector2 touchPos = Input.touches[0].position;
			   	float x = Camera.main.ScreenToWorldPoint( new Vector3(touchPos.x,touchPos.y,transform.position.z)).x;
				DoSnakeJump(x,0);
				// The peer is sent the negated x, and its DoSnakeJump uses it unchanged.
				Singleton<NetworkManager>.Instance.SendSuperPowerTouch2D(-x, 0);
			}
		}
		else if(!NetworkManager.IsConnectedToPeer&&!SnakeHitting&& UnityEngine.Random.Range(0,2f-AIDiff)<0.1)
		{
			// Per-frame chance is 0.1/(2-AIDiff); with AIDiff 0 that is 5%, and the hit lands
			// within ±3 of the opponent's x.
			DoSnakeJump(opponentSuperController.transform.position.x + UnityEngine.Random.Range(-3 + AIDiff, 3 - AIDiff), 0); 
		}
	}
	
	/// <summary>
	/// Signature matches SuperPowerTouch2dReceived so it can be subscribed directly; y is ignored.
	/// </summary>
	void DoSnakeJump(float x, float y)
	{	
		StartCoroutine(HitWithSnake(x));
		
	}
	
	/// <summary>
	/// Teleports to x at y -10.5, releases the body with an upward kick and, after FlyDuration,
	/// sets a downward velocity so the egg drops back fast.
	/// </summary>
	IEnumerator HitWithSnake(float x)
	{
		NGUITools.PlaySound(SnakePowerSounds[LastSnakeSoundPlayed]);
		// Wraps the index so the clips play in turn.
		LastSnakeSoundPlayed = (LastSnakeSoundPlayed + 1) % SnakePowerSounds.Length;
		
		SnakeHitting = true;
		Vector3 originalPos = new Vector3(x,-10.5f,transform.position.z);
		transform.position = originalPos;
		transform.rotation = Quaternion.identity;
		
		eggController.SetFlyLocation(transform.position);
   		eggController.eggRotateController.MakeTornodoEffect();
		eggController.FlyEffect.StartEffect();
			
		rigidbody.isKinematic = false;
		rigidbody.AddForce (0, SnakeHitKick, 0);
		eggController.SetFlyLocation(transform.position);
		
		eggController.PlayJumpSound();
		
		TweenPosition efect = ObjectPoolExtensions.Spawn(SnakePowerImagePref);
		
		// The pooled tween is moved to the hit column by setting both ends to x.
		efect.from.x = x;
		efect.to.x = x;
		yield return new WaitForSeconds(FlyDuration);
		// Replacing the velocity cancels whatever upward motion remains.
		rigidbody.velocity = Vector3.down * SnakeDownPullForce;
		eggController.eggRotateController.StopTornadoEffect();
		eggController.FlyEffect.StopEffect();
	}
	
	/// <summary>
	/// Restores mass, layer and network handler first, then rises to y -6 over 0.5s before clearing
	/// the flags.
	/// </summary>
	IEnumerator EndSnakePower()
	{
		rigidbody.mass = SnakeStartMass;
		eggController.EggFullObject.transform.GetChild(0).gameObject.layer=11 ;
		if(NetworkManager.IsConnectedToPeer)
		{
			NetworkManager.SuperPowerTouch2dReceived-=DoSnakeJump;
		}
		SnakePowerActive = false;
		transform.rotation = Quaternion.identity;
		Vector3 targetPos = transform.position;
		// Keeps the exit inside the arena, e.g. x 22 becomes 19.
		targetPos.x = Mathf.Clamp(targetPos.x,-19f,19f);
		targetPos.y = -6f;
		iTween.MoveTo( gameObject, targetPos, FlyDuration*2);
		yield return new WaitForSeconds(FlyDuration*2);
		PowerImmunityOn = false;
		PowerActive = false;
		FrozenFromPower = false;
		rigidbody.isKinematic = false;
		SnakeHitting = false;
	}
	#endregion
	
	#region OWL Power
	
	/// <summary>
	/// Renderer and first material saved by the owl and chameleon starts and put back by their
	/// stops; each controller keeps its own copy.
	/// </summary>
	Material tempMaterialHolder;
	MeshRenderer tempMeshHolder;
	
	/// <summary>
	/// The user egg swaps its first material to OwlMaterial; the AI egg hides its mesh, jump
	/// effects and HUD. The opponent also swaps material and enters LostAIMode. StopOwlPower is
	/// both invoked after the duration and passed to the handler.
	/// </summary>
	void PlayOwlPower()
	{
		PowerActive = true;
		PowerImmunityOn = true;
		opponentSuperController.PlayOwlPowerForOpponent();
		tempMeshHolder = eggController.EggFullObject.GetComponentInChildren<MeshRenderer>();
		if(eggController.isUserEgg) {
			// Unity's materials property returns a copy of the array, so the edited array must be
			// assigned back.
			tempMaterialHolder = tempMeshHolder.materials[0];
			Material[] mt;
			mt = tempMeshHolder.materials;
        	mt[0] = OwlMaterial;
        	tempMeshHolder.materials = mt;
		} else {
			tempMeshHolder.enabled = false;
			JumpEffectsActive = false;
			HudClosingHelper.Instance.HudComonent.SetActive(false);
		}
		Invoke("StopOwlPower",OwlPowerDuration);
		
		// Instantiates the resource that PreLoadEffects started loading.
		OwlSuperPowerHandler handlerObject = ((GameObject)GameObject.Instantiate (Resources.Load(OwlHandlerResourceName))).GetComponent<OwlSuperPowerHandler>();
		handlerObject.Init(eggController,opponentSuperController.transform.GetComponent<EggController>(), OwlPowerDuration, StopOwlPower);
		
	}
	
	void PlayOwlPowerForOpponent(){
		
		LostAIMode = true;
		tempMeshHolder = eggController.EggFullObject.GetComponentInChildren<MeshRenderer>();
		tempMaterialHolder = tempMeshHolder.materials[0];
		Material[] mt;
		mt = tempMeshHolder.materials;
    	mt[0] = OwlMaterial;
    	tempMeshHolder.materials = mt;
	}
	
	/// <summary>
	/// Mirrors PlayOwlPower's branch on isUserEgg and relies on the tempMeshHolder it stored.
	/// </summary>
	void StopOwlPower(){
		
		PowerActive = false;
		PowerImmunityOn = false;
		if(eggController.isUserEgg) {
			Material[] mt;
			mt = tempMeshHolder.materials;
        	mt[0] = tempMaterialHolder;
        	tempMeshHolder.materials = mt;
		} else {
			tempMeshHolder.enabled = true;
			JumpEffectsActive = true;
			HudClosingHelper.Instance.HudComonent.SetActive(true);
		}
		opponentSuperController.StopOwlForOpponent();
	}
	
	void StopOwlForOpponent(){
		LostAIMode = false;
		Material[] mt;
		mt = tempMeshHolder.materials;
    	mt[0] = tempMaterialHolder;
    	tempMeshHolder.materials = mt;
	}
	#endregion
	
	#region Parrot Power
	/// <summary>
	/// Freezes the egg, attaches an eye patch and shield, and hands the rigidbody to the ship
	/// handler, whose PowerFinished event ends the power.
	/// </summary>
	void PlayParrotPower(){
		
		PowerImmunityOn = true;
		PowerActive = true;
		FrozenFromPower = true;
		rigidbody.isKinematic = true;
		//to make other player mode in updateAI
		opponentSuperController.LostAIMode = true;
		EyePatchPrefInstance = ObjectPoolExtensions.Spawn(EyePatchPref);
		EyePatchPrefInstance.parent = eggController.EggFullObject.transform;
		EyePatchPrefInstance.localPosition = Vector3.zero;
		EyePatchPrefInstance.localScale = Vector3.one;
		
		EyePatchPrefInstance.localRotation = Quaternion.identity;
		
		// The same effect is spawned again at 0.7s, and that call's CleanAfterPower destroys this
		// first instance.
		StartCoroutine(PlayEffectLocal(ChickenPowerEffect,0));
		PriteHandler = ((GameObject)GameObject.Instantiate (Resources.Load(ParrotShipResourceName))).GetComponent<PriteShipHandler>();
		// The third argument is true for the AI egg.
		PriteHandler.Init(rigidbody,ParrotPowerDuration, !eggController.isUserEgg);
		PriteHandler.PowerFinished += StopParrotPower;
		iTween.RotateTo(gameObject, iTween.Hash("z", 0, "easetype", "easeOutQuart", "time",.6f, "ignoretimescale", false));
		
		
		//for protection
		ShielfPrefInstance = ObjectPoolExtensions.Spawn(ShielfPref);
		ShielfPrefInstance.parent = transform;
		ShielfPrefInstance.localPosition = Vector3.zero;
		
		ShildEffectOn = true;
		StartCoroutine(PlayEffectLocal(ChickenPowerEffect,0.7f));
		
	}
	
	/// <summary>
	/// Unsubscribes first; PowerImmunityOn stays set for one more second through SetPowerActiveOff.
	/// </summary>
	void StopParrotPower()
	{		
		PriteHandler.PowerFinished -= StopParrotPower;		
		EyePatchPrefInstance.Recycle();
		PowerActive = false;
		FrozenFromPower = false;
		rigidbody.isKinematic = false;
		opponentSuperController.LostAIMode = false;
		rigidbody.AddForce (0, 1,0);
		ShielfPrefInstance.Recycle();
		ShildEffectOn = false;
		CleanAfterPower();
		Invoke("SetPowerActiveOff",1);
	}
	#endregion
	
	#region penguin power
	/// <summary>
	/// Sinks the egg to one unit above the ground, raises six pooled penguins around it and ends
	/// after a fixed time.
	/// </summary>
	void PlayPenguenPower(){
		
		PowerImmunityOn = true;
		PowerActive = true;
		//to prevent for doing other actions
		FrozenFromPower = true;
		rigidbody.isKinematic = true;
		StartCoroutine(PlayEffectLocal(ChickenPowerEffect,0));
		RaycastHit raycastEggToEarth;
		//Raycast for earth
		if (Physics.Raycast(transform.position, Vector3.down, out raycastEggToEarth, 100, 13)) 
		{
			
			Vector3 p = (raycastEggToEarth.point) + Vector3.up;
	        iTween.MoveTo(gameObject, iTween.Hash("position", p, "easetype", "easeInOutSine", "time", 0.8f, "ignoretimescale", false));
			iTween.RotateTo(gameObject, iTween.Hash("z", 0, "easetype", "easeOutQuart", "time",.6f, "ignoretimescale", false));
		}
		PenguenKamikazeHandler penguenObj = Resources.Load<PenguenKamikazeHandler>(PenguenKamikazeResourceName);
		Vector3 centerPenguenPosition = raycastEggToEarth.point + Vector3.up * 2;
		// x offsets come out as +2.2, -2.2, +4.4, -4.4, +6.6, -6.6 for i 0..5, and the third
		// argument runs 0.8, 1.1, ... 2.3.
		for(int i =0;i<NumberOfKamikazeFighters;i++)
		{
			int side= (i%2 == 0 ? 1 : -1); 
			//i also add one more index for random x to make them spread in editor in line at first
			ObjectPoolExtensions.Spawn(penguenObj).RaiseFromEarth(rigidbody, 
				centerPenguenPosition +new Vector3(side*1.1f*(i+1+(side>0?1:0)) ,0,0 ) ,
				i*SnakeHitMass+0.8f,
				eggController.isUserEgg);
		}
		
		
		// 0.3 × 6 + 0.3 = 2.1 seconds.
		Invoke("StopPenguenPower",SnakeHitMass*NumberOfKamikazeFighters+0.3f);
	}
	
	void StopPenguenPower(){
		PowerImmunityOn = false;
		PowerActive = false;
		FrozenFromPower = false;
		rigidbody.isKinematic = false;
		rigidbody.AddForce (0, 1,0);
		CleanAfterPower();
	}
	#endregion
	
	#region duck power
	/// <summary>
	/// Freezes the egg on the ground behind a shield for DuckPowerDuration, while touches or the AI
	/// drop targets at the opponent and the shared flock emits.
	/// </summary>
	void PlayDuckPower(){
		DuckTargetObject.NumberOfEggsHit = 0;
		audio.clip = this.DuckSoundFloak;
		audio.Play();
		
		// CreatePool is also called in Start for the same prefab.
		ObjectPoolExtensions.CreatePool<DuckTargetObject>(DuckTargetPref);
		
		PowerImmunityOn = true;
		PowerActive = true;
		FrozenFromPower = true;
		rigidbody.isKinematic = true;
		opponentSuperController.LostAIMode = true;
		if(FlockOfBirdsInstance==null)
		{
			FlockOfBirdsInstance = ObjectPoolExtensions.Spawn(FlockOfBirds,FlockOfBirds.transform.position);
		}
		FlockOfBirdsInstance.emit = true;
		
		RaycastHit raycastEggToEarth;
		//Raycast for earth
		if (Physics.Raycast(transform.position, Vector3.down, out raycastEggToEarth, 100,13)) 
		{
			
			Vector3 p = (raycastEggToEarth.point) + Vector3.up;
	        iTween.MoveTo(gameObject, iTween.Hash("position", p, "easetype", "easeInOutSine", "time", 0.8f, "ignoretimescale", false));
			iTween.RotateTo(gameObject, iTween.Hash("z", 0, "easetype", "easeOutQuart", "time",.6f, "ignoretimescale", false));
		}
		//for ai
		
		AIShootTime = Time.time+UnityEngine.Random.Range(0,1-AIDiff);
		
		LastPos = opponentSuperController.transform.position;
		//until move perfectly its imune from egg
		DuckPowerActive = true;
		Invoke("StopDuckPower",DuckPowerDuration);
		StartCoroutine(PlayEffectLocal(ChickenPowerEffect,0.7f));
		//for protection
		ShielfPrefInstance = ObjectPoolExtensions.Spawn(ShielfPref);
		ShielfPrefInstance.parent = transform;
		ShielfPrefInstance.localPosition = Vector3.zero;
		
		ShildEffectOn = true;
		// Subscribed whether or not a peer is connected, unlike the snake handler.
		NetworkManager.SuperPowerTouch2dReceived+=ReceiveRemoteDuckTouch;
		
	}
	
	/// <summary>
	/// Negates x here because DuckUpdate sends the raw touch x.
	/// </summary>
	void ReceiveRemoteDuckTouch(float x,float y){
		DuckTargetObject targetEffect = ObjectPoolExtensions.Spawn(DuckTargetPref);
		
		targetEffect.PlayAnimationOnTouch(new Vector3(-x,y,transform.position.z),rigidbody);
	}
	/// <summary>
	/// Every touch that begins this frame spawns a target and is sent to the peer; the offline AI
	/// places one target per AIShootTime.
	/// </summary>
	void DuckUpdate(){
		//only user can calculate this logic others recieive it from network
		if(eggController.isUserEgg)
		{
			//for each touch
			foreach(var t in Input.touches)
			{
				if(t.phase == TouchPhase.Began)
				{
					Vector3 touchPos = Camera.main.ScreenToWorldPoint( new Vector3(t.position.x,t.position.y,transform.position.z));
	
					DuckTargetObject targetEffect = ObjectPoolExtensions.Spawn(DuckTargetPref);
		
					targetEffect.PlayAnimationOnTouch(new Vector3(touchPos.x,touchPos.y,transform.position.z),rigidbody);
		
					Singleton<NetworkManager>.Instance.SendSuperPowerTouch2D(touchPos.x,touchPos.y);
				}
			}
		}
		else if(!NetworkManager.IsConnectedToPeer)
		{
			//just for AI
			if(AIShootTime<Time.time)
			{
				// With AIDiff 0 the next shot comes 0.1 to 1s later and both offsets lie between
				// 0.1 and 2, always added.
				AIShootTime = Time.time+UnityEngine.Random.Range(0.1f,1-0.8f*AIDiff);
				LastPos.x += UnityEngine.Random.Range(0.1f,2-1.4f*AIDiff );
				LastPos.y += UnityEngine.Random.Range(0.1f,2-1.4f*AIDiff );
	
				DuckTargetObject targetEffect = ObjectPoolExtensions.Spawn(DuckTargetPref);
		
				targetEffect.PlayAnimationOnTouch(LastPos,rigidbody);
				// Resetting here stops the offsets from building up across shots.
				LastPos = opponentSuperController.transform.position;
			}
		}
	}
	
	
	void StopDuckPower(){
		NetworkManager.SuperPowerTouch2dReceived-=ReceiveRemoteDuckTouch;
		FrozenFromPower = false;
		rigidbody.isKinematic = false;
		DuckPowerActive = false;
		opponentSuperController.LostAIMode = false;
		rigidbody.AddForce (0, 1,0);
		// The emitter is only stopped, not recycled, so the next duck power reuses it.
		FlockOfBirdsInstance.emit = false;
		ShielfPrefInstance.Recycle();
		ShildEffectOn = false;
		CleanAfterPower();
		PowerActive = false;
		PowerImmunityOn = false;
	}
	#endregion
	
	#region charmelion mode
	/// <summary>
	/// Like the owl power, the user egg swaps its material and the AI egg is hidden, with a 5s
	/// scheduled stop that a hit can cut short.
	/// </summary>
	void PlayCharmelionPower(){
		
		audio.PlayOneShot(this.CharmelionSoundBlend);
		
		PowerActive = true;
		PowerImmunityOn = true;		
		opponentSuperController.PlayCharmalionPowerForOpponent();
		
		
		StartCoroutine(PlayEffectAtPos(CharmelionPowerEffect,0,transform.position+new Vector3(0,0,10)));
		tempMeshHolder = eggController.EggFullObject.GetComponentInChildren<MeshRenderer>();
		
		if(eggController.isUserEgg) {
			tempMaterialHolder = tempMeshHolder.materials[0];
			Material[] mt;
			mt = tempMeshHolder.materials;
        	mt[0] = CharmelionMaterial;
        	tempMeshHolder.materials = mt;
		} else {
			tempMeshHolder.enabled = false;
			JumpEffectsActive = false;
			HudClosingHelper.Instance.HudComonent.SetActive(false);
		}
		Invoke("StopCharmelionPower",CharmelionPowerDuration);
	}
	
	/// <summary>
	/// PowerActive is static, so this holds while any power runs; a hit above 1 damage makes this
	/// egg dizzy for 4s and stops the owner's chameleon power.
	/// </summary>
	void HandleHitByOpponentCharmelion(float damage)
	{
		if(damage > 1 && PowerActive)
		{
			GetDizzy(4f);
			opponentSuperController.HandleOtherSideCharmelion();
		}
	}
	
	void HandleOtherSideCharmelion()
	{
		// Cancels the pending call so the stop does not run a second time.
		CancelInvoke("StopCharmelionPower");
		StopCharmelionPower();
	}
	
	void PlayCharmalionPowerForOpponent(){
		LostAIMode = true;
	}
	
	void StopCharmelionPower(){
		
		audio.PlayOneShot(this.CharmelionSoundAppear);
		
		PowerActive = false;
		//when user hit uses immune in other side
		if(!opponentSuperController.FrozenFromDizzy)
		{
			PowerImmunityOn = false;
		}
		else
		{
			Invoke("SetPowerActiveOff",4);
		}
		StartCoroutine(PlayEffectAtPos(CharmelionPowerEffect,0,transform.position+new Vector3(0,0,10)));
		if(eggController.isUserEgg) {
			Material[] mt;
			mt = tempMeshHolder.materials;
        	mt[0] = tempMaterialHolder;
        	tempMeshHolder.materials = mt;
		} else {
			tempMeshHolder.enabled = true;
			JumpEffectsActive = true;
			HudClosingHelper.Instance.HudComonent.SetActive(true);
		}
		opponentSuperController.StopCharmalionForOpponent();
	}
	
	void StopCharmalionForOpponent(){
		LostAIMode = false;
	}
	
	
	/// <summary>
	/// Clears only PowerImmunityOn; used as the delayed immunity end for parrot (1s) and chameleon
	/// (4s).
	/// </summary>
	void SetPowerActiveOff(){
		PowerImmunityOn = false;
	}
	#endregion
	
	
	//to know last power than opposit user, became after chicken or duck and ..
	public static RaceTypes LastPowerType;
	//to know last power used by user
	public static bool LastPowerWasUser;
	
	
	
	//chicken power
	void PlayChickenPower()
	{
		
		// Sequence: freeze the opponent in mid-air, hover 6 above and 8 to the side of it, aim and
		// shake, then at 2.7s re-aim and jump.
		AudioSource.PlayClipAtPoint(ChickenSoundFXHalo,Vector3.zero);
		
		PowerActive = true;
		//because of animator third player can sit on egg and hit it (we need immunity during calculation)
		PowerImmunityOn = true;
		FrozenFromPower = true;
		SuperSpeedPossible = true;
		
		GameObject opponentEgg =  opponentSuperController.gameObject;
		
		
		opponentSuperController.FreezeInAir(true);
		opponentSuperController.eggController.FlyEffect.StopEffect();
		eggController.FlyEffect.StopEffect();
		
		Vector3  	opponentStartPosition = opponentEgg.transform.position;
		// The camera stops following at 0.7s and resumes in SuperBonusEffectStop.
		Invoke("SuperBonusEffectStart",.7f);
		StartCoroutine(PlayEffectLocal(ChickenPowerEffect,0.7f));
		rigidbody.isKinematic = true;
		
		float rightPosOffset = 8;
		float heightPos = 6;
		float timeForInitialize = 1;
		float firstJumpTime = 2.45f;
		float freezeTimeForLogic = 0.2f;
		float secondJumpTime = 5;
		Vector3 hoverPosition = opponentEgg.transform.position + new Vector3(0, heightPos, 0);
		//Distance between two eggs is layer for clamp for camera and boundaries
		//(and almost distance between eggs), not only for clamp
		if( opponentEgg.transform.position.x - transform.position.x < 0)
		{
			// The hover point stays on this egg's side: with the opponent at x 5 and this egg at x
			// 10, the difference is -5, so the hover x is 13, clamped to ±18.
			hoverPosition = new Vector3(Mathf.Clamp(hoverPosition.x+rightPosOffset,-18f,18f),
				hoverPosition.y,hoverPosition.z);
		}
		else
		{
			hoverPosition = new Vector3(Mathf.Clamp(hoverPosition.x-rightPosOffset,-18f,18f),
				hoverPosition.y,hoverPosition.z);
		}		
		
		iTween.MoveTo(gameObject, iTween.Hash("position", hoverPosition, "easetype", "easeInOutSine", "time", timeForInitialize, "ignoretimescale", false));
		
		float fromY =  opponentStartPosition.y;
		float toY = hoverPosition.y;
		float xD = hoverPosition.x- opponentStartPosition.x;
		// Angle from the opponent's start to the hover point: 6 up and 8 right gives atan2(-6, 8)
		// ≈ -36.9°, so the egg turns to about 126.9°.
		float degreeZ = Mathf.Atan2(fromY - toY, xD) * Mathf.Rad2Deg;
		float degreeZWithRotationZro = 90-degreeZ;
		// The turn starts after 0.2s and lasts 2.45s; the shake below runs from 1.3s to 2.6s.
		iTween.RotateTo(gameObject, iTween.Hash("z", degreeZWithRotationZro, "easetype", "easeOutQuart", "time",firstJumpTime,"delay",freezeTimeForLogic , "ignoretimescale", false));
		iTween.ShakePosition(gameObject,new Hashtable(){
						{"x", 0.15f}, {"y",0.15f},{"time", 1.3f}, { "delay",1.3f},{"ignoretimescale", false }
		});
		
		InGameEffectManager.makeSuperBonusLineEffect(degreeZ, 1.6f);
		StartCoroutine(ChickenSuperJump(opponentEgg,2.7f));
	}
	
	/// <summary>
	/// Waits delayTime - 0.22, turns in 0.2s toward the opponent's current position, then at
	/// delayTime frees both eggs and jumps.
	/// </summary>
	IEnumerator ChickenSuperJump(GameObject otherEgg,float delayTime)
	{
		yield return new WaitForSeconds(delayTime-.22f);
		audio.clip = ChickenSoundFXDrill;
		audio.Play();
		float degreeZRaw = Mathf.Atan2(otherEgg.transform.position.y - transform.position.y, transform.position.x - otherEgg.transform.position.x) * Mathf.Rad2Deg;
		// Keeps the result in 0..360: a raw 120 gives -30, so raw becomes -240 and z becomes 330.
		if( 90-degreeZRaw < 0)
		{
			degreeZRaw -= 360;
		}
		float degreeZ = 90-degreeZRaw;
		
		iTween.RotateTo(gameObject, iTween.Hash("z", degreeZ, "easetype", "easeOutQuart", "time",.2f, "ignoretimescale", false));
		
		yield return new WaitForSeconds(0.22f);
		SuperBonusEffectStop();
		
		// The power ends one second after the jump.
		Invoke("stopChickenPower",1);
		
		opponentSuperController.FreezeInAir(false);
		rigidbody.isKinematic = false;
		
		eggController.JumpThird();
		
	}
	
	void stopChickenPower()
	{
		FrozenFromPower = false;
		PowerImmunityOn = false;
		//because of backgrounds
		SuperSpeedPossible = false;
		//suddenly power ended before hit (for example because of: i am angry i sleep)
		CleanAfterPower();
		
		PowerActive = false;
	}
	
	
	/// <summary>
	/// Called on the opponent's controller to pin or release it.
	/// </summary>
	void FreezeInAir(bool isFrozen)
	{
		rigidbody.isKinematic = isFrozen;
		FrozenInAir = isFrozen;
	}
	
	void SuperBonusEffectStart()
	{
		SmoothFollow2D.StopFollowTarget();	
	}
	
	void SuperBonusEffectStop()
	{
		SmoothFollow2D.StartFollowTarget();	
		InGameEffectManager.makeSuperBonusLineEffectStop();
	}
	
	public bool Frozen { 
		get { 
			return FrozenFromPower ||FrozenFromDizzy || FrozenInAir;
		}
	}
	
	#region **** cool effects
	/// <summary>
	/// A repeat call only restarts the timer and reuses the indicator: dizzy at t=0 for 3s, then
	/// again at t=2 for 4s, ends at t=6.
	/// </summary>
	public void GetDizzy(float duration = 3)
	{
		//if there is dizzy active cancel last task
		if(FrozenFromDizzy)
		{
			CancelInvoke("EndDizzy");
		}
		else
		{
			FrozenFromDizzy = true;		
			DizzyTrasform = ObjectPoolExtensions.Spawn(DizzyPref);
			DizzyTrasform.parent = eggController.EggFullObject.transform;
			DizzyTrasform.localPosition = Vector3.up*1.06f;
			DizzyTrasform.localRotation = Quaternion.Euler(-14.5f,0,0);
			
		}
		Invoke("EndDizzy",duration);
	}
	
	void EndDizzy()
	{
		FrozenFromDizzy = false;
		DizzyTrasform.Recycle();
	}
	
	/// <summary>
	/// Resolves the opponent the same way as PlaySuperPowerHelper, since a hit can come before any
	/// power. It acts only when the last power was a chameleon fired by the other side.
	/// </summary>
	public void GetHitByOpponent(float damage)
	{
		if(opponentSuperController == null)
		{
			if(eggController.isUserEgg)
    		{
				opponentSuperController = GameManager.Instance.EggObjectOpponent.GetComponent<EggSuperPowerController>();
    		}
    		else
    		{
				opponentSuperController = GameManager.Instance.EggObjectUser.GetComponent<EggSuperPowerController>();
			}
		}
		if(LastPowerType == RaceTypes.Chameleon && !IsOwnerOfSuper)
		{
			HandleHitByOpponentCharmelion(damage);
		}
	}
	
	#endregion
	
	
	/// <summary>
	/// Destroys the previously tracked effect before tracking the new one, so each controller keeps
	/// at most one effect spawned here.
	/// </summary>
	IEnumerator PlayEffectLocal(ParticleSystem particle, float delay = 0)
	{
		if(delay>0)
		{
			yield return new WaitForSeconds(delay);
		}
	
        ParticleSystem p = ObjectPoolExtensions.Spawn( particle);
        CleanAfterPower();
        lastActivePower = p.gameObject;
        p.transform.parent = transform;
        p.transform.localPosition = Vector3.zero;
        p.Play();
    }
	
	/// <summary>
	/// Unlike PlayEffectLocal, this does not destroy the previous effect and does not parent the
	/// new one.
	/// </summary>
	IEnumerator PlayEffectAtPos(ParticleSystem particle,float delay, Vector3 pos)
	{
		if(delay>0)
		{
			yield return new WaitForSeconds(delay);
		}
        ParticleSystem p = ObjectPoolExtensions.Spawn(particle);
        lastActivePower = p.gameObject;
        p.transform.position = pos;
        p.Play();
    }
	
	GameObject lastActivePower;
	void CleanAfterPower()
    {
        if(lastActivePower != null)
			GameObject.Destroy(lastActivePower);
    }
	
	/// <summary>
	/// Each frame moves the colour a fraction smoothness toward the base colour for timeForFlash
	/// seconds; smoothness 0.5 halves the distance each frame.
	/// </summary>
	IEnumerator EnvironmentalColorFlashEffect(float timeForFlash,float smoothness)
	{	
		Color colorFlash = new Color(10,10,100,1);
		Color colorInitial = new Color(3, 1, 1, 1);

		while (timeForFlash > 0)
		{
			colorFlash = Color.Lerp(colorFlash, colorInitial, smoothness);	
			InGameEffectManager.makeEnvironmentColor(colorFlash);
			timeForFlash -= Time.deltaTime;
			yield return 1;
		}
	}
	
	IEnumerator EnvironmentalColorInitialColor(float timeForFlash,float smoothness)
	{
		Color colorCurrent = new Color(3,1,1,1);
		Color colorInitial = new Color(1, 1, 1, 1);
		
		while (timeForFlash > 0)
		{
			colorCurrent = Color.Lerp(colorCurrent, colorInitial, smoothness);
			InGameEffectManager.makeEnvironmentColor (colorCurrent);			
			timeForFlash -= Time.deltaTime;
			yield return 1;
		}
	}

	
    /// <summary>
    /// The setter raises PowerActivation on every assignment, even when the value is unchanged.
    /// </summary>
    public static bool PowerActive
    {
    	get {
    		return _powerActive;
    	}
    	set {
    		_powerActive = value;
    		if(PowerActivation!=null)
    		{
    			PowerActivation(value);
    		}
    	}
    }

    /// <summary>
    /// Raised once per power and reset in Start.
    /// </summary>
    public int SuperPowerUseCount { get; set; }
}
