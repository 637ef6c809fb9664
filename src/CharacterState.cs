/*
 * Init caches the transform, controller, Character and CharacterController and starts speed at the
 * controller's currentSpeed. UpdateLate runs the acceleration timer that StartAcc starts, sends
 * CharacterAccEvent when it ends, and eases speed each frame. Subclasses override movement, input
 * handling and the move direction.
 */
using UnityEngine;

/// <summary>
/// Base of the movement states on a character. speed is the actual forward speed (units/s); it
/// eases toward currentSpeed × speedMultiplier, times accMultiplier during an acceleration.
/// </summary>
public class CharacterState : MonoBehaviour
{
    protected Transform Self;
    protected CharacterControl ctrl;
    [HideInInspector]
    public Character character;
    [HideInInspector]
    public CharacterController characterController;

    public float speed;
    public float speedMultiplier = 1f;
    public float speedEase = 2f;       // 速度变化快慢
    public float accMultiplier = 1.5f; // 加速倍数

    private bool isAcc = false;
    private float accTime, accDuration;

    public virtual void Init()
    {
        Self = transform;
        ctrl = GetComponent<CharacterControl>();
        character = GetComponent<Character>();
        characterController = GetComponent<CharacterController>();
        speed = ctrl.currentSpeed;
    }

    public virtual void Move() { }

    public virtual void UpdateSpeedMultiplier(float target) { }

    public virtual void UpdateLate()
    {
        if (isAcc)
        {
            accTime += Time.deltaTime;
            if (accTime > accDuration)
            {
                isAcc = false;
                GameEventDispatcher.dispatcherEvent(this, new CharacterAccEvent(ctrl, false));
            }
        }
        // Example: with currentSpeed 20 and speedMultiplier 1, the target is 20, or 20 × 1.5 = 30
        // during an acceleration.
        float target = ctrl.currentSpeed * speedMultiplier * (isAcc ? accMultiplier : 1f);
        // With speedEase 2 at 60 fps, each frame closes about 1/30 of the gap.
        speed = Mathf.Lerp(speed, target, Time.deltaTime * speedEase);
    }

    public virtual void HandleSwipe(SwipeDir swipeDir) { }

    public virtual Vector3 GetMoveDirect()
    {
        return Self.forward;
    }

    public virtual void HandleCriticalHit() { }

    public virtual void HandleDoubleTap() { }

    // 不经过缓动，目标速度也一起改，否则缓动又把速度拉回去
    public void SetSpeedImmediate(float v)
    {
        speed = v;
        ctrl.currentSpeed = v;
    }

    /// <summary>
    /// A call during an acceleration restarts the timer and sends another start event.
    /// </summary>
    public void StartAcc(float duration)
    {
        isAcc = true;
        accTime = 0f;
        accDuration = duration;
        GameEventDispatcher.dispatcherEvent(this, new CharacterAccEvent(ctrl, true));
    }
}
