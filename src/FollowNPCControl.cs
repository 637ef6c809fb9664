/*
 * Feeds UpdateMove a gap taken from distanceCurve plus an extra offset that eases toward a target.
 * Init subscribes two dispatcher events. A player acceleration event sets the target to
 * accDistance, or back to zero when acceleration ends. Each distance-decrease event adds its
 * amount to the target. OnUpdate advances the curve time and passes the sum on, and OnDestroy
 * unsubscribes both handlers.
 */
using UnityEngine;

/// <summary>
/// follow NPC控制
/// </summary>
public class FollowNPCControl : CommonMoveCtrl
{
    /// <summary>
    /// 玩家加速直接拉近的距离值
    /// </summary>
    public float accDistance; // 加速直接拉近的距离值
    public float distanceChangeSpeed = 0.5f;  // 距离变化速度
    private float curDistance = 0.0f; // 当前靠近的距离
    private float targetDistance = 0.0f; // 目标靠近距离

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        GameEventDispatcher.addListener("DECREASE_NPC_DISTANCE_EVT", OnDecreaseNPCDistanceEvent);
        GameEventDispatcher.addListener("CHARACTER_ACC_EVT", OnCharacterAcc);
    }

    private void OnCharacterAcc(object obj, GameEvent evt)
    {
        if ((evt as CharacterAccEvent).characterCtrl.IsPlayer)
        {
            if ((evt as CharacterAccEvent).isAcc)
            {
                targetDistance = accDistance;
            }
            else
            {
                targetDistance = 0;
            }
        }
    }

    private void OnDecreaseNPCDistanceEvent(object obj, GameEvent evt)
    {
        if ((evt as DecreaseNPCDistanceEvent) != null)
        {
            // Decrease amounts accumulate, so the target grows with each event until the next
            // player acceleration event overwrites it.
            targetDistance += (evt as DecreaseNPCDistanceEvent).descreaseDis;
        }
    }

    public override void OnUpdate()
    {
        if (Master.IsGameRun)
        {
            if (adjustSpeed > 0)
            {
                disTime += Time.deltaTime;
                normalDistance = distanceCurve.Evaluate(disTime);
                // Covers a fraction deltaTime*distanceChangeSpeed of the remaining gap each frame.
                // With speed 0.5 at 60 fps, moving from 0 toward 10, the first step is about
                // 0.083.
                curDistance = Mathf.Lerp(curDistance, targetDistance, Time.deltaTime * distanceChangeSpeed);
                UpdateMove(normalDistance + curDistance, 1);
            }
        }
    }

    public void OnDestroy()
    {
        GameEventDispatcher.removeListener("DECREASE_NPC_DISTANCE_EVT", OnDecreaseNPCDistanceEvent);
        GameEventDispatcher.removeListener("CHARACTER_ACC_EVT", OnCharacterAcc);
    }

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.collider.gameObject.tag == "Player")
		{
			GameEventDispatcher.dispatcherEvent(this, new CharacterGetHurtEvent(10, true));
		}
	}
}
