/// <summary>
/// 怪物或障碍物被消灭，两者只设其一
/// </summary>
public class MonsterDieEvent : GameEvent
{
    /// <summary>
    /// Hides GameEvent.Name so the dispatcher routes these under their own key.
    /// </summary>
    new public const string Name = "MONSTER_DIE_EVENT";

    public MonsterControl monsterCtrl;
    public ObstacleComponent obstacleComp;

    public MonsterDieEvent() : base(Name)
    {
    }
}
