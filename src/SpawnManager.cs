/*
 * Prefab registry and object pool for obstacles, pickups, props and monsters. GetSpawnObject
 * reuses a pooled object with the same type and spawnID. Otherwise it instantiates one from the
 * matching prefab array and returns it inactive; either way the object is tracked in spawned.
 * AddObjectToPool deactivates an object, parents it here and moves it from spawned to pool. Clean
 * does the same for every spawned object that is still active.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 生成物管理：按类型和id保存预制体，并回收对象（对象池的根节点就是本物体）
/// </summary>
public class SpawnManager : MonoBehaviour
{
    private static SpawnManager instance;
    public static SpawnManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SpawnManager)) as SpawnManager;
            return instance;
        }
    }

    //各类型的预制体，按 spawnID 查找
    public SpawnBase[] obstacles;
    public SpawnBase[] pickups;
    public SpawnBase[] props;
    public SpawnBase[] monsters;

    private List<GameObject> pool = new List<GameObject>();
    private List<GameObject> spawned = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    //取出一个未激活的对象，调用者设置位置后再激活
    public GameObject GetSpawnObject(SpawnType type, int spawnID)
    {
        pool.RemoveAll(go => go == null);//奖励回到池中后仍会被 MoveToTarget 到时销毁
        foreach (GameObject go in pool)
        {
            SpawnBase spawn = go.GetComponent<SpawnBase>();
            if (spawn != null && spawn.type == type && spawn.spawnID == spawnID)
            {
                // Returning straight after Remove keeps the foreach from stepping over the changed
                // list.
                pool.Remove(go);
                spawned.Add(go);
                return go;
            }
        }
        GameObject obj = CreateSpawn(type, spawnID);
        if (obj != null)
        {
            obj.SetActive(false);
            spawned.Add(obj);
        }
        return obj;
    }

    //编辑模式下直接生成
    public GameObject GetSpawnObjectInEdit(SpawnType type, int spawnID)
    {
        return CreateSpawn(type, spawnID);
    }

    private GameObject CreateSpawn(SpawnType type, int spawnID)
    {
        // Indexes by the enum's integer value: 0 picks obstacles, 1 pickups, 2 props and 3
        // monsters.
        SpawnBase[] prefabs = new SpawnBase[][] { obstacles, pickups, props, monsters }[(int)type];
        foreach (SpawnBase prefab in prefabs)
        {
            if (prefab.spawnID == spawnID)
            {
                GameObject obj = Instantiate(prefab.gameObject) as GameObject;
                obj.GetComponent<SpawnBase>().type = type;
                return obj;
            }
        }
        // No prefab with that id gives null, which GetSpawnObject returns without tracking.
        return null;
    }

    //回收：隐藏并挂到池下，保持世界坐标
    public void AddObjectToPool(GameObject go)
    {
        go.SetActive(false);
        go.transform.parent = transform;
        spawned.Remove(go);
        if (!pool.Contains(go))
            pool.Add(go);
    }

    //回收所有已取出且仍在显示的对象
    public void Clean()
    {
        // Loops over a copy because AddObjectToPool removes entries from spawned.
        foreach (GameObject go in spawned.ToArray())
        {
            if (go != null && go.activeSelf)
                AddObjectToPool(go);
        }
    }
}
