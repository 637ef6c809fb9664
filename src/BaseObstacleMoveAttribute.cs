using System;
using UnityEngine;

/// <summary>
/// Obstacle move manager. 障碍物移动方式管理
/// </summary>
[Serializable]
public class BaseObstacleMoveAttribute
{
    /// <summary>
    /// Init the specified self and moveableChild.
    /// 初始化，将基点位置传入造 movement
    /// 不同的运动方式，初始化方法做出调整
    /// 应为移动方向是由基点（父级transform）来确定的
    /// </summary>
    /// <param name="self">Self.</param>
    /// <param name="moveableChild">Moveable child.</param>
    public virtual void Init(Transform self, Transform moveableChild)
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void Update()
    {
    }
}
