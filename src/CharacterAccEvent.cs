/// <summary>
/// 加速开始（isAcc true）或结束（false）
/// </summary>
public class CharacterAccEvent : GameEvent
{
    new public const string Name = "CHARACTER_ACC_EVT";

    public CharacterControl characterCtrl;
    public bool isAcc;

    /// <summary>
    /// CharacterState.StartAcc sends it with true, and UpdateLate sends it with false once the
    /// acceleration time is over.
    /// </summary>
    public CharacterAccEvent(CharacterControl characterCtrl, bool isAcc) : base(Name)
    {
        this.characterCtrl = characterCtrl;
        this.isAcc = isAcc;
    }
}
