/*
 * Drives a computer-controlled egg in offline play by choosing when and which way it jumps. Update
 * first finds the player's egg; after that, easyAI runs every frame. It moves from WaitingToAct to
 * ReadyToAct once the egg is grounded, checks for an incoming attack, measures the distance band,
 * and uses a roll weighted by Difficulty to start delayed jump coroutines on the parent
 * EggController. Those coroutines set WaitingToAct again when they fire. A separate repeating
 * timer may trigger the super power when the bar is full.
 */
using System;
using System.Collections;
using UnityEngine;

public class EggAIDiveKick : EggObject {
    /// <summary>
    /// OffensiveAct and DefensiveAct block new decisions until a coroutine sets WaitingToAct; only
    /// ReadyToAct lets easyAI choose a move.
    /// </summary>
    private enum eggBehaviourState : byte
    {
        OffensiveAct = 0,
        DefensiveAct = 1,
        ReadyToAct = 2,
        WaitingToAct = 3
    }

    /// <summary>
    /// Distance bands set by borderCheck, nearest first: under 5.5, under 11, under 20 units, or
    /// beyond.
    /// </summary>
    private enum enemyEggCurrentState : byte
    {
        Within_Border_1 = 0,
        Within_Border_2 = 1,
        Within_Border_3 = 2,
        OutOfRange = 3
    }

    private const bool OnReplayMode = false;

    public float Difficulty;

    private EggAIDiveKick.eggBehaviourState behaviourState;

    public float borderRange_1;

    public float borderRange_2;

    public float borderRange_3;

    public GameObject border_1;

    public GameObject border_2;

    public GameObject border_3;

    private EggController eggCpu;

    private EggAIDiveKick.enemyEggCurrentState enemyCurrentState;

    private GameObject enemyEgg;

    private EggController enemyEggController;

    private bool enemyIsActive;

    public LineRenderer lineRenderer_1;

    public LineRenderer lineRenderer_2;

    public LineRenderer lineRenderer_3;

    private EggSuperPowerController superPower;

