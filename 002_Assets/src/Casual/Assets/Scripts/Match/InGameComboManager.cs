/*
 * Keeps a separate hit combo for the user (index 0) and the opponent (index 1). The static hit
 * entry points forward to the single instance that Start stores. Start also allocates the arrays,
 * so it must run before any hit. Each hit refreshes that side's combo window and counts the hit.
 * It then shows a tweened combo label and raises super bar fill events for both fighters. Update
 * counts the windows down, raises a combo-finished event when one expires and resets that side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameComboManager : MonoBehaviour
{
	private static InGameComboManager instance;
	
	public Color colorCombo;
	
	/// <summary>
	/// Raised by hitHeadBlock on every head block, even when the head block text is throttled.
	/// </summary>
	public static GameEventManager.GameEvent HeadBlock;
	
	/// <summary>
	/// Base length in seconds of a combo window; a hit at least this long after the last one starts
	/// a fresh chain.
	/// </summary>
	private const float TIME_COMBO_REMAINING = 1.5f;
	
	private const float TIME_COMBO_DECREMENT = 0.05f;
	
	private const float SUPERBAR_FILL_HEADBLOCK = 0.01f;
	
	private const float SUPERBAR_FILL_HIT1 = 0.01f;
	
	private const float SUPERBAR_FILL_HIT2 = 0.03f;
	
	private const float SUPERBAR_FILL_HIT3 = 0.05f;
	
	private const float SUPERBAR_FILL_HIT4 = 0.07f;
	
	private const float SUPERBAR_FILL_HIT5 = 0.09f;
	
	private const float SUPERBAR_FILL_HIT6 = 0.11f;
	
	private const float SUPERBAR_FILL_HIT7 = 0.13f;
	
	private const float SUPERBAR_FILL_HIT8 = 0.15f;
	
	private const float SUPERBAR_FILL_HIT9 = 0.17f;
	
	private const float SUPERBAR_FILL_HIT10 = 0.19f;
	
	private const float SUPERBAR_FILL_HIT10Upper = 0.21f;
	
	/// <summary>
	/// Multiplier on the combo fill given to the fighter being hit, so taking a third chained hit
	/// gives 0.05 * 2 = 0.10.
	/// </summary>
	private const float SUPERBAR_FILL_HITTAKEN_PERCENT = 2f;

	private bool isUserHit;
	
	private bool isOpponentHit;
	
	private int[] numberOfHit;
	
	private float[] timeAtHit;

	private float[] timeAtHitRemaining;
	
	private float[] timeForComboRemaining;

	public TextMesh textComboUser;
	
	public TextMesh textComboOpponent;
	
	private float LastHeadBlockTextTime;
	
	private void Start()
	{
		instance = this;
		isUserHit = false;
		isOpponentHit = false;
		timeForComboRemaining = new float[2];
		timeAtHit = new float[2];
		timeAtHitRemaining = new float[2];
		numberOfHit = new int[2];
		_hitResetUser();
		_hitResetOpponent();
	}
	
	/// <summary>
	/// Clears the count, restores the full window and fades the label to transparent red over 0.3 s
	/// after a 0.3 s delay; a later hit cancels this fade through iTween.Stop.
	/// </summary>
	private void _hitResetUser() {
		numberOfHit[0] = 0;
		timeForComboRemaining[0] = TIME_COMBO_REMAINING;
		iTween.ColorTo(textComboUser.gameObject, iTween.Hash("color", new Color(1f, 0f, 0f, 0f), "time", 0.3f, "delay", 0.3f)); 
	}

	private void _hitResetOpponent() {
		numberOfHit[1] = 0;
		timeForComboRemaining[1] = TIME_COMBO_REMAINING;
		iTween.ColorTo(textComboOpponent.gameObject, iTween.Hash("color", new Color(1f, 0f, 0f, 0f), "time", 0.3f, "delay", 0.3f)); 
	}
	
	/// <summary>
	/// On expiry, index 0 raises the opponent-side finished event and resets the user, and index 1
	/// raises the user-side event and resets the opponent; pinning the value to 0 makes this fire
	/// once per window.
	/// </summary>
	private void Update()
	{
		for(int i = 0 ; i < 2; ++i)
		{
			if(timeAtHitRemaining[i] > 0f)
			{
				timeAtHitRemaining[i] -= Time.deltaTime;				
				if(timeAtHitRemaining[i] <= 0f)
				{
					if(i == 0)
					{
						GameEventManager.TriggerComboTimeFinishedOpponent();
						_hitResetUser();
					}
					else
					{
						GameEventManager.TriggerComboTimeFinishedUser();
						_hitResetOpponent();
					}
					
					
					timeAtHitRemaining[i] = 0f;
				}
			}
			else
			{
				timeAtHitRemaining[i] = 0f;
			}
		}
	}

	IEnumerator Fade(TextMesh textMeshToColorChange, Color colorToChange, float time)
	{
		float speed = 1f / time;
		
		float t = 0.0f;
		while(t < 1f)
		{
			textMeshToColorChange.color = Color.Lerp(new Color(0f, 0f, 0f, 0f), colorToChange, t);
			yield return 1;
			t += Time.deltaTime * speed;
		}
	}
	
	public static void hitByOpponent()
	{
		instance._hitByOpponent();
	}
	
	public static void hitByUser()
	{
		instance._hitByUser();
	}

	public static void hitHeadBlock()
	{
		instance._hitHeadBlock();
		if(HeadBlock != null) {
			HeadBlock();
		}
	}
	
	private void _hitHeadBlock()
	{
		// Display text only if it has been 10 secs since last one shown!
		if(LastHeadBlockTextTime + 10f < Time.time)
		{
			// Because this field starts at 0, no head block text appears within the first 10 s of
			// Time.time.
			LastHeadBlockTextTime = Time.time;	
			Singleton<FightTextController>.Instance.ShowHeadBlock();
		}
	}
	
	private void _hitByOpponent()
	{
		// A chain continues only if the opponent also landed the previous hit (any user hit clears
		// isOpponentHit) less than 1.5 s ago; otherwise the count restarts at zero.
		if(isOpponentHit == false)
		{
			_hitResetOpponent();
		}
		else
		{
			float timeElapsed = Time.time - timeAtHit[1];
			if(timeElapsed >= TIME_COMBO_REMAINING)
			{
				_hitResetOpponent();
			}
		}
		
		isUserHit = false;
		isOpponentHit = true;
		
		timeAtHit[1] = Time.time;
		// The window shrinks 0.05 s per hit already counted: with 3 prior hits it is 1.5 - 0.15 =
		// 1.35 s.
		timeForComboRemaining[1] = TIME_COMBO_REMAINING - TIME_COMBO_DECREMENT * numberOfHit[1];
		timeAtHitRemaining[1] = timeForComboRemaining[1];
		// While the super power is active, the count and all super bar fills stay frozen, but the
		// window is still refreshed.
		if(!EggSuperPowerController.PowerActive)
			numberOfHit[1]++;
		
		if(numberOfHit[1] > 1)
		{
			iTween.Stop(textComboOpponent.gameObject);
			// The second hit shows plain "Combo" starting transparent, so the colour tween fades
			// it in; from the third hit the label counts extra hits, so 4 hits read "Combo X3".
			if(numberOfHit[1] == 2)
			{
				textComboOpponent.text = Localization.Get("Combo");
				textComboOpponent.color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				textComboOpponent.text = Localization.Get("Combo") + " X" + (numberOfHit[1] - 1);
				textComboOpponent.color = new Color(1f, 1f, 1f, 1f);
			}
			
			// The hitter's bar fills only from the second chained hit, for example 0.03 at hit 2.
			if(!EggSuperPowerController.PowerActive)
				GameEventManager.TriggerSuperBarFillOpponent(GetComboPercentByHitNumber(numberOfHit[1]));

			textComboOpponent.transform.localScale = Vector3.one;
			iTween.ScaleFrom(textComboOpponent.gameObject, iTween.Hash("scale", Vector3.zero, "time", SUPERBAR_FILL_HIT8, "delay", 0.01f)); 
			
			iTween.ColorTo(textComboOpponent.gameObject, iTween.Hash("color", colorCombo, "time", 0.2f, "delay", 0.01f)); 
		}
		
		
		// The fighter being hit gains fill on every hit, including the first: 0.01 * 2 = 0.02.
		if(!EggSuperPowerController.PowerActive)
			GameEventManager.TriggerSuperBarFillUser(GetComboPercentByTakenHitNumber(numberOfHit[1]));
	}
	
	/// <summary>
	/// Mirrors _hitByOpponent for index 0 and also records the longest user chain in
	/// MatchManager.MaxCombo.
	/// </summary>
	private void _hitByUser()
	{
		if(isUserHit == false)
		{
			_hitResetUser();
		}
		else
		{
			float timeElapsed = Time.time - timeAtHit[0];
			if(timeElapsed >= TIME_COMBO_REMAINING)
			{
				_hitResetUser();
			}
		}
		
		isUserHit = true;
		isOpponentHit = false;
		timeAtHit[0] = Time.time;
		timeForComboRemaining[0] = TIME_COMBO_REMAINING - TIME_COMBO_DECREMENT * numberOfHit[0];
		timeAtHitRemaining[0] = timeForComboRemaining[0];
		if(!EggSuperPowerController.PowerActive) {
			numberOfHit[0]++;
			MatchManager.MaxCombo = Mathf.Max(MatchManager.MaxCombo, numberOfHit[0]);
		}
		
		if(numberOfHit[0] > 1)
		{
			iTween.Stop(textComboUser.gameObject);
			if(numberOfHit[0] == 2)
			{
				textComboUser.text = Localization.Get("Combo");
				textComboUser.color = new Color(1f, 1f, 1f, 0f);
			}
			else
			{
				textComboUser.text = Localization.Get("Combo") + " X" + (numberOfHit[0] - 1);
				textComboUser.color = new Color(1f, 1f, 1f, 1f);
			}
			
			if(!EggSuperPowerController.PowerActive)
				GameEventManager.TriggerSuperBarFillUser(GetComboPercentByHitNumber(numberOfHit[0]));
			
			textComboUser.transform.localScale = Vector3.one;
			iTween.ScaleFrom(textComboUser.gameObject, iTween.Hash("scale", Vector3.zero, "time", SUPERBAR_FILL_HIT8, "delay", 0.01f)); 
			
			iTween.ColorTo(textComboUser.gameObject, iTween.Hash("color", colorCombo, "time", 0.2f, "delay", 0.01f)); 
		}
		
		if(!EggSuperPowerController.PowerActive)
			GameEventManager.TriggerSuperBarFillOpponent(GetComboPercentByTakenHitNumber(numberOfHit[0]));
	}
	
	private float GetComboPercentByTakenHitNumber(int numberOfHitTaken)
	{
		return GetComboPercentByHitNumber(numberOfHitTaken) * SUPERBAR_FILL_HITTAKEN_PERCENT;
	}
	
	/// <summary>
	/// Fill per chained hit is 0.01 at hit 1, rising by 0.02 per hit to 0.19 at hit 10. It is a
	/// flat 0.21 above 10 and 0 for zero or negative counts.
	/// </summary>
	private float GetComboPercentByHitNumber(int hitCount) {
		float comboPercent;
		
		if(hitCount > 0 && hitCount <= 10) {
			
			switch(hitCount) {
				case 1:
					comboPercent = SUPERBAR_FILL_HIT1;
					break;
				case 2:
					comboPercent = SUPERBAR_FILL_HIT2;
					break;
				case 3:
					comboPercent = SUPERBAR_FILL_HIT3;
					break;
				case 4:
					comboPercent = SUPERBAR_FILL_HIT4;
					break;
				case 5:
					comboPercent = SUPERBAR_FILL_HIT5;
					break;
				case 6:
					comboPercent = SUPERBAR_FILL_HIT6;
					break;
				case 7:
					comboPercent = SUPERBAR_FILL_HIT7;
					break;
				case 8:
					comboPercent = SUPERBAR_FILL_HIT8;
					break;
				case 9:
					comboPercent = SUPERBAR_FILL_HIT9;
					break;
				case 10:
					comboPercent = SUPERBAR_FILL_HIT10;
					break;
				default:
					comboPercent = 0f;
					break;
			}
		}
		else if(hitCount > 10) {
			comboPercent = SUPERBAR_FILL_HIT10Upper;
		}
		else {
			comboPercent = 0f;
		}
		
		return comboPercent;
	}
}
