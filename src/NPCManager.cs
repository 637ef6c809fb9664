/*
 * A lazily found singleton that prepares and spawns the NPC. One Init overload takes the show
 * distance and prefab from level info. The other reads the NPC id and score from saved data and
 * loads the prefab from Resources. Logic spawns the NPC once the run distance nears the show
 * distance, while ActivityLogic instead reports a catch once the run score passes npcScore. isShow
 * limits each path to one occurrence until Init(LevelInfo) clears it.
 */
using UnityEngine;

/// <summary>
/// npc管理器
/// </summary>
public class NPCManager : MonoBehaviour
{
    private static NPCManager instance;
    public static string NPC_PREFAB_PATH = "NPC/NPC_"; // npc prefab资源路径

    public float NPCshowDistance = 200.0f; // 开始出现npc的距离
    public GameObject NPCPrefab; // NPC 预制体
    public float NPCForwardDistance = 60; // NPC提前出现的距离

    public GameObject npcObj; // npc实例
    private bool isShow;
    public NPCControl npcControl;
    private int layerMask;

    public float npcScore; // NPC添加的分数
    public int npcID;

    private Vector3 pos;
    private RaycastHit hitInfo;

    public static NPCManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<NPCManager>();

            return instance;
        }
    }

    /// <summary>
    /// 初始化NPC
    /// </summary>
    public void Init(LevelInfo levelInfo)
    {
        isShow = false;
		NPCshowDistance = levelInfo.npcShowDistance;
        if(levelInfo.prefab != null)
            NPCPrefab = levelInfo.prefab;
        if (npcObj)
        {
            GameObject.Destroy(npcObj);
        }
        layerMask = 1 << LayerMask.NameToLayer("Ground");
    }

    /// <summary>
    /// 设置NPC ID，以用于提前分配内存
    /// </summary>
    public void Init()
    {
        // Saved ids from 100 up map to npcID values from 0, and the result is clamped at 0. The
        // prefab name adds 1, so a saved 102 gives npcID 2 and loads NPC/NPC_3.
        npcID = GameDataManager.getVali(G_DataType.NPC_ID, false) - 100; // 第一个是玩家
        int savedScore = GameDataManager.getVali(G_DataType.NPC_SCORE, false);
        Debug.Log("NPCManager Init : NPCID : " + npcID + " NPCScore : " + npcScore);
        npcID = npcID >= 0 ? npcID : 0;
        // A saved score of 0 or less keeps the npcScore set in the inspector.
        npcScore = savedScore > 0 ? savedScore : npcScore;
        NPCPrefab = Resources.Load(NPC_PREFAB_PATH + (npcID + 1)) as GameObject;
        Resources.UnloadUnusedAssets();
        layerMask = 1 << LayerMask.NameToLayer("Ground");
    }

    /// <summary>
    /// 生成NPC
    /// </summary>
    public void Logic()
    {
        if (!isShow)
        {
            // With show distance 200 and forward distance 60, spawning starts once the run
            // distance exceeds 140.
            if (DynamicData.RunDistance > NPCshowDistance - NPCForwardDistance)
            {
                CreateNPC();
            }
        }
    }

    public void ActivityLogic()
    {
        if (!isShow)
        {
            if (DynamicData.RunScore > npcScore)
            {
                isShow = true;
                CatchByPlayer();
            }
        }
    }

    private void CreateNPC()
    {
        if (GroundManager.Instance.curGround != null && GroundManager.Instance.GetLastTrackInfo() != null)
        {
            isShow = true;
            // The spawn point is 80 units along the current ground's start direction. A downward
            // ray from 100 units above snaps it to the Ground layer, and the instance is then
            // raised 1 unit.
            pos = PlayerControl.Instance.trans.position + GroundManager.Instance.curGround.StartPoint.forward.normalized * 80f;
            if (Physics.Raycast(pos + Vector3.up * 100, -Vector3.up, out hitInfo, 1000.0f, layerMask))
            {
                pos = hitInfo.point;
            }

            npcObj = Instantiate(NPCPrefab, pos + Vector3.up, Quaternion.identity) as GameObject;
            npcControl = npcObj.GetComponent<NPCControl>();
        }
    }

    /// <summary>
    /// 玩家抓到NPC
    /// </summary>
    public void CatchByPlayer()
    {
        if (ActivityManager.Instance != null && ActivityManager.Instance.IsGameMode(GameModel.NPC))
            ActivityManager.Instance.PlayerCatchNPC(npcID);
    }
}