    private void Start()
    {
        this.enemyIsActive = false;
        this.Difficulty = OpponentManager.Instance.CurrentOpponent.Difficulty;
        // Later steps override earlier ones: the tutorial forces 0, and Endless replaces the value
        // with the egg count divided by 20, clamped to 0..1. So 10 eggs give 0.5, and 30 or more
        // give 1.
        if (TutorialManager.TutorialInAction)
        {
            this.Difficulty = 0f;
        }
        if (MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
        {
            this.Difficulty = Mathf.Clamp01(MatchManager.EndlessTotalEggCount / 20f);
        }
        // This overwrites any border ranges set in the Inspector.
        this.SetBorderRanges();
        this.behaviourState = EggAIDiveKick.eggBehaviourState.WaitingToAct;
        this.eggCpu = base.transform.parent.GetComponent<EggController>();
        this.superPower = base.transform.parent.GetComponent<EggSuperPowerController>();
        // The super power timer runs only offline, outside the tutorial and outside Endless.
        // Random.Range with int bounds makes the first call come after 6 to 11 s, then every 3 s.
        if (!NetworkManager.IsConnectedToPeer && !TutorialManager.TutorialInAction && MatchManager.CurrentGameMode != MatchManager.GameType.Endless)
        {
            base.InvokeRepeating("UseSuperPowerIfFull", UnityEngine.Random.Range(6, 12), 3f);
        }
    }

    private void Update()
    {
        if (GameManager.GameInProgress && !NetworkManager.IsConnectedToPeer && !TutorialManager.TutorialInAction)
        {
            // Until the player's egg exists, each frame polls GameManager for it. Nothing here
            // clears enemyIsActive again, so once the egg is found the AI runs every frame.
            if (this.enemyIsActive)
            {
                this.easyAI();
            }
            else
            {
                this.enemyEgg = GameManager.Instance.EggObjectUser;
                this.enemyIsActive = (this.enemyEgg != null);
            }
        }
    }

    private void UseSuperPowerIfFull()
    {
        // Fires only with a full bar, no freeze, no power already active, and a coin flip: the int
        // Range(0, 2) returns 0 or 1.
        if (GameManager.GameInProgress && this.eggCpu.SuperComboFillPercent == 1f && !this.superPower.Frozen && !EggSuperPowerController.PowerActive && UnityEngine.Random.Range(0, 2) == 0)
        {
            GameEventManager.TriggerSuperBarFinishOpponent();
        }
    }

    private void easyAI()
    {
        // The checks run in sequence within one frame, so an egg that has just landed can become
        // ready, pass the attack check and choose a jump all at once. The repeated ReadyToAct test
        // lets beingAttackedCheck take priority over the distance logic.
        if (this.behaviourState == EggAIDiveKick.eggBehaviourState.WaitingToAct)
        {
            this.groundedCheck();
        }
        if (this.behaviourState == EggAIDiveKick.eggBehaviourState.ReadyToAct)
        {
            this.beingAttackedCheck();
        }
        if (this.behaviourState == EggAIDiveKick.eggBehaviourState.ReadyToAct)
        {
            this.borderCheck();
            char enemySide = this.findJumpingAxis();
            // In the closest band, a first jump toward the enemy's side always starts, with a
            // delay that shrinks as Difficulty rises; the roll then decides whether a second jump
            // follows. At Difficulty 0.5 the first delay is 0 to 0.35 s, the roll goes offensive
            // below 7 (70%), and the second delay is 0.2 to 1.1 s, each plus the 0.7 s base.
            if (this.enemyCurrentState == EggAIDiveKick.enemyEggCurrentState.Within_Border_1)
            {
                float roll = UnityEngine.Random.Range(0f, 10f);
                if (enemySide == 'R')
                {
                    base.StartCoroutine(this.jumpWithParameters(UnityEngine.Random.Range(0f, 0.6f - this.Difficulty * 0.5f), UnityEngine.Random.Range(0f, 1f)));
                }
                else if (enemySide == 'L')
                {
                    base.StartCoroutine(this.jumpWithParameters(UnityEngine.Random.Range(0f, 0.6f - this.Difficulty * 0.5f), UnityEngine.Random.Range(-1f, 0f)));
                }
                if (roll < 5f + this.Difficulty * 4f)
                {
                    this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
                    base.StartCoroutine(this.jumpWithParameters(UnityEngine.Random.Range(0.2f, 1.5f - this.Difficulty * 0.8f), UnityEngine.Random.Range(-1f, 1f)));
                }
                else
                {
                    this.behaviourState = EggAIDiveKick.eggBehaviourState.DefensiveAct;
                }
            }
            else if (this.enemyCurrentState == EggAIDiveKick.enemyEggCurrentState.Within_Border_2)
            {
                // Roll bands out of 10 at Difficulty 0: below 4 a double jump; 4 to 6 one jump
                // signed opposite to the closest band's mapping; 6 to 8 one jump signed as in the
                // closest band; 8 to 10 nothing, so the state stays ReadyToAct and the next frame
                // rolls again. At Difficulty 1 the bands end at 7, 8 and 9.
                float roll = UnityEngine.Random.Range(0f, 10f);
                if (roll < 4f + 3f * this.Difficulty)
                {
                    this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
                    if (enemySide == 'R')
                    {
                        base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(0f, 1f)));
                    }
                    else if (enemySide == 'L')
                    {
                        base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(-1f, 0f)));
                    }
                    base.StartCoroutine(this.jumpWithParameters(UnityEngine.Random.Range(0.12f, 0.32f), UnityEngine.Random.Range(-1f, 1f)));
                }
                else if (roll < 6f + 2f * this.Difficulty)
                {
                    if (enemySide == 'L')
                    {
                        base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(0f, 1f)));
                        this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
                    }
                    else if (enemySide == 'R')
                    {
                        base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(-1f, 0f)));
                        this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
                    }
                }
                else if (roll < 8f + 1f * this.Difficulty)
                {
                    if (enemySide == 'R')
                    {
                        base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(0f, 1f)));
                        this.behaviourState = EggAIDiveKick.eggBehaviourState.DefensiveAct;
                    }
                    else if (enemySide == 'L')
                    {
                        base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(-1f, 0f)));
                        this.behaviourState = EggAIDiveKick.eggBehaviourState.DefensiveAct;
                    }
                }
            }
            else if (enemySide == 'L')
            {
                base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(0.5f, 1f)));
                this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
            }
            else if (enemySide == 'R')
            {
                base.StartCoroutine(this.jumpWithParameters(0f, UnityEngine.Random.Range(-1f, -0.5f)));
                this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
            }
        }
    }

    private void beingAttackedCheck()
    {
        // The enemy controller is looked up once and cached.
        if (this.enemyEggController == null)
        {
            this.enemyEggController = this.enemyEgg.GetComponent<EggController>();
        }
        // A counterattack starts only when the enemy is airborne after a second or super jump and
        // this egg is not. Switching to OffensiveAct stops the check from starting another one
        // every frame.
        if (this.enemyEggController.currentEggState == EggController.EggState.OnAirAfterSecondJump || this.enemyEggController.currentEggState == EggController.EggState.OnAirAfterSuperJump)
        {
            if (this.eggCpu.currentEggState != EggController.EggState.OnAirAfterSecondJump && this.eggCpu.currentEggState != EggController.EggState.OnAirAfterSuperJump)
            {
                this.behaviourState = EggAIDiveKick.eggBehaviourState.OffensiveAct;
                base.StartCoroutine(this.counterAttackEasy());
            }
        }
    }

    private IEnumerator counterAttackEasy()
    {
        // Two random-direction jumps, the first after 0.6 to 1.32 s and the second 0.3 to 1.5 s
        // later; after that, decisions can resume.
        float firstJumpLatency = UnityEngine.Random.Range(0.6f, 1.32f);
        yield return new WaitForSeconds(firstJumpLatency);
        float normalizeValue = UnityEngine.Random.Range(-1f, 1f);
        this.eggCpu.makeJumpForDiveKick(normalizeValue);
        float secondJumpLatency = UnityEngine.Random.Range(0.3f, 1.5f);
        yield return new WaitForSeconds(secondJumpLatency);
        normalizeValue = UnityEngine.Random.Range(-1f, 1f);
        this.eggCpu.makeJumpForDiveKick(normalizeValue);
        this.behaviourState = EggAIDiveKick.eggBehaviourState.WaitingToAct;
    }

    private IEnumerator jumpWithParameters(float jumpLatency, float jumpNormalization)
    {
        // Every scheduled jump waits at least 0.7 s, and easyAI supplies the extra latency. When
        // two coroutines are pending, the first to fire resets the state, and the next decision
        // still needs groundedCheck to see a grounded state.
        yield return new WaitForSeconds(jumpLatency + 0.7f);
        this.eggCpu.makeJumpForDiveKick(jumpNormalization);
        this.behaviourState = EggAIDiveKick.eggBehaviourState.WaitingToAct;
    }

    private char findJumpingAxis()
    {
        // Returns 'R' when the enemy has a larger x, 'L' otherwise (including equal x), and 'S'
        // when there is no enemy.
        char result = 'X';
        if (this.enemyEgg == null)
        {
            result = 'S';
        }
        else if (this.eggCpu.transform.position.x < this.enemyEgg.transform.position.x)
        {
            result = 'R';
        }
        else
        {
            result = 'L';
        }
        return result;
    }

    private void SetBorderRanges()
    {
        this.borderRange_3 = 20f;
        this.borderRange_2 = 11f;
        this.borderRange_1 = 5.5f;
    }

    private float distanceBetweenEggs(GameObject egg1, GameObject egg2)
    {
        // Plain 3D Euclidean distance: offsets of 3, 4 and 0 give 5, which borderCheck puts in the
        // closest band.
        return (float)Math.Sqrt((float)Math.Pow(egg1.transform.position.x - egg2.transform.position.x, 2.0) + (float)Math.Pow(egg1.transform.position.y - egg2.transform.position.y, 2.0) + (float)Math.Pow(egg1.transform.position.z - egg2.transform.position.z, 2.0));
    }

    private void groundedCheck()
    {
        // Landing on the ground, crashing into the other egg, or entering a border each count as
        // grounded.
        if (this.eggCpu.currentEggState == EggController.EggState.OnGroundEntered || this.eggCpu.currentEggState == EggController.EggState.CrashedWithOtherEgg || this.eggCpu.currentEggState == EggController.EggState.OnBorderEntered)
        {
            this.behaviourState = EggAIDiveKick.eggBehaviourState.ReadyToAct;
        }
    }

    private void borderCheck()
    {
        float distance = this.distanceBetweenEggs(base.gameObject, this.enemyEgg);
        // The bounds are exclusive: a distance of exactly 5.5 falls into Within_Border_2.
        if (distance < this.borderRange_1)
        {
            this.enemyCurrentState = EggAIDiveKick.enemyEggCurrentState.Within_Border_1;
        }
        else if (distance < this.borderRange_2)
        {
            this.enemyCurrentState = EggAIDiveKick.enemyEggCurrentState.Within_Border_2;
        }
        else if (distance < this.borderRange_3)
        {
            this.enemyCurrentState = EggAIDiveKick.enemyEggCurrentState.Within_Border_3;
        }
        else
        {
            this.enemyCurrentState = EggAIDiveKick.enemyEggCurrentState.OutOfRange;
        }
    }
}
