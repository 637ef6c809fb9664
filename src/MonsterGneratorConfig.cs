/*
 * Holds one wave's generators and its spawn interval. Update ticks each non-null generator that is
 * not yet finished. GetTotalNum sums maxNum over the non-null generators, and the wave manager
 * uses that sum as the number of removals that completes the wave.
 */
using UnityEngine;

/// <summary>
/// Monster gnerator config.
/// 怪物生成配置，对所有生成器的配置信息
/// </summary>
[System.Serializable]//属性在编译器显示
public class MonsterGneratorConfig
{
    /// <summary>
    /// 生成器
    /// </summary>
    public MonsterGenerator[] generators;
	public float interval = 3.0f;

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        
        for (int i = 0; i < generators.Length; i++)
        {
            if (generators[i] != null)
            {
                if (!generators[i].IsFinish)
                {
                    generators[i].Update();
                }
            }
        }
    }

    /// <summary>
    /// 怪物总数
    /// </summary>
    public int GetTotalNum()
    {
        int num = 0;
        for (int i = 0; i < generators.Length; i++)
        {
            if (generators[i] != null)
            {
                num += (generators[i].maxNum);
            }
        }
        return num;
    }
}
