/// <summary>
/// 受到伤害，toPlayer 为 true 时伤害玩家
/// </summary>
public class CharacterGetHurtEvent : GameEvent
{
    /// <summary>
    /// Both fields are set only here; the event names neither the character that deals the damage
    /// nor the one that takes it.
    /// </summary>
    new public const string Name = "CHARACTER_GET_HURT_EVT";

    public int damage;
    public bool toPlayer;

    public CharacterGetHurtEvent(int damage, bool toPlayer) : base(Name)
    {
        this.damage = damage;
        this.toPlayer = toPlayer;
    }
}
