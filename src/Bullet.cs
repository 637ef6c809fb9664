/*
 * Moves a pooled bullet each frame, either straight along its forward or homing on a target. A
 * homing bullet with no target flies straight. On a hit it sends OnHurt with its damage, spawns an
 * explosion that is destroyed after 0.6 seconds, and hands itself back to SpawnManager's pool.
 * Awake fixes the raycast layer from owner, and OnEnable resets the state that a reused bullet
 * carries over. When PlayerControl enables attributes, damage comes from the player's stats.
 */
using UnityEngine;

/// <summary>
/// 子弹
/// </summary>
public class Bullet : MonoBehaviour
{
    [HideInInspector]
    public Transform self;
    //运动类型
    public BulletType type;

    //层级
    private int enemyLayer;

    public BulletOwner owner;
    #region 数值设计

    public float speed = 50;//子弹速度
    public float damage = 1;//伤害
    public float range = 30;//屏幕范围
    public float ignoreDis = 5;//子弹在一定距离不检测碰撞
    public float rayDis = 2;//射线检测
    #endregion
    public Transform target;//目标，为跟踪导弹使用


    Vector3 moveDirect;//初始方向
    public GameObject exploreEffect;//爆炸效果
    Vector3 startPos;//初始位置

    RaycastHit hitInfo;
    float moveDis;//运动的距离
    [HideInInspector]
    public Vector3 targetPos;

    bool isCrit;
    private void Awake()
    {
        self = transform;
        switch (owner)
        {
            case BulletOwner.玩家:
                // The shift turns a layer index into a bitmask for Physics.Raycast. If owner
                // matches neither case, enemyLayer stays 0 and the ray hits nothing.
                enemyLayer = 1 << LayerMask.NameToLayer("Obstacle");
                break;
            case BulletOwner.怪物:
                enemyLayer = 1 << LayerMask.NameToLayer("Player");
                break;
        }
    }

    /// <summary>
    /// Records the start position and the current forward, and restarts the travelled distance, so
    /// the bullet must already be placed and aimed when this is called.
    /// </summary>
    public void Init(Vector3 targetPos)
    {
        moveDis = 0;
        //初始化初始速度向量
        this.targetPos = targetPos;
        startPos = self.position;
        moveDirect = self.forward;
    }

    /// <summary>
    /// 对象池调用
    /// </summary>
    void OnEnable()
    {
        // This is reset here as well as in Init, so a bullet taken from the pool measures range
        // from where it restarts.
        moveDis = 0;
        if (type == BulletType.跟踪导弹)
        {
            // The target is cleared first so a reused missile doesn't keep chasing its previous
            // target when no monster is found.
            target = null;
            if (MonsterManager.Instance.GetNearestMonster() != null)
                target = MonsterManager.Instance.GetNearestMonster().monsterTrans;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        switch (type)
        {
            case BulletType.直线:
                LineMove();
                break;
            case BulletType.跟踪导弹:
                FollowTarget();
                break;

        }
    }

    /// <summary>
    /// 直线运动
    /// </summary>
    private void LineMove()
    {
        // Distance is accumulated per frame. With speed 50 and range 30, the bullet is pooled
        // after about 0.6 seconds of flight.
        moveDis += speed * Time.deltaTime;
        //运动到指定范围也要进入对象池
        if (moveDis > range)
            SpawnManager.Instance.AddObjectToPool(gameObject);
        else
        {
            //向目标方向移动
            self.Translate(self.forward * speed * Time.deltaTime, Space.World);

            //检测到碰撞
            if (Physics.Raycast(self.position, self.forward, out hitInfo, rayDis, enemyLayer))
            {
                if (PlayerControl.Instance.isUseAttribute)
                {
                    // isCrit is passed by reference so the damage popup below can show whether
                    // this hit was critical.
                    damage = PlayerControl.Instance.playerAttribute.GetAttackDamage(ref isCrit);
                }

                //对的对象进行伤害
                hitInfo.transform.SendMessageUpwards("OnHurt", damage, SendMessageOptions.DontRequireReceiver);
                // The cast truncates, so a damage of 2.7 shows as 2.
                if(LTUIInterface.instance != null)LTUIInterface.instance.ShowBulletDamage((int)damage, hitInfo.point, isCrit,null);
                //生成爆炸效果，0.6秒后删除
                Object.Destroy(Instantiate(exploreEffect, hitInfo.point, hitInfo.transform.rotation), 0.6f);
                //角色进入对象池
                SpawnManager.Instance.AddObjectToPool(gameObject);
            }
        }
    }
    /// <summary>
    /// OnEnable picks the nearest monster for homing bullets, so call this after enabling or the
    /// choice is overwritten.
    /// </summary>
    public void SetTarget(Transform trans)
    {
        target = trans;
    }
    //跟踪导弹追踪目标
    private void FollowTarget()
    {
        if (target != null)
        {
            // The direction is recomputed every frame, so the missile curves after a moving
            // target.
            moveDirect = (target.position - self.position).normalized;
            self.Translate(moveDirect * speed * Time.deltaTime, Space.World);

            //目标位置
            if ((target.position - self.position).sqrMagnitude < 1f)
            {
                if (PlayerControl.Instance.isUseAttribute)
                    damage = PlayerControl.Instance.playerAttribute.GetAttackDamage(ref isCrit);
                //对的对象进行伤害
                target.SendMessageUpwards("OnHurt", damage, SendMessageOptions.DontRequireReceiver);
                //生成爆炸效果，0.6秒后删除
                Object.Destroy(Instantiate(exploreEffect, target.position, target.rotation), 0.6f);
                //角色进入对象池
                SpawnManager.Instance.AddObjectToPool(gameObject);
            }
        }
        else
        {
            //找不到目标就直线运动
            LineMove();
        }
    }
}
