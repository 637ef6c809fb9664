/*
 * OnEnable restores health and marks the obstacle as on the road. OnHurt subtracts damage and
 * calls OnDestroy at zero. That call acts once per activation: it sends a die event with
 * obstacleComp set, reports the spawn id as a GetObstacle target in level mode, and returns the
 * object to SpawnManager's pool.
 */
using UnityEngine;

/// <summary>
/// 障碍物：可被子弹、技能伤害（OnHurt），被打掉或被点击切掉时发出 MONSTER_DIE_EVENT 并离开跑道（回收进对象池）。
/// </summary>
public class ObstacleComponent : MonoBehaviour
{
    public TriggerResult triggerResult;
    public AIType aiType = AIType.普通;//NPC 如何对待它
    public SwipeDir moveDir = SwipeDir.None;//NPC 躲避它要滑动的方向
    public float health = 1;
    [HideInInspector]
    public Transform obstacleTrans;

    private float curHealth;
    private bool isOnRoad;

    void Awake()
    {
        obstacleTrans = transform;
    }

    void OnEnable()
    {
        curHealth = health;
        isOnRoad = true;
    }

    //引擎销毁物体时先调 OnDisable，所以下面的 OnDestroy 只对跑道上的障碍物生效
    void OnDisable()
    {
        isOnRoad = false;
    }

    public AIType GetAIType()
    {
        return aiType;
    }

    public int GetMoveDir()
    {
        return (int)moveDir;
    }

    public void OnHurt(float damage)
    {
        curHealth -= damage;
        if (curHealth <= 0)
            OnDestroy();
    }

    /// <summary>
    /// 被消灭（点击切掉也直接调用它）
    /// </summary>
    public void OnDestroy()
    {
        if (!isOnRoad)
            return;
        // Cleared before anything else, so a second hit arriving during this call returns at once.
        isOnRoad = false;
        MonsterDieEvent e = new MonsterDieEvent();
        e.obstacleComp = this;
        GameEventDispatcher.dispatcherEvent(this, e);
        if (GameControl.Instance.isLevelMode)
            LevelModelManager.Instance.CompareTarget(LevelType.GetObstacle, GetComponent<SpawnBase>().spawnID);
        SpawnManager.Instance.AddObjectToPool(gameObject);
    }
}
