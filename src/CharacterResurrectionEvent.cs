/// <summary>
/// 玩家复活
/// </summary>
public class CharacterResurrectionEvent : GameEvent
{
    new public const string Name = "CHARACTER_RESURRECTION_EVT";

    /// <summary>
    /// It carries no data; the event name alone signals the resurrection.
    /// </summary>
    public CharacterResurrectionEvent() : base(Name)
    {
    }
}
