/*
 * Spins the object about the world up axis at twice Speed degrees per second, so 400 with the
 * default. It updates only while visible.
 */
using UnityEngine;

/// <summary>
/// 金币自转
/// </summary>
public class GoldRot : MonoBehaviour
{
    public int Speed = 200;
    private Transform Self;

    void Start()
    {
        Self = transform;
    }

    void Update()
    {
        Self.Rotate(Vector3.up * Time.deltaTime * (Speed * 2), Space.World);
    }

    void OnBecameVisible()
    {
        enabled = true;
    }
    void OnBecameInvisible()
    {
        enabled = false;
    }
}
