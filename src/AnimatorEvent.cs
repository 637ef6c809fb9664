/// <summary>
/// Game event sent under a fixed name, carrying an animator event type and an optional integer
/// parameter.
/// </summary>
public class AnimatorEvent : GameEvent 
{
    new public const string Name = "Player_Animator_Evt";

    public AnimatorEventType eventType;
    public int param = 0;

    public AnimatorEvent(AnimatorEventType type, int _param = 0) : base(Name)
	{
        eventType = type;
        param = _param;
	}
}
