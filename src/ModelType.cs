/// <summary>
/// 模型用途
/// </summary>
public enum ModelType
{
    InGame,     //游戏中
}
