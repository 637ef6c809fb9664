/*
 * Character controller for an NPC that starts ahead of the player. Init wires the model controller
 * and the required NPCRoadChecker. Update asks the checker to scan the lanes on each running
 * frame, and the checker calls back into HandleControl with swipes. UpdateLate detects the moment
 * the player passes the NPC and reports the catch once. The action overrides only dispatch
 * animator events with this NPC as sender.
 */
using UnityEngine;

/// <summary>
/// NPC 角色控制
/// </summary>
[RequireComponent(typeof(NPCRoadChecker))]
public class NPCControl : CharacterControl
{
    NPCRoadChecker roadChecker = null;
    PlayerModelController npcModelCtrl; // 玩家模型控制
    public GameObject npcModel; // 模型

    [HideInInspector]
    public int npcModelId = 0; // NPC 模型ID
    private float dis2Player; // 与玩家的距离
    private bool isCatch = false;

    public override void Init()
    {
        base.Init();
        isCatch = false;
        if (npcModel != null)
            npcModelCtrl = npcModel.GetComponent<PlayerModelController>();
        // Init passes true for a model already assigned, while createNpcModel passes false for a
        // model loaded from Resources.
        if (npcModelCtrl != null) npcModelCtrl.Init(this, true);
        roadChecker = GetComponent<NPCRoadChecker>();
        roadChecker.npcCtrl = this;
        roadChecker.Init();
        Debug.Log("NpcControl is Init.");
    }

    private void createNpcModel()
    {
        // Model ids are zero-based but resource names start at 1, so npcModelId 0 loads Npc/Npc_1.
        npcModel = Instantiate(Resources.Load("Npc/Npc_" + (npcModelId + 1), typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        npcModel.transform.parent = transform;
        npcModel.transform.localPosition = Vector3.zero;
        npcModel.transform.localRotation = Quaternion.identity;
        npcModelCtrl = npcModel.GetComponent<PlayerModelController>();
        if (npcModelCtrl != null) npcModelCtrl.Init(this, false);
        Resources.UnloadUnusedAssets();
    }

    public override void UpdateLate()
    {
        if (Master.GameState == GameState.Running)
        {
            if (characterState != null)
            {
                characterState.UpdateLate();
            }
            if (!isCatch)
            {
                // This is the player's position in the NPC's local space. Positive z means the
                // player has moved past the NPC's front.
                dis2Player = trans.InverseTransformPoint(PlayerControl.Instance.trans.position).z;
                if (dis2Player > 0)
                {
                    // isCatch makes the catch report and the stat write happen once per Init.
                    isCatch = true;
                    NPCManager.Instance.CatchByPlayer();
                    GameDataManager.setVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
                }
            }
            // After the catch, dis2Player keeps its value from the passing frame, so the UI shows
            // that frozen distance. The value is negated, so an NPC lead appears as a positive
            // number.
            if (LTUIInterface.instance != null)
                LTUIInterface.instance.SetEnemyPosition((int)(-dis2Player));
        }
    }

    public bool IsCatch { get { return isCatch; } }

    /// <summary>
    /// 刷新操作
    /// </summary>
    public void Update()
    {
        // The NPC only moves while it is less than 100 units ahead of the player in world z, but
        // road checking runs on every running frame.
        if (Master.IsGameRun)
        {
            // 移动
            if (characterState != null && trans.position.z < PlayerControl.Instance.trans.position.z + 100f)
                characterState.Move();
            roadChecker.checkRoadObstacle();
        }
    }

    /// <summary>
    /// 执行移动
    /// </summary>
    public void HandleControl(SwipeDir swipeDir)
    {
        if (characterState != null)
        {
            characterState.HandleSwipe(swipeDir);
        }
    }

    /// <summary>
    /// 跳
    /// </summary>
    public override void OnJump()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Jump, 0));
    }

    /// <summary>
    /// 滚
    /// </summary>
    public override void OnRoll()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Roll, 0));
    }

    /// <summary>
    /// 左
    /// </summary>
    public override void OnTurnLeft(bool isTurnBack)
    {
        // isTurnBack is sent as 1 or 0 in the event's value.
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Turn_Left, isTurnBack ? 1 : 0));
    }

    /// <summary>
    /// 右
    /// </summary>
    public override void OnTurnRight(bool isTurnBack)
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Turn_Right, isTurnBack ? 1 : 0));
    }

    /// <summary>
    /// 跳
    /// </summary>
    public override void OnBounceJump()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.HighJump, 0));
    }

    /// <summary>
    /// 落地
    /// </summary>
    public override void OnGround()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Fall_To_Ground, 0));
    }

    /// <summary>
    /// 受伤
    /// </summary>
    public override void OnHurt()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Hurt, 0));
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public override void OnDead()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Dead, 0));
    }
}
