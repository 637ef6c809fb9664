/*
 * Exposes the mount's bone where the rider sits; init receives the owning character controller.
 */
using UnityEngine;

/// <summary>
/// 骑乘坐骑（Players/Driver/Driver_N）上的控制器；playerDriverBoneTrans 是主角坐的骨骼。
/// </summary>
public class DriverModelController : MonoBehaviour {
    public Transform playerDriverBoneTrans;

    public void init(CharacterControl _owner)
    {
    }
}
