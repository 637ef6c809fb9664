/// <summary>
/// 相机参数变化；(0,1,1,0) 为默认值，目前没有监听者
/// </summary>
public class ChangeCameraAttriEvent : GameEvent
{
    /// <summary>
    /// new hides the base Name, so each event class keeps its own key string, which it passes to
    /// base.
    /// </summary>
    new public const string Name = "CHANGE_CAMERA_ATTRI_EVT";

    public ChangeCameraAttriEvent(float a, float b, float c, float d) : base(Name)
    {
    }
}
