/*
 * Runs the owl's eye superpower for durationOfPower seconds. Init puts a funny eye above the
 * opponent and an evil eye above the owner, fades BlackBox in, and starts two coroutines.
 * CreateEyes spawns the flying eyes, while EndPower times the attack, damage and cleanup. During
 * the attack, Update flies each eye at the opponent and swaps it for a slash on arrival. Cleanup
 * recycles the head eyes, calls the callback and destroys this object.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OwlSuperPowerHandler : MonoBehaviour {
    public ParticleSystem SlashPref;
    public int NumberOfEyes;
    public float MaxY, MinY;
    public float MaxX;
    public float BlackBoxFadeDuration;
    public SpriteRenderer BlackBox;
    public Animator FunnyEyeAnimationPref;
    public Animator EvilEyeAnimationPref;
    public GameObject MoonAndSun;
    public float EyeAttackDuration, Damage;
    float duration;
    Animator OpponentEye, MyEye;
    List<Vector3> StartingPoses;
    List<float> AttackEndTimes;
    float EyeAttackStartTime;
    bool EyesAttack;
    System.Action callbackWhenDone;
    EggController AllMighty,opponent;

    List<UnityEngine.Animator> EyeList;
    
    public void Init(EggController AllMighty, EggController opponentBody, float durationOfPower, System.Action callback = null)
    {
        this.AllMighty = AllMighty;
        opponent = opponentBody;
        callbackWhenDone = callback;
        duration = durationOfPower;

        var EyePositionAboveHead = new Vector3(0, 0.45f, 20 / 2f);
        var EyeScaleAboveHead = new Vector3(0.6f, 0.6f, 0.6f);

        // Set the animations
        OpponentEye = FunnyEyeAnimationPref.Spawn();
        OpponentEye.transform.parent = opponentBody.transform;
        OpponentEye.transform.localPosition = EyePositionAboveHead;
        OpponentEye.transform.localRotation = Quaternion.identity;
        OpponentEye.transform.localScale = EyeScaleAboveHead;

        MyEye = EvilEyeAnimationPref.Spawn();
        MyEye.transform.parent = AllMighty.transform;
        MyEye.transform.localPosition = EyePositionAboveHead;
        MyEye.transform.localRotation = Quaternion.identity;
        MyEye.transform.localScale = EyeScaleAboveHead;
        // ColorFrom starts BlackBox fully transparent and tweens it to its set color.
        iTween.ColorFrom(BlackBox.gameObject, new Color(0, 0, 0, 0), BlackBoxFadeDuration);

        StartCoroutine(EndPower());
        // EndPower reads AttackEndTimes only after its first wait, by which point these lists
        // exist.
        EyeList = new List<Animator>(NumberOfEyes);
        StartingPoses = new List<Vector3>(NumberOfEyes);
        AttackEndTimes = new List<float>(NumberOfEyes);
        StartCoroutine(CreateEyes());
    }

    IEnumerator CreateEyes()
    {
        for (int i = 0; i < NumberOfEyes; i++)
        {
            // Each eye appears 0.2 to 1 second after the previous one, at random x in ±MaxX and y
            // in MinY..MaxY, scaled 0.5 to 1.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f,1f));
            var eyeSetPos = new Vector3(UnityEngine.Random.Range(-MaxX, MaxX), UnityEngine.Random.Range(MinY, MaxY), BlackBox.transform.position.z + 1);
            var eye = EvilEyeAnimationPref.Spawn(eyeSetPos);
            eye.transform.parent = transform;
            var scale = UnityEngine.Random.Range(0.5f, 1);
            eye.transform.localScale = new Vector3(scale,scale,scale);
            EyeList.Add(eye);
            StartingPoses.Add(eye.transform.position);
        }
    }

    void Update()
    {
        if (EyesAttack)
        {
            // Covers only the eyes spawned so far; StartingPoses and EyeList grow together, index
            // for index.
            for (int i = 0; i < StartingPoses.Count; i++)
            {
                // Each eye has its own flight time; e.g. with AttackEndTimes[i] of 0.9, 0.45 s
                // into the attack gives ratio 0.5, putting the eye halfway between its start and
                // the opponent.
                float ratio = (Time.time - EyeAttackStartTime) / AttackEndTimes[i];
                if (ratio < 1)
                {
                    var interpolated = StartingPoses[i] * (1 - ratio) + opponent.transform.position * ratio;
                    interpolated.z = BlackBox.transform.position.z + 1;
                    EyeList[i].transform.position = interpolated;
                }
                else if (EyeList[i] != null)
                {
                    var slash = SlashPref.Spawn(EyeList[i].transform.position);
                    slash.startRotation = UnityEngine.Random.Range(0, 360);
                    slash.transform.parent = transform;
                    Destroy(EyeList[i].gameObject);
                    EyeList[i] = null;
                }
            }
        }
    }

    IEnumerator EndPower()
    {
        // The three waits add up to duration; e.g. 6 s with fade 1 and attack 2 waits 3 s, attacks
        // for 2 s, then fades for 1 s.
        yield return new WaitForSeconds(duration - BlackBoxFadeDuration - EyeAttackDuration);
        for (int i = 0; i < NumberOfEyes; i++)
            AttackEndTimes.Add(UnityEngine.Random.Range(EyeAttackDuration / 3, EyeAttackDuration));

        EyesAttack = true;
        EyeAttackStartTime = Time.time;
        yield return new WaitForSeconds(EyeAttackDuration);
        EyesAttack = false;
        // Damage is applied once here, not per eye. The bar shake and the combo go to the user
        // when the opponent is not the user's egg.
        opponent.healthReduce(new EggController.HealthReductionMessage(Damage, Vector3.zero));
        if (!opponent.isUserEgg)
            {
            InGameEffectManager.shakeVersusBarOpponent();
            InGameComboManager.hitByUser();
            }
        else
            {
            InGameEffectManager.shakeVersusBarUser();
            InGameComboManager.hitByOpponent();
            }

        iTween.ColorTo(BlackBox.gameObject, new Color(0, 0, 0, 0), BlackBoxFadeDuration);
        Destroy(MoonAndSun);
        yield return new WaitForSeconds(BlackBoxFadeDuration);
        MyEye.Recycle();
        OpponentEye.Recycle();
        if (callbackWhenDone!=null)
            callbackWhenDone();
        Destroy(gameObject);
    }
}
