using UnityEngine;

/// <summary>
/// 角色模型（Players/Player_N 预设和 NPC 模型）上的控制器，切换骑乘、飞船、宠物载飞的动作。
/// </summary>
public class PlayerModelController : MonoBehaviour {
    [HideInInspector]
    public Animator animator;

    // preset: 模型本来就在预设里（true）还是刚创建的（false），两种都一样处理
    public void Init(CharacterControl owner, bool preset)
    {
        owner.playerModelCtrl = this;
        animator = GetComponent<Animator>();
    }

    public void startDriver()
    {
        SetTrigger("StartDriver");
    }

    public void endDriver()
    {
        SetTrigger("EndDriver");
    }

    public void startDriveAirShip()
    {
        SetTrigger("DriveAirShip");
    }

    public void startFlyByPet()
    {
        SetTrigger("FlyByPet");
    }

    // 没有 Animator 的模型（静态网格）不播动作
    private void SetTrigger(string trigger)
    {
        if (animator != null)
            animator.SetTrigger(trigger);
    }
}
