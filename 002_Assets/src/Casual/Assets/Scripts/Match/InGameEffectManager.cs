/*
 * Drives match presentation effects through static wrappers that forward to the singleton
 * instance. The effects are a gradual slow-motion ramp of Time.timeScale, versus bar shakes, the
 * map material tint, the super bar full effects and a burst of super bonus light lines. Start sets
 * the base time scale of 1.2 and records the fixed step at that moment. Update eases slow motion
 * down to 0.2 and back up to 1.2, scaling the physics step with it. makeSuperBonusLineEffectStop
 * fades and destroys the lines built by makeSuperBonusLineEffect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameEffectManager : Singleton<InGameEffectManager>
{
	public const float SLOWMOTION_TIMESCALE = 0.2f;
	
	public const float INITIAL_TIMESCALE = 1.2f;
	
	public static float InitialFixedDeltaTime;
	
	public GameObject versusBarLeft;
	
	public GameObject versusBarRight;
	
	public GameObject versusBarAll;
	
	public GameObject effectSuperBarFullUser;
	
	public GameObject effectSuperBarFullOpponent;
	
	public TweenAlpha buttonSuperBarColorTween;
	
	private bool isSlowMotionEffect;
	
	private bool isSlowMotionEffectFinished;
	
	private float delayForSlowMotion = 0.5f;
	
	private float multiplierFromSlowMotion = 1f;
	
	private float multiplierToSlowMotion = 2.8f;
	
	public GameObject lineObject;
		
    private GameObject[] lineOnjectList;
	
	public Material materialSuperBonusLine;
	
	private float tempNextTimeScale;

	private void Start()
	{
		Time.timeScale = INITIAL_TIMESCALE;
		InitialFixedDeltaTime = Time.fixedDeltaTime;
		setActiveSuperBarFullEffectUser(false);
		setActiveSuperBarFullEffectOpponent(false);
	}
	
	/// <summary>
	/// Steps use Time.deltaTime, which is itself scaled, so the ramp slows as time slows. A step
	/// that would pass the target is replaced by the exact target. The descent hands over to the
	/// ascent through isSlowMotionEffectFinished.
	/// </summary>
	private void Update()
	{		
		// Make time scale slow down slowly!
		if(isSlowMotionEffect)
		{
			tempNextTimeScale = Time.timeScale - Time.deltaTime * multiplierToSlowMotion;
			if(tempNextTimeScale > SLOWMOTION_TIMESCALE)
			{
				Time.timeScale -= Time.deltaTime * multiplierToSlowMotion;
			}
			else
			{
				isSlowMotionEffect = false;
				isSlowMotionEffectFinished = true;
				Time.timeScale = SLOWMOTION_TIMESCALE;
			}
			
			// Keeps physics steps per scaled second constant: at timeScale 0.2 the fixed step
			// becomes the recorded step * 0.2 / 1.2, a sixth of it.
			Time.fixedDeltaTime = InitialFixedDeltaTime * Time.timeScale / INITIAL_TIMESCALE;
		}
		else if(isSlowMotionEffectFinished)
		{
			tempNextTimeScale = Time.timeScale + Time.deltaTime * multiplierFromSlowMotion;
			if(tempNextTimeScale < INITIAL_TIMESCALE)
			{
				Time.timeScale += Time.deltaTime * multiplierFromSlowMotion;
			}
			else
			{
				isSlowMotionEffect = false;
				isSlowMotionEffectFinished = false;
				Time.timeScale = INITIAL_TIMESCALE;
			}
			
			Time.fixedDeltaTime = InitialFixedDeltaTime * Time.timeScale / INITIAL_TIMESCALE;
		}		
	}
	
	public static void shakeVersusBarUser()
	{
		Singleton<InGameEffectManager>.Instance._shakeLeftVersusBar();
	}
	
	private void _shakeLeftVersusBar()
	{
		iTween.ShakeRotation(versusBarLeft, new Vector3(0f, 0f, 2f), 0.7f);
	}
	
	public static void shakeVersusBarOpponent()
	{
		Singleton<InGameEffectManager>.Instance._shakeRightVersusBar();
	}
	
	private void _shakeRightVersusBar()
	{
		iTween.ShakeRotation(versusBarRight, new Vector3(0f, 0f, 2f), 0.7f);
	}
	
	public static void shakeHardVersusBar()
	{
		Singleton<InGameEffectManager>.Instance._shakeHardVersusBar();
	}

	private void _shakeHardVersusBar()
	{
		iTween.ShakePosition(versusBarAll, new Vector3(0f, 0.3f, 0f), 0.8f);
	}
	
	public static void makeEnvironmentColor(Color newColor)
	{
		Singleton<InGameEffectManager>.Instance._makeEnvironmentColor(newColor);
	}
	
	/// <summary>
	/// Writes the static material published by MapEnviromentEffectPlacer.Start, which must have run
	/// first.
	/// </summary>
	private void _makeEnvironmentColor(Color newColor)
	{
		MapEnviromentEffectPlacer.MapMaterial.color = newColor;
	}
	
	private void _makeSuperBonusEffectFinish()
	{
		
	}
	
	public static void setActiveSuperBarFullEffectUser(bool isActive)
	{
		Singleton<InGameEffectManager>.Instance._setActiveSuperBarFullEffectUser(isActive);
	}
	
	private void _setActiveSuperBarFullEffectUser(bool isActive)
	{
		if(effectSuperBarFullUser)
		{
			effectSuperBarFullUser.SetActive(isActive);
		}
	}
	
	public static void setActiveSuperBarFullEffectOpponent(bool isActive)
	{
		Singleton<InGameEffectManager>.Instance._setActiveSuperBarFullEffectOpponent(isActive);
	}
	
	private void _setActiveSuperBarFullEffectOpponent(bool isActive)
	{
		if(effectSuperBarFullOpponent)
		{
			effectSuperBarFullOpponent.SetActive(isActive);
		}
	}
	
	public static void startSlowMotionEffect()
	{
		Singleton<InGameEffectManager>.Instance._startSlowMotionEffect();
	}
	
	/// <summary>
	/// Only sets the flag, and Update does the ramp; a call while easing back up restarts the
	/// descent from the current scale.
	/// </summary>
	private void _startSlowMotionEffect()
	{
		isSlowMotionEffect = true;
	}

	public static void makeSuperBonusLineEffect(float angleRotation, float delayTime)
	{
		Singleton<InGameEffectManager>.Instance._makeSuperBonusLineEffect(angleRotation, delayTime);
	}
	
	private void _makeSuperBonusLineEffect(float angleRotation, float delayTime)
	{
		// The tint lives on a shared material, so this 0.3 alpha applies to every line at once and
		// is what the stop coroutine fades.
		materialSuperBonusLine.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.3f));
		// -30 becomes 90 + 30 = 120 and -120 becomes 450 + 120 = 570; angles outside -180..0 are
		// logged and used unchanged.
		if(angleRotation <= 0 && angleRotation >= -90)
		{
			angleRotation = 90 - angleRotation;
		}
		else if(angleRotation < -90 && angleRotation >= -180)
		{
			angleRotation = 360 + 90 - angleRotation;
		}
		else
		{
			Debug.LogError("Error on angle " + angleRotation);
		}
		
		lineOnjectList = new GameObject[40];
		for(int i = 0 ; i < 40 ; ++i)
		{
			// Clones spread alternately about i units out (i times a random 0.8 to 1.2), with even
			// i to the left and clone 0 at the origin.
			GameObject newObject = Instantiate(lineObject, lineObject.transform.position + new Vector3(Random.Range(0.8f, 1.2f) * i * (i % 2 == 0 ? -1 : 1), 0, 0), Quaternion.Euler(angleRotation, 270, 90)) as GameObject;
			// Each line starts with zero width and a random thickness, then widens to 6 after the
			// given delay plus up to 2 s of random stagger.
			newObject.transform.localScale = new Vector3(0f, newObject.transform.localScale.y, Random.Range(0.05f, 0.3f));
			
			iTween.ScaleTo(newObject, iTween.Hash("x", 6f, "time", Random.Range(0.6f, 1.2f), "delay", delayTime + Random.Range(0f, 2f)));
			lineOnjectList[i] = newObject;
		}
	}
	
	public static void makeSuperBonusLineEffectStop()
	{
		Singleton<InGameEffectManager>.Instance._makeSuperBonusLineEffectStop();
	}
	
	private void _makeSuperBonusLineEffectStop()
	{
		StartCoroutine(MakeSuperBonusLineEffectStop_Thread(0.3f, 0.5f, 0.15f));
	}
	
	/// <summary>
	/// Waits initialDelay, then each frame moves the tint 15% of the way toward transparent until
	/// timeForSuperBonusLineFade seconds pass. It then snaps the tint fully transparent and
	/// destroys every clone from the last line effect.
	/// </summary>
	IEnumerator MakeSuperBonusLineEffectStop_Thread(float initialDelay, float timeForSuperBonusLineFade, float smoothness)
	{
		Color colorCurrent = materialSuperBonusLine.GetColor("_TintColor");
		Color colorTarget = new Color(1f, 1f, 1f, 0f);
		
		yield return new WaitForSeconds(initialDelay);

		while(timeForSuperBonusLineFade > 0f)
		{
			colorCurrent = Color.Lerp(colorCurrent, colorTarget, smoothness);
			materialSuperBonusLine.SetColor("_TintColor", colorCurrent);
			timeForSuperBonusLineFade -= Time.deltaTime;
			yield return 1;
		}

		materialSuperBonusLine.SetColor("_TintColor", colorTarget);
		
		for(int i = 0 ; i < lineOnjectList.Length ; ++i)
		{
			Destroy(lineOnjectList[i]);
		}
	}
}
