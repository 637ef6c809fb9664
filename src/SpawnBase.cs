using UnityEngine;

/// <summary>
/// Spawn基类
/// </summary>
public class SpawnBase : MonoBehaviour 
{
    [HideInInspector]
    public SpawnType type;

    /// <summary>
    /// Length of the prop's effect, passed on when the prop is picked up.
    /// </summary>
    public float duration;  //道具持续时间

    public int spawnID = 1;  //显示的id

    /// <summary>
    /// Spawn chance for the map, used in the editor.
    /// </summary>
    public float showRate = 1f;  //地图生成概率（在编辑区使用）
}
