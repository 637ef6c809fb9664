/*
 * Throws a collectible in an arc to a target point. MoveTo fixes a horizontal direction and solves
 * the upward speed needed to land after moveTime. Update then steps the flight under gravity each
 * frame. The collider is off in flight and returns on arrival or when moveTime runs out, and the
 * object is destroyed destroyTime seconds after launch.
 */
using UnityEngine;

/// <summary>
/// 收集物弹射效果
/// </summary>
public class MoveToTarget : MonoBehaviour
{
    public float gravity = 120;  //重力加速度
    private float bounceSpeedY = 15;
    public float speed = 50;
    public float destroyTime = 3;   //物品多久销毁
    private float moveTime = 0;//运动时间
    private bool isMove = false;//物品是否发射
    private float time = 0;

    private Vector3 target;
    private Transform Self;
    private Vector3 moveDir;
    private Vector3 bounceDirection;

    public void Awake()
    {
        Self = transform;
    }

    public void MoveTo(Vector3 pos)
    {
        target = pos;
        bounceDirection = target - Self.position;
        // Flattened so speed is purely horizontal; all vertical motion comes from bounceSpeedY.
        bounceDirection.y = 0;
        bounceDirection = bounceDirection.normalized;
        isMove = true;

        //计算弹力
        bounceSpeedY = GetBounceSpeedY(Self.position, target, speed, gravity);
        Debug.Log("bounceSpeedY:" + bounceSpeedY);
        collider.enabled = false;
        Destroy(gameObject, destroyTime);
    }

    public void Update()
    {
        if (isMove && time < moveTime)
        {
            time += Time.deltaTime;
            Bounce();
            if (time >= moveTime)
            {
                collider.enabled = true;   
            }
        }
    }

    public void Bounce()
    {
        bounceSpeedY -= gravity * Time.deltaTime;

        moveDir = bounceDirection * speed;
        moveDir.y += bounceSpeedY;

        // Snaps to the target when this frame's step would overshoot it, comparing squared lengths
        // to avoid a square root.
        if ((target - Self.position).sqrMagnitude < (moveDir * Time.deltaTime).sqrMagnitude)
        {
            Self.position = target;
            collider.enabled = true;
        }
        else
        {
            Self.Translate(moveDir * Time.deltaTime, Space.World);
        }
    }

    /// <summary>
    /// 获取向上弹力
    /// </summary>
    /// <param name="start">开始位置</param>
    /// <param name="target">目标位置</param>
    /// <param name="speed">初速度</param>
    /// <param name="gravity">重力</param>
    /// <returns></returns>
    float GetBounceSpeedY(Vector3 start, Vector3 target, float speed, float gravity)
    {
        if (speed > 5)
        {
            Vector3 from = start;

            //第一步：计算出上抛飞行时间
            moveTime = Vector3.Dot(target - from, (new Vector3(target.x, 0, target.z) - new Vector3(from.x, 0, from.z)).normalized) / speed;
            float upTime = moveTime;
            float dy = target.y - from.y;

            // Solves dy = v·t − g·t²/2 for v. With g 120, t 1 and dy 0, the launch speed is 60.
            return gravity * upTime * 0.5f + dy / upTime;
        }

        return 0;
    }
}
