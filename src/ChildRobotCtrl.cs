/*
 * After EnableMove it flies each frame toward a point height above the player, moved sideways to
 * the chosen lane relative to the player's current track, so it follows lane changes. On arrival
 * it lowers the boss's enemy count and destroys itself.
 */
using UnityEngine;

/// <summary>
/// boss手里的子机器人（炸弹、导弹同样）：扔出后飞向玩家的某条跑道，被点中就死亡。
/// </summary>
public class ChildRobotCtrl : MonoBehaviour
{
    public RobotBossCtrl robotBossCtrl;
    public float speed = 20f;       // 飞行速度
    public float fastSpeed = 30f;   // 快速飞行速度
    public float height = 1f;       // 目标点离玩家的高度

    int lane;                       // -1..1
    float curSpeed;
    bool isMove;

    public void EnableMove(int lane, bool fast)
    {
        this.lane = lane;
        curSpeed = fast ? fastSpeed : speed;
        isMove = true;
        // 扔出后boss放慢时间，等玩家点击
        robotBossCtrl.state = RobotBossCtrl.RobotBossState.MoveToPlayer;
    }

    void Update()
    {
        if (!isMove)
            return;
        PlayerControl player = PlayerControl.Instance;
        // 玩家所在处的第 lane 条跑道
        Vector3 target = player.trans.position + player.trans.right * (lane - player.character.trackId) * player.roadWidth + Vector3.up * height;
        Vector3 dir = target - transform.position;
        float step = curSpeed * Time.deltaTime;
        // It counts as arrived once the remaining distance fits in this frame's step, so it never
        // overshoots.
        if (dir.magnitude <= step)
        {
            robotBossCtrl.enemyNum--;  // 没被点中，飞到玩家处消失，不再等玩家点击
            Die();
        }
        else
            transform.position += dir.normalized * step;
    }

    public void Die()
    {
        Destroy(gameObject);
    }
}
