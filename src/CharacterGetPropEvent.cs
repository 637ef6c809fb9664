/// <summary>
/// 角色拾取道具
/// </summary>
public class CharacterGetPropEvent : GameEvent
{
    new public const string Name = "CHARACTER_GET_PROP_EVT";

    public CharacterControl characterCtrl;
    public PropSpawnType propType;
    public float duration;

    /// <summary>
    /// Listeners can tell who picked the prop up from characterCtrl, the way CharacterControl
    /// filters the hit event.
    /// </summary>
    public CharacterGetPropEvent(CharacterControl ctrl, PropSpawnType type, float _duration) : base(Name)
    {
        characterCtrl = ctrl;
        propType = type;
        duration = _duration;
    }
}
