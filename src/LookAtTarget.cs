/*
 * Turns this object toward target in LateUpdate, after the frame's movement.
 */
using UnityEngine;

/// <summary>
/// 启用时每帧看向目标（开场动画相机看着动画目标点）。
/// </summary>
public class LookAtTarget : MonoBehaviour {
    public Transform target;

    void LateUpdate()
    {
        transform.LookAt(target);
    }
}
