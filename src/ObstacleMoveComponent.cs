using UnityEngine;

/// <summary>
/// 障碍物移动方式的基类
/// </summary>
public class ObstacleMoveComponent : MonoBehaviour
{
}
