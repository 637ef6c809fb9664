/*
 * init stores the owner and Animator and sets rollTime to rollDuration, so nothing moves until
 * playPetRollAroundPlayer sets the timer to zero. Update then swings the pet once around the
 * owner's vertical axis over rollDuration seconds.
 */
using UnityEngine;

/// <summary>
/// 宠物模型控制：出场时绕主角转一圈，技能结束回到待机。
/// </summary>
public class PetModelController : MonoBehaviour {
    public float rollDuration = 1f;     // 绕一圈的时间
    private float rollTime;
    private CharacterControl owner;
    private Animator animator;

    public void init(CharacterControl _owner)
    {
        owner = _owner;
        animator = GetComponent<Animator>();
        rollTime = rollDuration;
    }

    public void playPetRollAroundPlayer()
    {
        rollTime = 0f;
    }

    public void onSkillEnd()
    {
        if (animator != null)
            animator.SetTrigger(AnimatorEventType.Pet_Idle.ToString());
    }

    void Update()
    {
        if (rollTime < rollDuration)
        {
            rollTime += Time.deltaTime;
            // 在宠物容器的空间里绕主角的竖轴转，转满一圈回到原位
            Vector3 center = transform.parent.InverseTransformPoint(owner.trans.position);
            float angle = 360f * Mathf.Min(rollTime / rollDuration, 1f);
            // Rotates the parent's origin about the owner: with the owner at local (1, 0, 0),
            // angle 0 gives (0, 0, 0) and 180 gives (2, 0, 0).
            transform.localPosition = center + Quaternion.Euler(0f, angle, 0f) * (-center);
        }
    }
}
