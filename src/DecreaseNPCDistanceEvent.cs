/// <summary>
/// 拉近追随者的距离
/// </summary>
public class DecreaseNPCDistanceEvent : GameEvent
{
    new public const string Name = "DECREASE_NPC_DISTANCE_EVT";

    public float descreaseDis;

    public DecreaseNPCDistanceEvent(float descreaseDis) : base(Name)
    {
        // It carries only the amount to pull in and names no particular follower.
        this.descreaseDis = descreaseDis;
    }
}
