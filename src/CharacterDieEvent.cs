/// <summary>
/// 角色死亡，sender 是死去的角色
/// </summary>
public class CharacterDieEvent : GameEvent
{
    new public const string Name = "CHARACTER_DIE_EVT";

    public CharacterDieEvent() : base(Name)
    {
    }
}
