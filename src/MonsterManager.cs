/*
 * A singleton, set in Awake, that counts monster kills and removals, drops random awards and
 * tracks monsters standing on the ground. Monster-death events raise the kill count and kill stat,
 * then re-dispatch a KillMosterEvent at the dead monster's or obstacle's position.
 * RemoveMonsterOutGround raises the removed count read by the wave manager and returns the object
 * to the spawn pool. GetNearestMonster searches the tracked list for a target ahead of the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monster manager. 怪物管理器
/// </summary>
public class MonsterManager : MonoBehaviour
{
    public float awardRate = 0.1f; // 怪物掉道具的概率
    public int monsterKilledNum = 0; // 被杀死的怪物数量
    public int monsterRemovedNum = 0; // 被清理的怪物的数量
    public static MonsterManager Instance; // 实例
    private List<Transform> monsterInGroundList; // 地排上的怪物的记录
    private Transform playerTrans; // 玩家的Transform
	public GameObject[] awards;

    private void Awake()
    {
        Instance = this;

        monsterInGroundList = new List<Transform>();
        // 注册怪物死亡事件
        GameEventDispatcher.addListener("MONSTER_DIE_EVENT", OnMonsterDie);
        monsterKilledNum = 0;
        monsterRemovedNum = 0;
    }

    private void OnDestroy()
    {
        GameEventDispatcher.removeListener("MONSTER_DIE_EVENT", OnMonsterDie);
    }

    /// <summary>
    /// 怪物死亡事件
    /// </summary>
    public void OnMonsterDie(object obj, GameEvent e)
    {
        monsterKilledNum++;
        GameDataManager.addVal(G_DataType.KILL_NUM, 1);
        MonsterDieEvent monsterDieEvent = e as MonsterDieEvent;
        // A monster death may also raise the level kill stat and drop an award. An obstacle death
        // only re-dispatches its position with false.
        if (monsterDieEvent.monsterCtrl != null)
        {
            GameEventDispatcher.dispatcherEvent(this, new KillMosterEvent(monsterDieEvent.monsterCtrl.monsterTrans.position,true));
            if (GameControl.Instance.isLevelMode && LevelModelManager.Instance.CompareTarget(LevelType.KillMonster))
            {
                GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
            }
            CreateAward(monsterDieEvent.monsterCtrl.monsterTrans.position);
        }
        else if (monsterDieEvent.obstacleComp != null)
        {
            GameEventDispatcher.dispatcherEvent(this, new KillMosterEvent(monsterDieEvent.obstacleComp.obstacleTrans.position, false));
        }
    }

    private void CreateAward(Vector3 pos)
    {
        // Range(0, 101) gives an integer from 0 to 100, so the roll runs from 0.00 to 1.00 in
        // steps of 0.01. With awardRate 0.1, rolls 0 to 9 drop an award, which is 10 of 101
        // outcomes.
        if ((UnityEngine.Random.Range(0, 101) / 100.0f) < awardRate)
        {
            if (awards != null && awards.Length > 0)
            {
                // 随机生成一个Award
                int awardIndex = UnityEngine.Random.Range(0, awards.Length);
                if (awards[awardIndex] != null)
                {
                    GameObject award = GameObject.Instantiate(awards[awardIndex], pos, awards[awardIndex].transform.rotation) as GameObject;
                    // 弹到玩家身上，落地后被拾取
                    MoveToTarget move = award.GetComponent<MoveToTarget>();
                    if (move != null)
                        move.MoveTo(PlayerControl.Instance.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// 增加地表上的怪物记录
    /// </summary>
    public void AddMonsterInGround(Transform newMonster)
    {
        monsterInGroundList.Add(newMonster);
    }

    /// <summary>
    /// 移除地表上的怪物纪律
    /// </summary>
    /// <param name="monster"></param>
    public void RemoveMonsterOutGround(Transform monster)
    {
        if (monsterInGroundList.Contains(monster))
            monsterInGroundList.Remove(monster);
        // The removed count rises on every call, even when the transform was not in the list.
        monsterRemovedNum++;
        SpawnManager.Instance.AddObjectToPool(monster.gameObject);
    }

    /// <summary>
    /// 获取离玩家最近的怪物
    /// </summary>
    public MonsterControl GetNearestMonster()
    {
        if (playerTrans == null)
            playerTrans = PlayerControl.Instance.transform;
        // A starting best of 10000 squared distance means only monsters within 100 units can be
        // chosen.
        float nearestSqrDis = 10000;
        float forwardDis = 0.0f;
        float sqrDis = 0.0f;
        Transform nearestMonsterTrans = null;
        foreach(Transform monsterTrans in monsterInGroundList)
        {
            // Local z is distance along the player's forward. Monsters behind the player, or 5
            // units ahead or less, are skipped.
            forwardDis = playerTrans.InverseTransformPoint(monsterTrans.position).z;
            if (forwardDis > 5.0f)
            {
                sqrDis = (monsterTrans.position - playerTrans.position).sqrMagnitude;
                if (sqrDis < nearestSqrDis)
                {
                    nearestSqrDis = sqrDis;
                    nearestMonsterTrans = monsterTrans;
                }
            }
        }
        if (nearestMonsterTrans != null)
            return nearestMonsterTrans.GetComponent<MonsterControl>();
        return null;
    }

    
}
