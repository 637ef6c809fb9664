/// <summary>
/// 角色切换运动状态（跑道或曲线）
/// </summary>
public class CharacterStateChangeEvent : GameEvent
{
    new public const string Name = "CHARACTER_STATE_CHANGE_EVT";

    public CharacterStateType stateType;
    public CharacterControl characterCtrl;

    /// <summary>
    /// CharacterControl ignores events for other characters and maps Running to its Running
    /// component and every other type to SplineRun.
    /// </summary>
    public CharacterStateChangeEvent(CharacterStateType stateType, CharacterControl characterCtrl) : base(Name)
    {
        this.stateType = stateType;
        this.characterCtrl = characterCtrl;
    }
}
