/*
 * While a speed effect counts down, the field of view aims at addFov above the value read in
 * Awake, and otherwise back to that value.
 */
using UnityEngine;

/// <summary>
/// 主相机的加速效果：持续时间内视野变宽，结束后恢复。
/// </summary>
public class CameraEffects : MonoBehaviour {
    public static CameraEffects Instance;
    public float addFov = 15f;
    public float fovSpeed = 3f;
    private Camera cam;
    private float normalFov;
    private float effectTime;

    void Awake()
    {
        Instance = this;
        cam = GetComponent<Camera>();
        normalFov = cam.fov;
    }

    public void StartSpeedEffect(float duration)
    {
        effectTime = duration;
    }

    public void StopSpeedEffect()
    {
        effectTime = 0f;
    }

    void Update()
    {
        float targetFov = normalFov;
        if (effectTime > 0f)
        {
            effectTime -= Time.deltaTime;
            targetFov += addFov;
        }
        // With fovSpeed 3 at 60 fps, each frame closes about 5% of the gap to the target.
        cam.fov = Mathf.Lerp(cam.fov, targetFov, Time.deltaTime * fovSpeed);
    }
}
