/*
 * Runs a boss fight as a state machine that ticks each frame while the game is running. The boss
 * throws child robots and missiles, slows time so the player can tap them down, and takes tap
 * damage only while recovering. Init copies tuning from a BossCtrl and parses its action strings
 * into per-cycle attack count, cooldown and recovery time. UpdateAnimation times attacks while the
 * animator is idle, and UpdateState moves between the states using real-time stamps in upTime.
 */
using UnityEngine;
public class RobotBossCtrl : MonoBehaviour
{
    public BossCtrl bossCtrl;
    //动画
    public Animator animator;

    public RobotBossState state;
    //攻击
    public int Health = 30;
    public float PlayerAttackTime = 3;
    float attackTime;
    public float attackCD = 2;
    public bool isAttack = false;
    public bool isReady = false;
    private int attackNum;
    public int phase2AttackNum = 10;
    //当前动画
    public int idleID, attackID, hurtID;
    public enum RobotBossState
    {
        Show,
        MoveToPlayer,
        WaitTap,
        Attack,
        Recover,
        Die,
    }

    /// <summary>
    /// This is a float, but it changes only in whole steps, and the WaitTap exit compares it with
    /// exactly zero.
    /// </summary>
    public float enemyNum;

    //左手和右手抛的敌人
    ChildRobotCtrl leftChildThrow;
    ChildRobotCtrl rightChildThrow;
    ChildRobotCtrl[] childThrows;

    public Transform missleBornTr;

    //子机器人位置
    public Transform[] childPoses;
    //子机器人子弹预制
    public GameObject[] ChildPrefabs;
    //子机器人炸弹预制
    public GameObject[] ChildBombPrefabs;

    public GameObject MisslePrefab;
    public AudioClip throwChildSound;

    //攻击力值
    public float MaxCD = 2, MinCD = 0.8f, RecoverSpeed = 0.05f;
    public float Phase2Duration = 20;
    /// <summary>
    /// Holds Time.realtimeSinceStartup from when the current timed phase began. MoveToPlayer,
    /// WaitTap, Recover and Die measure their durations against it, so they are unaffected by the
    /// slowed timeScale.
    /// </summary>
    float upTime;

    BossAction[] bossActions;
    int actionID;
    BossAction curAction;
    /// <summary>
    /// Holds game-time seconds while running, scaled by timeScale. It is compared with
    /// Phase2Duration to unlock phase-two attacks and bomb children.
    /// </summary>
    public float updateTime;

    public GameObject throwChildParticle;
    public GameObject beHurtParticle;

    /// <summary>
    /// Both tap raycasts use only the Item layer, so the boss's own collider must be on that layer
    /// for UpdateBeAttack to hit it.
    /// </summary>
    int layerMask;


    AnimationState animState;
    void Start()
    {
        animator = GetComponent<Animator>();
        state = RobotBossState.Attack;
        layerMask = 1 << LayerMask.NameToLayer("Item");
    }

    public void Init(BossCtrl bossCtrl)
    {
        state = RobotBossState.Attack;
        attackNum = 0;
        actionID = 0;
        this.bossCtrl = bossCtrl;
        // Each string becomes one BossAction. The array must hold at least one entry, or indexing
        // [0] on the next line throws.
        bossActions = System.Array.ConvertAll(bossCtrl.actions, a => new BossAction(a));
        curAction = bossActions[0];


        MaxCD = bossCtrl.Phase2MaxCD;
        MinCD = bossCtrl.Phase2MinCD;
        Health = bossCtrl.Phase2health;
        Phase3Health = bossCtrl.Phase3Health;
        RecoverSpeed = bossCtrl.Phase2RecoverSpeed;
        Phase2Duration = bossCtrl.Phase2Duration;

        // The first action's attackCD is not applied here. Only UpdateAction, run when leaving
        // Recover, switches attackCD to an action's value.
        attackCD = MaxCD;
        updateTime = 0;
        // These arrays are sized for three hand slots, so CreateChildRobots requires childPoses to
        // have at most three entries.
        childRobots = new GameObject[3];
        childThrows = new ChildRobotCtrl[3];
    }

