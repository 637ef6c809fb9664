/// <summary>
/// 教学提示的手势
/// </summary>
public enum Gesture { LEFTUP };
