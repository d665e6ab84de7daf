/*
 * Shows the big round, fight, timeout and KO banners and the short combo and event captions during
 * a match, each paired with a voice clip chosen by the current language. Banners run as coroutines
 * that grow a sprite in, hold it and shrink it out. Captions share one label, and a caption
 * already showing blocks new ones unless the caller overrides it. Subscriptions to static
 * GameEventManager events in Start route hits, match start and perfect kicks here. Every
 * subscription is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;

public class FightTextController : Singleton<FightTextController> {
	[Serializable]
	public class TextVoicePair
	{
		public string Text;
		public AudioClip Sound; 
	}
	
	public UI2DSprite FightTextSprite;
	private float TextAppearDuration = 0.4f;
	private float TextDisappearDuration = 0.2f;
	public float MinDamageToShowText; 
	public Sprite TimeOutTexture;
	public Sprite KoTexture;
	public Sprite Round1Texture;
	public Sprite Round2Texture;
	public Sprite FinalRoundTexture;
	public MeshRenderer StaticFightQuad;
	
	public AudioClip SoundFight;
	public AudioClip SoundRound1;
	public AudioClip SoundRound2;
	public AudioClip SoundRoundFinal;
	public AudioClip SoundPerfect;
	public AudioClip SoundPerfectTR;

	public AudioClip SoundKO;
	public AudioClip SoundTimeout;
	public AudioClip FirstCrackEN;
	public AudioClip FirstCrackTR;

	public AudioClip[] HeadBlock;
	public AudioClip[] HeadBlockTR;

    public AudioClip SoundRound1TR;
    public AudioClip SoundRound2TR;
    public AudioClip SoundKOTR;

	public TextVoicePair[] SuperPowerSoundsEnglish;
	public TextVoicePair[] SuperPowerSoundsTurkish;

	public TextVoicePair[] ComboTextPairList;
	public TextVoicePair[] ComboTextPairListBad;
	public TextVoicePair[] ComboTextPairListTR;

	public UILabel FightTestLabel;

	public AudioSource audioSource;

	public Color GoodTextColor;
	public Color BadTextColor;
	private Color DefaultTextColor;

	/// <summary>
	/// Cycles through the head block clips: with three clips it plays 0, 1, 2, 0 and so on.
	/// </summary>
	int lastHeadBlockVoiceIndex;

	// Use this for initialization
	void Start () {
		// The round banner is delayed by half a second.
		Invoke ("GetShowRoundStart", 0.5f);

		GameEventManager.MatchStarted += ShowFight;
		GameEventManager.HitToOpponent += ShowRandomComboTextByHealth;
		GameEventManager.HitToUser += ShowRandomBADComboTextByHealth;
		GameEventManager.AssKick += HandleAssKick;

		// Kept so ShowCustomText can restore the label's inspector color when colorSign is 0.
		DefaultTextColor = FightTestLabel.color;
	}

	void OnDestroy(){
		// The events are static, so without removing the handlers they would keep calling this
		// destroyed instance.
		CancelInvoke ();

		GameEventManager.MatchStarted -= ShowFight;
		GameEventManager.HitToOpponent -= ShowRandomComboTextByHealth;
		GameEventManager.HitToUser -= ShowRandomBADComboTextByHealth;
		GameEventManager.AssKick -= HandleAssKick;
	}

	void GetShowRoundStart(){
		ShowRoundStart (MatchManager.Instance.RoundCount);
	}

	/// <summary>
	/// Shows the round start. Can be triggered by events or by code.
	/// </summary>
	/// <param name="round">Round.</param>
	public void ShowRoundStart(int round = 1){
		    // Endless mode has no rounds, so neither the banner nor the voice is shown.
		    if (MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
	        return;
		print ("Showign round start tex no " + round);
		Sprite spriteToShow = Round1Texture;

		// Any round other than 2 or 3 falls back to the first round banner.
		if (round == 2)
			spriteToShow = Round2Texture;
		else if (round == 3)
			spriteToShow = FinalRoundTexture;

		StartCoroutine(ShowTexture (spriteToShow));

		AudioClip voiceToShow = null;
		if (round == 1)
			voiceToShow = FacebookManager.LanguageToUse == SystemLanguage.Turkish ? SoundRound1TR : SoundRound1;
		else if (round == 2)
			voiceToShow = FacebookManager.LanguageToUse == SystemLanguage.Turkish ? SoundRound2TR : SoundRound2;
		else if (round == 3)
			voiceToShow = SoundRoundFinal;

		audioSource.PlayOneShot (voiceToShow);
	}
	
	public void ShowFight(){
		StartCoroutine (ShowFightTexture ());
		audioSource.PlayOneShot (SoundFight);
	}
	
	public void ShowTimeout(){
		StartCoroutine (ShowTexture (TimeOutTexture, 5));
		audioSource.PlayOneShot (SoundTimeout);
	}
	
	public void ShowKo(){
		StartCoroutine (ShowTexture (KoTexture, 5, true));
		audioSource.PlayOneShot (FacebookManager.LanguageToUse == SystemLanguage.Turkish ? SoundKOTR : SoundKO);
	}

	/// <summary>
	/// Shows the head block.
	/// </summary>
	public void ShowHeadBlock(){
        // A caption already on screen wins, so a head block during it shows nothing and plays no
        // clip.
        if (FightTestLabel.enabled)
            return;
		ShowCustomText (Localization.Get("Head Block") + "!");

		AudioClip[] headBlockSound = FacebookManager.LanguageToUse == SystemLanguage.Turkish ? HeadBlockTR : HeadBlock;
		audioSource.PlayOneShot (headBlockSound[lastHeadBlockVoiceIndex]);
		// The index is taken modulo the array length in use, so it stays in range when the
		// language picks the other array.
		lastHeadBlockVoiceIndex = (lastHeadBlockVoiceIndex + 1) % headBlockSound.Length;//iterate through the array
	}

	public void ShowFirstCrack(bool isUser){
		audioSource.PlayOneShot (FacebookManager.LanguageToUse == SystemLanguage.Turkish ? FirstCrackTR: FirstCrackEN);
		// A user first crack is drawn in the good color, any other in the bad color, and it
		// replaces any caption already showing.
		ShowCustomText (Localization.Get("First Crack") + "!",1.5f, true, isUser ? 1 : -1 );
	}

	void HandleAssKick ()
	{
		ShowCustomText (Localization.Get("Perfect") + "!",1f, false,1);
		FightTestLabel.color = GoodTextColor;
		audioSource.PlayOneShot (FacebookManager.LanguageToUse == SystemLanguage.Turkish ? SoundPerfectTR : SoundPerfect);
	}
	
	public void ShowSuperPowerText (RaceTypes Race)
	{
		// The superpower arrays are indexed by the race's enum value, so their order must match
		// RaceTypes.
		audioSource.PlayOneShot ((FacebookManager.LanguageToUse == SystemLanguage.Turkish ? SuperPowerSoundsTurkish : SuperPowerSoundsEnglish) [(int)Race].Sound);
		// The text is shown for 3 seconds in the good color while the user's power immunity is on,
		// otherwise in the bad color.
		ShowCustomText ((FacebookManager.LanguageToUse == SystemLanguage.Turkish ? SuperPowerSoundsTurkish : SuperPowerSoundsEnglish) [(int)Race].Text, 3, true, 
                        Singleton<GameManager>.Instance.EggControllerUser.SuperPowerController.PowerImmunityOn ? 1 :-1);
	}
	
	#region Text Draw Functions
	/// <summary>
	/// Grows the sprite from 1x1 to half the sprite's pixel size over 0.4 s, holds it, then shrinks
	/// it to 0 over 0.2 s and hides it; with duration 2 it stays full size for 1.8 s.
	/// </summary>
	System.Collections.IEnumerator ShowTexture(Sprite textureToShow, float duration = 2, bool shake = false, System.Action callback = null) {
        if (FightTextSprite == null)
            yield break;
        
        // Sprites taller than wide are turned 90 degrees so they read horizontally.
        if (textureToShow.rect.height > textureToShow.rect.width)
        {
            FightTextSprite.transform.localRotation = Quaternion.Euler(0,0,90);
        }
        else
            FightTextSprite.transform.localRotation = Quaternion.identity;

		FightTextSprite.sprite2D = textureToShow;
		FightTextSprite.width = 1;
		FightTextSprite.height = 1;
		FightTextSprite.enabled = true;

		TweenHeight th =TweenHeight.Begin(FightTextSprite, TextAppearDuration, (int)textureToShow.rect.height / 2);
		th.method = UITweener.Method.EaseOut;

		TweenWidth tw = TweenWidth.Begin(FightTextSprite, TextAppearDuration, (int)textureToShow.rect.width/ 2);
		tw.method = UITweener.Method.EaseOut;

		if(shake)
			iTween.ShakePosition (FightTextSprite.gameObject, new Vector3(0.02f, 0.02f, 0), duration - TextDisappearDuration);

		yield return new WaitForSeconds (duration - TextDisappearDuration);

		th = TweenHeight.Begin(FightTextSprite, TextDisappearDuration, 0);
		th.method = UITweener.Method.EaseIn;
		
		tw = TweenWidth.Begin(FightTextSprite, TextDisappearDuration, 0);
		tw.method = UITweener.Method.EaseIn;

		yield return new WaitForSeconds (TextDisappearDuration);
		FightTextSprite.enabled = false;
		
		if (callback != null)
			callback ();
	}
	
	/// <summary>
	/// With the default 3 s, the quad scales up from zero over 3 s and starts fading after 2 s. The
	/// fade takes about 1 s, then the quad waits another second before it is deactivated.
	/// </summary>
	System.Collections.IEnumerator ShowFightTexture(float duration = 3) {
		float disappearDuration = 1;
		
		StaticFightQuad.gameObject.SetActive (true);
		
		iTween.ScaleFrom(StaticFightQuad.gameObject, Vector3.zero, duration);
		
		yield return new WaitForSeconds (duration - disappearDuration);
		
		float transparency = 1;
		
		while (transparency > 0) {
			// Alpha falls by deltaTime per frame divided by the fade time and is clamped at 0,
			// which ends the loop.
			transparency = Math.Max(0, transparency - Time.deltaTime / disappearDuration);
			
			Color color = Color.white;
			color.a = transparency;
			
			StaticFightQuad.materials[0].SetColor ("_Color", color);
			yield return null;
		}
		
		yield return new WaitForSeconds (disappearDuration);
		StaticFightQuad.gameObject.SetActive (false);
	}
	
	#endregion
	public void ShowRandomComboTextByHealth(float damage)
	{
		// This call uses up the match's first hit flag, so the first hit never gets a combo
		// caption; GameManager shows the first crack text instead.
		bool isFirstHit = Singleton<GameManager>.Instance.CheckFirstHit (true);
		if (!isFirstHit) {
			if (damage > MinDamageToShowText) {
				// A caption is skipped while the audio source is playing, outside an active game,
				// or while the label is already showing.
				if (!audioSource.isPlaying && GameManager.GameInProgress && !FightTestLabel.enabled) {
					FightTestLabel.color = GoodTextColor;
					TextVoicePair[] inUseTextVoicePairList = FacebookManager.LanguageToUse == SystemLanguage.Turkish ? ComboTextPairListTR : ComboTextPairList;

					TextVoicePair selected = inUseTextVoicePairList [UnityEngine.Random.Range (0, inUseTextVoicePairList.Length)];
					ShowComboTextHelper (selected.Text, 1f);
					if (selected.Sound != null) {
						// The clip is assigned and played normally, not one-shot, so isPlaying
						// blocks the next caption until this voice ends.
						audioSource.clip = (selected.Sound);
						audioSource.Play ();
					}
				}
			}
		}
	}

	public void ShowRandomBADComboTextByHealth(float damage)
	{
		bool isFirstHit = Singleton<GameManager>.Instance.CheckFirstHit (false);
		if (!isFirstHit) {
			if (damage > MinDamageToShowText) {
				if (!audioSource.isPlaying && GameManager.GameInProgress && !FightTestLabel.enabled) {
					FightTestLabel.color = BadTextColor;

					// The Turkish list is shared by good and bad hits; only the color differs.
					TextVoicePair[] inUseTextVoicePairList = FacebookManager.LanguageToUse == SystemLanguage.Turkish ? ComboTextPairListTR : ComboTextPairListBad;

					TextVoicePair selected = inUseTextVoicePairList [UnityEngine.Random.Range (0, inUseTextVoicePairList.Length)];
					ShowComboTextHelper (selected.Text, 1f);
					if (selected.Sound != null) {
						audioSource.clip = (selected.Sound);
						audioSource.Play ();
					}
				}
			}
		}
	}

	public void ShowCustomText(string text, float duration = 1, bool overridePreviousText = false, int colorSign = 0){
		if (colorSign == 0)
			FightTestLabel.color = DefaultTextColor;
		else if (colorSign > 0)
			FightTestLabel.color = GoodTextColor;
		else if (colorSign < 0)
			FightTestLabel.color = BadTextColor;

		// Hiding the label lets the helper accept new text. Cancelling the pending hide keeps an
		// earlier timer from cutting the new caption short.
		if (overridePreviousText) {
			FightTestLabel.enabled = false;
			CancelInvoke ("HideComboText");
		}

		ShowComboTextHelper (text, duration);
	}

	void ShowComboTextHelper(string text, float duration = 1)
	{
		if (FightTestLabel.enabled)
			return;

		FightTestLabel.text = text;
		FightTestLabel.enabled = true;
		FightTestLabel.transform.localScale = Vector3.one;
		iTween.ScaleFrom(FightTestLabel.gameObject, Vector3.zero, TextAppearDuration);
		// The shake lasts at most 0.4 s: for a 1 s caption it is 0.4 s, for 0.5 s it is 0.3 s.
		iTween.ShakePosition (FightTestLabel.gameObject, new Vector3 (0.04f, 0.04f, 0), Mathf.Min (0.4f, duration - TextDisappearDuration));
		// HideComboText is the only way a caption ends on its own, so every caption shown here
		// schedules it.
		Invoke ("HideComboText", duration);
	}

	public void HideComboText(){
		FightTestLabel.enabled = false;
	}
}
