/*
 * Per-frame movement for the three-lane running state. Move first refreshes the speed multiplier.
 * It then builds one motion from forward speed, an eased sideways step toward trackId, and either
 * gravity or a glide toward the fly height, and hands it to a single CharacterController.Move.
 * After the move, the grounded check clears jump and bounce flags and updates the roll timer.
 * HandleSwipe turns up, down, left and right into Jump, Roll and lane changes, each reported to
 * ctrl. ResetTrackID snaps both the target lane and the current offset to the centre.
 */
using UnityEngine;

/// <summary>
/// 普通三跑道状态：沿 forward 前进，横向滑到 trackId × roadWidth，跳跃、滚动、飞行。
/// </summary>
public class Running : CharacterState
{
    public float turnSpeed = 10f;    // 换道快慢
    public float rollDuration = 0.8f;

    private float ySpeed;        // 竖直速度
    [HideInInspector]
    public float shift;     // 当前横向偏移（跑道单位），曲线跑完时由 SplineRun 接上
    private float groundY;  // 最后着地的高度，飞行高度从这里算
    private float rollTime;

    public override void Init()
    {
        base.Init();
        // Seeding groundY here gives flight a base height even before the first landing.
        groundY = Self.position.y;
    }

    public override void Move()
    {
        UpdateSpeedMultiplier();
        float dt = Time.deltaTime;
        Vector3 move = Self.forward * speed * dt;
        // Each frame covers dt*turnSpeed of the remaining gap. At 60 fps with turnSpeed 10, going
        // from shift 0 toward lane 1 moves about 0.17 lanes, then 17% of what is left, so the
        // change eases out. The lane difference times roadWidth is the sideways distance.
        float s = Mathf.Lerp(shift, character.trackId, dt * turnSpeed);
        move += Self.right * (s - shift) * ctrl.roadWidth;
        shift = s;
        if (character.isFly)
        {
            ySpeed = 0;
            // Closes a share of the gap to groundY + flyHeight each frame, capped at the whole
            // gap. At 60 fps dt*3 is 0.05, so 5% of the gap per frame.
            move.y = (groundY + character.flyHeight - Self.position.y) * Mathf.Min(1f, dt * 3f);
        }
        else
        {
            ySpeed -= ctrl.gravity * dt;
            move.y = ySpeed * dt;
        }
        characterController.Move(move);

        if (characterController.isGrounded)
        {
            groundY = Self.position.y;
            // Zeroing only downward speed stops gravity piling up while standing, yet keeps a
            // jump's upward speed set this frame.
            if (ySpeed < 0) ySpeed = 0;
            // 落地只通知一次
            if (character.isJump || character.isBounce)
            {
                character.isJump = false;
                character.isBounce = false;
                ctrl.OnGround();
            }
        }

        // 滚动：isRollLoop 期间一直保持
        if (character.isRollLoop)
        {
            character.isRoll = true;
            rollTime = rollDuration;
        }
        else if (character.isRoll)
        {
            rollTime -= dt;
            if (rollTime <= 0) character.isRoll = false;
        }
    }

    public override void UpdateSpeedMultiplier(float target = 1f)
    {
        if (character.isFly)
            speedMultiplier = character.flySpeed / ctrl.currentSpeed;
        else
            speedMultiplier = target;
    }

    public override void HandleSwipe(SwipeDir swipeDir)
    {
        switch (swipeDir)
        {
            case SwipeDir.Up:
                Jump();
                break;
            case SwipeDir.Down:
                Roll();
                break;
            case SwipeDir.Left:
                // Passes true when the floored trackId is already -1, the left lane. ChangeTrack
                // is called either way.
                ctrl.OnTurnLeft(Mathf.FloorToInt(character.trackId) == -1);
                character.ChangeTrack(-1);
                break;
            case SwipeDir.Right:
                ctrl.OnTurnRight(Mathf.FloorToInt(character.trackId) == 1);
                character.ChangeTrack(1);
                break;
        }
    }

    // 复活时回到中间跑道，不滑过去
    public void ResetTrackID()
    {
        character.trackId = 0;
        shift = 0;
    }

    private void Jump()
    {
        // 一次只跳一下
        if (!character.isJump)
        {
            // isJump stays set until Move sees the character grounded, so a second swipe up in the
            // air does nothing.
            ySpeed = ctrl.verticalSpeed;
            character.isJump = true;
            ctrl.OnJump();
        }
    }

    private void Roll()
    {
        // Rolling is refused while already rolling, flying or bouncing.
        if (!character.isRoll && !character.isFly && !character.isBounce)
        {
            // 空中滚动直接压下来
            ySpeed -= ctrl.verticalSpeed * 3f;
            character.isRoll = true;
            rollTime = rollDuration;
            ctrl.OnRoll();
        }
    }
}
