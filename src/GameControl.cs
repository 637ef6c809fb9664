/*
 * Starts a run scene through a chain of callbacks. Player attributes and flags are initialised
 * first, then the player model is built, then the ground is laid, then the opening animation
 * plays, and StartGame puts the game into the running state.
 */
using UnityEngine;

/// <summary>
/// 游戏场景入口：建主角、铺路、播开场动画，然后开跑。
/// </summary>
public class GameControl : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so GroundManager.Init, which runs later from the player-created callback, can
    /// read isLevelMode through it.
    /// </summary>
    public static GameControl Instance;

    // 关卡模式的值由关卡选择写在 Master 上，这里只是另一个名字
    public bool isLevelMode
    {
        get { return Master.isLevelMode; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        PlayerControl.Instance.playerAttribute.Init();
        if (PlayerFlags.instance != null)
            PlayerFlags.instance.Init();
        PlayerControl.Instance.playerContainer.Init(OnPlayerCreated);
    }

    // 主角模型建好后再铺路，路铺好后播开场动画
    private void OnPlayerCreated()
    {
        GroundManager.Instance.Init(OnGroundLoaded);
    }

    // 游戏场景总有开场动画，动画结束时调 StartGame
    private void OnGroundLoaded()
    {
        StartCGCtrl.Instance.SetStartScene(GroundManager.Instance.SceneID);
        StartCGCtrl.Instance.StartCG();
    }

    public void StartGame()
    {
        Master.SetState(GameState.Running);
        // 静态数据跨场景保留，每局开始清零
        DynamicData.RunDistance = 0f;
        DynamicData.RunScore = 0f;
        DynamicData.RunTime = 0f;
        DynamicData.UsePropTime = 0f;
        GameDataManager.setVal(G_DataType.EVT_CurrentResurrectionCoidCost, 0);//本局复活次数
        // LevelModelManager's sceneMapCount was already set by GroundManager.Init before the
        // opening animation, so Initialize can use it here.
        if (isLevelMode)
            LevelModelManager.Instance.Initialize();
        if (ActivityManager.Instance != null && ActivityManager.Instance.IsGameMode(GameModel.NPC))
            NPCManager.Instance.Init();
    }
}
