/*
 * Spawns pooled monsters at spawnPoint. Init must set the target and zero the counters first.
 * After that, each Update adds frame time, and once interval has passed it takes one monster from
 * SpawnManager, places it, gives it the target, activates it and registers it with MonsterManager.
 * IsFinish becomes true after maxNum spawns.
 */
using System;
using UnityEngine;

/// <summary>
/// 怪物生成器：每隔 interval 秒从对象池生成一只怪物，共 maxNum 只（由 MonsterGneratorConfig 调用 Update）。
/// </summary>
[Serializable]
public class MonsterGenerator
{
    public int spawnID;//SpawnType.怪物 中的编号
    public int maxNum = 3;
    public float interval = 1.0f;
    public Transform spawnPoint;

    private Transform target;
    private int spawnNum;
    private float time;

    public void Init(Transform target)
    {
        this.target = target;
        spawnNum = 0;
        time = 0;
    }

    public bool IsFinish
    {
        get { return spawnNum >= maxNum; }
    }

    public void Update()
    {
        time += Time.deltaTime;
        if (time < interval)
            return;
        // The timer is set to zero rather than reduced by interval, so the overshoot from each
        // frame is dropped.
        time = 0;
        spawnNum++;
        GameObject go = SpawnManager.Instance.GetSpawnObject(SpawnType.怪物, spawnID);
        go.transform.position = spawnPoint.position;
        go.transform.rotation = spawnPoint.rotation;
        go.GetComponent<MonsterControl>().target = target;
        go.SetActive(true);
        MonsterManager.Instance.AddMonsterInGround(go.transform);
    }
}
