/// <summary>
/// 使用宠物技能（技能按钮发出）
/// </summary>
public class UsePetSkillEvent : GameEvent
{
    /// <summary>
    /// new hides the base GameEvent Name; the constructor passes this string on to the base.
    /// </summary>
    new public const string Name = "USE_PET_SKILL_EVT";

    public SkillType skillType;
    public float duration;

    public UsePetSkillEvent(SkillType type, float _duration) : base(Name)
    {
        skillType = type;
        duration = _duration;
    }
}
