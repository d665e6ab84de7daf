/*
 * Runs a three-cannon pirate ship super power. Init stores the character rigidbody, schedules
 * SailAway after the duration and flies the character to the next loaded cannon. After a
 * 1.5-second delay, local touches or touches relayed from the network peer fire the cannons in
 * order 3, 2, 1. Each shot spawns a parrot bomb and swaps the hatches. Offline, the AI schedules
 * three random shots instead. After the last shot or the timeout, SailAway raises PowerFinished,
 * fades the ship's shared material out over one second and destroys the ship.
 */
using UnityEngine;

public class PriteShipHandler : MonoBehaviour
{
	private const float StartDelayTime = 1.5f;
	private const float FadeDuration = 1f;

	private bool		AI;
	private Rigidbody	AllMighty;
	public float		AllMightyFlightSpeed;

	public PirateCanonHandler Cannon1;
	public PirateCanonHandler Cannon2;
	public PirateCanonHandler Cannon3;

	private bool CannonShot1;
	private bool CannonShot2;
	private bool CannonShot3;

	private float FadeStartTime;
	private bool OpponentMode;

	public ParrotBombHandler ParrotBombPref;
	public GameEventManager.GameEvent PowerFinished;
	public Material PriteMaterial;
	public Transform ShootEffectPref;
	public AudioSource ShootSoundFX;

	private float ShootStartTime;
	private bool isFadeIn = true;

	void Start()
	{
		PriteMaterial = transform.GetComponentInChildren<MeshRenderer>().sharedMaterial;
	}

	public void Init(Rigidbody mighty, float duration, bool isAI = false)
	{
		OpponentMode = isAI;
		AllMighty = mighty;
		Invoke("SailAway", duration);
		MoveCaptianToACannon();

		if(isAI && !NetworkManager.IsConnectedToPeer)
		{
			DoAIShooting(duration);
		}

		ShootStartTime = Time.time + StartDelayTime;
		NetworkManager.SuperPowerTouchReceived += RemoteTouch;

		FadeStartTime = Time.time;
		isFadeIn = true;
		SetTransparency(0f);
	}

	void RemoteTouch()
	{
		Shoot();
	}

	void Update()
	{
		// Only the local player's ship reads touches, and only until SailAway clears isFadeIn;
		// remote shots arrive through RemoteTouch instead.
		if(!OpponentMode && isFadeIn && Time.time > ShootStartTime)
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Began)
				{
					Shoot();
					Singleton<NetworkManager>.Instance.SendSuperPowerTouch();
				}
			}
		}

		if(FadeStartTime + FadeDuration > Time.time)
		{
			if(isFadeIn)
			{
				SetTransparency((Time.time - FadeStartTime) / FadeDuration);
			}
			else
			{
				SetTransparency(1f - (Time.time - FadeStartTime) / FadeDuration);
			}
		}
	}

	void SetTransparency(float alpha)
	{
		Color color = Color.white;
		color.a = Mathf.Clamp01(alpha);
		PriteMaterial.SetColor("_Color", color);
	}

	void DoAIShooting(float duration)
	{
		float shootTime = StartDelayTime;
		// Example: duration 6 gives maxInterval (6 - 1.5) / 3 = 1.5. Each of the three gaps is
		// then 0.5 to 1.5 seconds, so the third shot falls between 3.0 and 6.0 seconds.
		float maxInterval = (duration - shootTime) / 3f;

		for(int i = 0; i < 3; i++)
		{
			float interval = Random.Range(0.5f, maxInterval);
			shootTime += interval;
			Invoke("Shoot", shootTime);
		}
	}

	void Shoot()
	{
		if(!CannonShot3)
		{
			CannonShot3 = true;
			ShootCannon(Cannon3);
		}
		else if(!CannonShot2)
		{
			CannonShot2 = true;
			ShootCannon(Cannon2);
		}
		else if(!CannonShot1)
		{
			CannonShot1 = true;
			ShootCannon(Cannon1);
		}

		if(CannonShot1 && CannonShot2 && CannonShot3)
		{
			SailAway();
		}
		else
		{
			MoveCaptianToACannon();
		}
	}

	void MoveCaptianToACannon()
	{
		Vector3 targetPosition = Vector3.zero;

		if(!CannonShot3)
		{
			targetPosition = Cannon3.transform.position;
		}
		else if(!CannonShot2)
		{
			targetPosition = Cannon2.transform.position;
		}
		else if(!CannonShot1)
		{
			targetPosition = Cannon1.transform.position;
		}

		// Vector3.zero means every cannon has fired, so the character stays where it is.
		if(targetPosition != Vector3.zero)
		{
			targetPosition += new Vector3(-0.16f, 1.95f, 0f);
			targetPosition.z = AllMighty.transform.position.z;

			float distance = (AllMighty.transform.position - targetPosition).magnitude;
			float flightTime = distance / AllMightyFlightSpeed;
			// The cap at StartDelayTime means a far cannon is still reached within 1.5 seconds,
			// faster than AllMightyFlightSpeed would allow.
			if(flightTime > StartDelayTime)
			{
				flightTime = StartDelayTime;
			}

			iTween.MoveTo(AllMighty.gameObject, targetPosition, flightTime);
		}
	}

	void ShootCannon(PirateCanonHandler canonHandle)
	{
		ShootSoundFX.Play();

		Vector3 position = canonHandle.transform.position;
		position.z = AllMighty.transform.position.z;

		ParrotBombPref.Spawn(position, Quaternion.identity).Init(AllMighty);
		ShootEffectPref.Spawn(position + new Vector3(-3.2f, 0f, 0f));

		iTween.MoveTo(canonHandle.Canon, iTween.Hash("x", 27, "time", 0.5f, "ignoretimescale", false));

		canonHandle.HatchOpen.SetActive(false);
		canonHandle.HatchClose.SetActive(true);
	}

	public void SailAway()
	{
		// Unsubscribing stops further relayed touches, and cancelling Shoot drops any AI shots
		// still pending.
		NetworkManager.SuperPowerTouchReceived -= RemoteTouch;
		CancelInvoke("SailAway");
		CancelInvoke("Shoot");
		Invoke("DestroyMe", 1f);

		if(PowerFinished != null)
		{
			PowerFinished();
		}

		FadeStartTime = Time.time;
		isFadeIn = false;
	}

	void DestroyMe()
	{
		Destroy(gameObject);
	}
}
