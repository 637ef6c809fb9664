using UnityEngine;

/// <summary>
/// 击杀位置，isMonster 为 false 时是障碍物
/// </summary>
public class KillMosterEvent : GameEvent
{
    new public const string Name = "KILL_MONSTER_EVENT";

    public KillMosterEvent(Vector3 pos, bool isMonster) : base(Name)
    {
    }
}
