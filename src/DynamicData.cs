/// <summary>
/// Counters of the current run.
/// </summary>
public static class DynamicData
{
    public static float RunDistance;
    public static float RunScore;
    public static float RunTime;
    public static float UsePropTime;
}
