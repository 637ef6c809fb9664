/*
 * Forwards gameplay calls to UI panels by panel name through UIManager. Most calls invoke a named
 * function on GameRunPanel or ModelLevelGamePanel with at most one argument; the resurrect and pet
 * trial calls open whole panels instead. The component sets itself as the static instance in
 * Awake, so it must be awake before gameplay code calls it.
 */
using UnityEngine;

/// <summary>
/// 游戏逻辑到局内界面的接口：显示界面或把数据发给界面（经 UIManager）。
/// 几个数值一起发时用 "a_b_c" 字符串，和 PlayBingGanAni 一样。
/// </summary>
public class LTUIInterface : MonoBehaviour {
    public static LTUIInterface instance;

    void Awake()
    {
        instance = this;
    }

    //当前角色的属性
    public RolePropertyValues GetRolePropertyValue()
    {
        return RoleManager.instance.GetRolePropertyValues();
    }

    public void HideSkillBtn()
    {
        UIManager.instance.CallPanelFunction("GameRunPanel", "HideSkillBtn", null);
    }

    //召唤飞船按钮（此时游戏已暂停）
    public void ShowDriverButton()
    {
        UIManager.instance.CallPanelFunction("GameRunPanel", "ShowDriverButton", null);
    }

    //付费复活界面，只显示界面，复活由界面的购买完成
    public void ShowResurrect()
    {
        UIManager.instance.ShowPanel("ResurrectPanel", 0);
    }

    //宠物试用界面
    public void ShowTestPetPanel()
    {
        UIManager.instance.ShowPanel("TestPetPanel", 0);
    }

    public void ShowElectricCollectAni(int id, int num)
    {
        // Example: id 2 with num 5 is sent as "2_5".
        UIManager.instance.CallPanelFunction("GameRunPanel", "ShowElectricCollectAni", id + "_" + num);
    }

    //伤害数字，显示在世界坐标 pos 处
    public void ShowBulletDamage(int damage, Vector3 pos, bool isCrit, Object target)
    {
        // target is not passed on; damage, position and crit flag travel as one object array
        // instead of a joined string.
        UIManager.instance.CallPanelFunction("GameRunPanel", "ShowBulletDamage", new object[] { damage, pos, isCrit });
    }

    //第 wave 波（共 waves 波），本波 waveMonsters 个怪
    public void ShowTowerAlert(int wave, int waveMonsters, int waves)
    {
        // Example: wave 2 with 4 monsters out of 5 waves is sent as "2_4_5".
        UIManager.instance.CallPanelFunction("GameRunPanel", "ShowTowerAlert", wave + "_" + waveMonsters + "_" + waves);
    }

    //炮台模式的界面
    public void ChangeTowerUIModel()
    {
        UIManager.instance.CallPanelFunction("GameRunPanel", "ChangeTowerUIModel", null);
    }

    public void SetIsShowCross(bool isShow)
    {
        // The bool is passed as is, not as a string.
        UIManager.instance.CallPanelFunction("GameRunPanel", "SetIsShowCross", isShow);
    }

    //1 右手，2 左手：开始这只手的冷却
    public void TapClickItem(int hand)
    {
        UIManager.instance.CallPanelFunction("GameRunPanel", "TapClickItem", hand);
    }

    //关卡目标切换
    public void ChangeTarget()
    {
        UIManager.instance.CallPanelFunction("ModelLevelGamePanel", "ChangeTarget", null);
    }

    //与 NPC 的距离
    public void SetEnemyPosition(int dis)
    {
        // The distance is passed as an int, not as a string.
        UIManager.instance.CallPanelFunction("ModelLevelGamePanel", "SetEnemyPosition", dis);
    }
}
