/*
 * At Start it finds the RobotBossCtrl among its children and passes itself to Init, so the robot
 * reads the phase values and attack rhythm from here; Die ends the fight.
 */
using UnityEngine;

/// <summary>
/// Boss关：机器人boss的阶段参数和攻击节奏，开场开始战斗，boss死亡后结束战斗。
/// </summary>
public class BossCtrl : MonoBehaviour
{
    public float Phase2MaxCD = 2, Phase2MinCD = 0.8f, Phase2RecoverSpeed = 0.05f, Phase2Duration = 20;
    public int Phase2health = 30, Phase3Health = 6;
    // 攻击节奏，每项 "attackNum_attackCD_recoverTime"，轮流使用
    public string[] actions = { "3_2_3" };

    RobotBossCtrl robotBoss;

    void Start()
    {
        robotBoss = GetComponentInChildren<RobotBossCtrl>();
        robotBoss.Init(this);
    }

    // boss死亡动画播完后调用一次
    public void Die()
    {
        // 杀boss关卡的进度和杀怪一样记在 LEVEL_KILLNUM_NUM
        if (GameControl.Instance.isLevelMode && LevelModelManager.Instance.CompareTarget(LevelType.KillBoss))
            GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
        if (PlayerFlags.instance != null)
            PlayerFlags.instance.beatBossCount++;
        // The robot's object is hidden, not destroyed, so robotBoss still refers to it afterwards.
        robotBoss.gameObject.SetActive(false);
    }
}