    // Update is called once per frame
    void Update()
    {
        if (Master.GameState == GameState.Running)
        {
            updateTime += Time.deltaTime;
            UpdateAnimation();
            UpdateState();
        }
    }

    void UpdateAction()
    {
        attackCD = curAction.attackCD;
    }

    private void UpdateState()
    {
        switch (state)
        {
            case RobotBossState.Show:
                break;
            case RobotBossState.MoveToPlayer:
                {
                    // The lerp moves 5% of the way to 0.1 each frame, for example 1 becomes 0.955.
                    // The speed of the slowdown therefore depends on frame rate.
                    if (Time.timeScale > 0)
                        Time.timeScale = Mathf.Lerp(Time.timeScale, 0.1f, 0.05f);
                    if (upTime + 1.5f < Time.realtimeSinceStartup)
                    {
                        // After 1.5 real seconds the game is nearly frozen while the player taps.
                        Time.timeScale = 0.01f;
                        EnterWaitTapState();
                    }
                }

                break;
            case RobotBossState.WaitTap:
                // The tap window ends after PlayerAttackTime real seconds, or sooner once every
                // thrown enemy has been tapped or has reached the boat. After curAction.attackNum
                // attacks the boss recovers.
                if (upTime + PlayerAttackTime < Time.realtimeSinceStartup || enemyNum == 0)
                {
                    Time.timeScale = 1;
                    // The next state is chosen from the attacks made in this cycle. If attackNum
                    // reaches curAction.attackNum, the boss recovers; otherwise it attacks again.
                    state = attackNum >= curAction.attackNum ? RobotBossState.Recover : RobotBossState.Attack;
                    upTime = Time.realtimeSinceStartup;
                }

                UpdateInput();

                break;
            case RobotBossState.Attack:
                break;
            case RobotBossState.Recover:
                // The boss can be hurt only during this window. Every other state skips
                // UpdateBeAttack.
                if (upTime + curAction.recoverTime < Time.realtimeSinceStartup)
                {
                    state = RobotBossState.Attack;

                    // The actions cycle in order. With three actions the ids run 0, 1, 2, 0.
                    actionID++;
                    actionID %= bossActions.Length;
                    curAction = bossActions[actionID];
                    UpdateAction();
                    attackNum = 0;

                    CreateChildRobots();
                }
                else
                {
                    UpdateBeAttack();

                }
                break;
            case RobotBossState.Die:
                if (upTime + 2.5f < Time.realtimeSinceStartup)
                {
                    bossCtrl.Die();
                    // Disabling the component stops Update, so bossCtrl.Die is called once.
                    enabled = false;
                }
                break;
        }


    }
    private void UpdateAnimation()
    {
        // Attack timing advances only while layer 0 plays the idle state, so time spent in attack
        // or hurt animations does not count.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
        {
            attackTime += Time.deltaTime;
            // The empty hand slots are refilled halfway through the cooldown. With attackCD 2,
            // refill happens after 1 second of idle and the attack after 2.
            if (!isReady && attackTime > attackCD * 0.5f)
            {
                CreateChildRobots();
                isReady = true;
            }
            if (isReady && attackTime > attackCD && state == RobotBossState.Attack)
            {
                attackNum++;
                attackTime = 0;
                // Each attack shortens the cooldown. With the defaults 2, 0.8 and 0.05, it reaches
                // MinCD after 24 attacks.
                attackCD -= RecoverSpeed;
                attackCD = Mathf.Clamp(attackCD, MinCD, MaxCD);
                isReady = false;
                upTime = Time.realtimeSinceStartup;


                if (updateTime < Phase2Duration)
                {
                    // The integer Random.Range excludes its upper bound, so this picks 1 to 4. The
                    // later ranges give 3 to 5 below Phase3Health and 3 to 4 otherwise.
                    attackID = Random.Range(1, 5);
                }
                else
                {
                    if (Health < Phase3Health)
                    {
                        attackID = Random.Range(3, 6);
                    }
                    else
                    {
                        attackID = Random.Range(3, 5);
                    }
                }


                animator.SetInteger("attackID", attackID);
                animator.SetTrigger("attackTrigger");
            }
        }

    }

