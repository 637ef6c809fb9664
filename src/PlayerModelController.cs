/*
 * Sits on a character model. Init links it to the owner's playerModelCtrl and caches the Animator.
 * The driving and flying methods fire Animator triggers by name, and two animation-event methods
 * pass the start and end of the skill animation to SkillManager's skill control.
 */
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
        // PlayerAnimCtrl reaches the Animator through this link, so its animator events are
        // dropped until Init has run.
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

    // Use_Skill 动作的动画事件发到模型上，交给主角的技能控制
    public void onSkillStartAniStart()
    {
        SkillManager.Instance.skillControl.onSkillStartAniStart();
    }

    public void onSkillStartAniOver()
    {
        SkillManager.Instance.skillControl.onSkillStartAniOver();
    }

    // 没有 Animator 的模型（静态网格）不播动作
    private void SetTrigger(string trigger)
    {
        if (animator != null)
            animator.SetTrigger(trigger);
    }
}
