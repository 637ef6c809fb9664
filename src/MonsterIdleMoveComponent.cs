using UnityEngine;

/// <summary>
/// Monster idle move component. 怪物站立不动的移动
/// </summary>
public class MonsterIdleMoveComponent : ObstacleMoveComponent
{
    /// <summary>
    /// Adds no behaviour; it only gives standing monsters their own type.
    /// </summary>
    public MonsterIdleMoveComponent()
	{ }
}
