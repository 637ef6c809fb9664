/// <summary>
/// 角色撞飞了一个障碍物
/// </summary>
public class CharacterHitEvent : GameEvent
{
    new public const string Name = "CHARACTER_HIT_EVT";

    public CharacterControl characterCtrl;

    /// <summary>
    /// CharacterControl compares characterCtrl with itself and calls OnDestroyObstacle only when
    /// they match.
    /// </summary>
    public CharacterHitEvent(CharacterControl characterCtrl) : base(Name)
    {
        this.characterCtrl = characterCtrl;
    }
}
