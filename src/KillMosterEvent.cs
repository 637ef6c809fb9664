/*
 * Event sent under KILL_MONSTER_EVENT; `new` hides GameEvent.Name so this type has its own key.
 */
using UnityEngine;

/// <summary>
/// 击杀位置，isMonster 为 false 时是障碍物
/// </summary>
public class KillMosterEvent : GameEvent
{
    new public const string Name = "KILL_MONSTER_EVENT";

    public Vector3 pos;
    public bool isMonster;

    public KillMosterEvent(Vector3 pos, bool isMonster) : base(Name)
    {
        this.pos = pos;
        this.isMonster = isMonster;
    }
}
