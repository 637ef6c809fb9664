/// <summary>
/// 发射器配置（由 BulletEmitterConfigBehavior 保存）
/// </summary>
[System.Serializable]
public class BulletEmitterConfig
{
}