    void EnterWaitTapState()
    {
        state = RobotBossState.WaitTap;
        upTime = Time.realtimeSinceStartup;
        if (rightChildThrow != null)
        {
            Debug.Log("EnterWaitTapState  rightChild:" + rightChildThrow.transform.position);
        }
        if (leftChildThrow != null)
        {
            Debug.Log("EnterWaitTapState leftChild:" + leftChildThrow.transform.position);
        }
    }
    void UpdateInput()
    {
        // Unlike UpdateBeAttack, this fires on every frame that a touch is held, not only when the
        // touch begins.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            tapPos = Input.mousePosition;
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(tapPos);
            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                ChildRobotCtrl childCtrl = hit.collider.GetComponent<ChildRobotCtrl>();
                if (childCtrl != null)
                {
                    childCtrl.Die();
                    // Only a thrown child or a missile is counted (ThrowChildRobot, AttackMissle);
                    // a child still in a hand is not, so enemyNum stays in step.
                    if (System.Array.IndexOf(childRobots, childCtrl.gameObject) < 0)
                        enemyNum--;
                    // Only the left and right thrown children are tracked. A tapped middle child
                    // or missile triggers no TapClickItem.
                    if (childCtrl == rightChildThrow)
                    {
                        rightChildThrow = null;
                        //击落右手敌人，右手冷却
                        LTUIInterface.instance.TapClickItem(1);
                    }
                    else if (childCtrl == leftChildThrow)
                    {
                        leftChildThrow = null;
                        // 击落左手敌人， 左手冷却
                        LTUIInterface.instance.TapClickItem(2);
                    }
                }
            }
            // Normal speed is restored as soon as the last enemy is down. The WaitTap check then
            // ends the state on the next frame.
            if(enemyNum == 0)
            {
                Time.timeScale = 1;
            }
            
        }
    }
    void UpdateBeAttack()
    {
        // A touch hurts once, when it begins; a finger held on the boss does not hurt it again.
        if ((Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began) || Input.GetMouseButtonDown(0))
        {
            tapPos = Input.mousePosition;
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(tapPos);
            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                // Only a hit on the boss's own collider counts. Child colliders do not.
                if (hit.collider.gameObject == gameObject)
                {
                    GetHurt();
                }
            }
        }
    }

    Vector3 tapPos;
    public Vector3 getHurtPos;
    //受伤或者死亡
    public void GetHurt()
    {
        Health--;
        if (Health <= 0)
        {
            // The health parameter is passed to the animator only on death, presumably to drive
            // the death animation.
            animator.SetInteger("health", Health);
            upTime = Time.realtimeSinceStartup;
            state = RobotBossState.Die;
        }
        else
        {
            Instantiate(beHurtParticle, transform.position + getHurtPos, transform.rotation);
            // Random.Range(1, 4) gives a hurt variant from 1 to 3.
            animator.SetInteger("hurtID", Random.Range(1, 4));
            animator.SetTrigger("hurtTrigger");

        }
    }

    public int Phase3Health = 6;

    //下次创建的子机器人
    public GameObject leftChild;
    public GameObject rightChild;
    public GameObject[] childRobots;

    //创建子机器人
    public void CreateChildRobots()
    {
        for(int i = 0; i < childPoses.Length; i++)
        {
            if(childRobots[i] == null)
            {
                Debug.LogWarning("CreateChildRobot : " + i);
                // Once phase two begins, Random.Range(0, 3) == 1 gives each refilled slot a
                // one-in-three chance of holding a bomb.
                if(updateTime > Phase2Duration && Random.Range(0, 3) == 1)
                {
                    childRobots[i] = Instantiate(ChildBombPrefabs[Random.Range(0, ChildBombPrefabs.Length)]) as GameObject;
                }
                else
                {
                    childRobots[i] = Instantiate(ChildPrefabs[Random.Range(0, ChildPrefabs.Length)]) as GameObject;
                }
                // The child is parented to the boss's parent, not the boss, and placed at its
                // slot's pose.
                childRobots[i].transform.parent = transform.parent;
                childRobots[i].transform.position = childPoses[i].position;
                childRobots[i].transform.rotation = childPoses[i].rotation;


                // The back-reference lets the child report to the boss, such as lowering enemyNum
                // when it reaches the boat.
                childRobots[i].GetComponent<ChildRobotCtrl>().robotBossCtrl = this;
            }

        }
    }


    //投出子机器人
    public void ThrowChildRobot(int dir)
    {
        if (childRobots[dir] != null)
        {

            // Counted before the throw so the WaitTap exit check sees it. UpdateInput decrements
            // it when the child is tapped.
            // ChildRobotCtrl decrements it when the child reaches the boat untapped.
            enemyNum++;
            Instantiate(throwChildParticle, childRobots[dir].transform.position + Vector3.up * 1.8f, childRobots[dir].transform.rotation);
            // Unparenting lets the thrown child move on its own, independent of the boss.
            childRobots[dir].transform.parent = null;
            childThrows[dir] = childRobots[dir].GetComponent<ChildRobotCtrl>();
            if (dir == 0) leftChildThrow = childThrows[dir];
            if (dir == 2) rightChildThrow = childThrows[dir];
            // Slots 0, 1 and 2 pass -1, 0 and 1. The flag becomes true once attackNum exceeds
            // phase2AttackNum, which is from the 11th attack with the default of 10.
            childThrows[dir].EnableMove(dir - 1, attackNum > phase2AttackNum);
            // Emptying the slot lets the next CreateChildRobots refill it.
            childRobots[dir] = null;
            
            if(throwChildSound != null && MusicManager.instance != null)
            {
                MusicManager.instance.Play(throwChildSound);
            }
        }
    }
    public void AttackLeft()
    {
        // There is a one-in-three chance to throw the middle child instead, but only if the middle
        // slot has never been thrown and is filled. Otherwise the left slot is thrown, which does
        // nothing if that slot is empty.
        if (Random.Range(1, 4) == 1)
        {
            if (childThrows[1] == null && childRobots[1] != null)
            {
                ThrowChildRobot(1);
                return;
            }
        }
        ThrowChildRobot(0);
    }
    


    public void AttackRight()
    {
        if (Random.Range(1, 4) == 1)
        {
            if (childThrows[1] == null && childRobots[1] != null)
            {
                ThrowChildRobot(1);
                return;
            }
        }
        ThrowChildRobot(2);
    }

    public void AttackMissle()
    {
        ChildRobotCtrl child = (Instantiate(MisslePrefab, missleBornTr.position, missleBornTr.transform.rotation) as GameObject).GetComponent<ChildRobotCtrl>();
        child.robotBossCtrl = this;
        // A missile is counted like a thrown child, so WaitTap waits for it too.
        enemyNum++;
        child.EnableMove(0, true);
    }
    void CreateMissle()
    {

    }

}

public class BossAction
{
    public int attackNum;
    public float attackCD;
    public float recoverTime;
    /// <summary>
    /// The action string has the form attackNum_attackCD_recoverTime, so "3_1.5_4" means three
    /// attacks, a 1.5 second cooldown and 4 seconds of recovery. Fewer than three parts throws an
    /// index error, and a non-numeric part throws a FormatException.
    /// </summary>
    public BossAction(string action)
    {
        string[] strs = action.Split('_');
        attackNum = int.Parse(strs[0]);
        attackCD = float.Parse(strs[1]);
        recoverTime = float.Parse(strs[2]);
    }
}
