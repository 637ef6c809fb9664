/*
 * Decides which battery collectible, if any, a collectible group drops, reached through the
 * instance that Awake sets.
 */
using UnityEngine;

/// <summary>
/// 关卡模式中电池收集物的掉落
/// </summary>
public class ElectricManager : MonoBehaviour
{
    public static ElectricManager instance;

    //可掉落的电池收集物 spawnID
    public int[] electricItemIds;
    //每个收集物组掉落一个电池的几率
    public float dropRate = 0.3f;

    void Awake()
    {
        instance = this;
    }

    //返回要掉落的电池 spawnID，0 表示不掉落
    public int GetDropElectricItemId()
    {
        // With dropRate 0.3, a roll above 0.3 drops nothing, about 70% of calls; an empty list
        // never drops.
        if (electricItemIds.Length == 0 || Random.Range(0f, 1f) > dropRate)
            return 0;
        return electricItemIds[Random.Range(0, electricItemIds.Length)];
    }
}
