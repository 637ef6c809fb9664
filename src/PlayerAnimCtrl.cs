using UnityEngine;

/// <summary>
/// Listens to Player_Animator_Evt for its character (and to the sender-less Need_Pet for the
/// player) and drives the model's Animator: the event's integer goes to "iParam", then the
/// trigger named after the event type fires.
/// </summary>
public class PlayerAnimCtrl : MonoBehaviour
{
    private CharacterControl ctrl;

    void Start()
    {
        ctrl = GetComponent<CharacterControl>();
        GameEventDispatcher.addListener(AnimatorEvent.Name, OnAnimatorEvent);
    }

    void OnDestroy()
    {
        GameEventDispatcher.removeListener(AnimatorEvent.Name, OnAnimatorEvent);
    }

    private void OnAnimatorEvent(object sender, GameEvent evt)
    {
        AnimatorEvent e = evt as AnimatorEvent;
        if (sender == (object)ctrl || (sender == null && e.eventType == AnimatorEventType.Need_Pet && ctrl.IsPlayer))
        {
            Animator anim = GetAnimator();
            if (anim == null) return;
            anim.SetInteger("iParam", e.param);
            anim.SetTrigger(e.eventType.ToString());
        }
    }

    // 模型由 ShipsControl 稍后创建，创建前没有 Animator
    private Animator GetAnimator()
    {
        return ctrl.playerModelCtrl != null ? ctrl.playerModelCtrl.animator : null;
    }

    // 开场动画的姿势
    public void PlayStartAnim()
    {
        SetTrigger("StartAnim");
    }

    // 回到跑动循环，清掉滚动循环和蹲下
    public void Reset()
    {
        SetTrigger("Reset");
    }

    // 炮台模式蹲下
    public void PlayHunkerAnim()
    {
        SetTrigger("Hunker");
    }

    private void SetTrigger(string trigger)
    {
        Animator anim = GetAnimator();
        if (anim != null)
            anim.SetTrigger(trigger);
    }
}
