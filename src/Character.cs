/*
 * Plain state for one character, filled in by CharacterControl.Init with its controller, skill
 * control and health.
 */
using UnityEngine;

/// <summary>
/// 角色的状态数据：跑道、技能标志、飞行参数、复活点。CharacterControl.Init 负责连线。
/// </summary>
public class Character : MonoBehaviour
{
    [HideInInspector]
    public CharacterControl playerCtrl;
    [HideInInspector]
    public SkillControl skillCtrl;
    [HideInInspector]
    public Healthy healthy;

    public float trackId = 0; // 跑道 -1..1

    public bool isBounce, isDead, isDieByTrigger, isFly, isGrowUp, isInvicinble, isJump, isMagnet;
    public bool isRide, isRoll, isRollLoop, isRunBack, isShield, isSpeedUp;

    public float flyHeight, flySpeed, flySpeedMultiplier;

    public Vector3 rescurrectPoint;

    // 边上的跑道不再往外换
    public void ChangeTrack(int dir)
    {
        // The clamp keeps the lane within -1..1: from trackId 1, ChangeTrack(1) stays at 1.
        trackId = Mathf.Clamp(trackId + dir, -1, 1);
    }
}
