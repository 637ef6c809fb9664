/// <summary>
/// 拾取技能道具（给UI）
/// </summary>
public class PickUpPropEvent : GameEvent
{
    /// <summary>
    /// Hides GameEvent.Name, so listeners must register under PICK_UP_PROP_EVT.
    /// </summary>
    new public const string Name = "PICK_UP_PROP_EVT";

    public int propType;

    public PickUpPropEvent(int _propType) : base(Name)
    {
        propType = _propType;
    }
}
