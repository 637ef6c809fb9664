/*
 * Character state that moves the player along a spline. Each Move advances the spline time by
 * frame time times a speed multiplier, samples the point, and offsets it sideways by an eased lane
 * value times road width. It also raises the point by a jump, fly or settling height, then moves
 * the character controller there. Reset must run before Move; it restarts time at 0.05 and records
 * the starting height above the spline's first point. Once time passes the spline's duration, the
 * lane offset is handed to the running state and a change to Running is dispatched.
 */
using UnityEngine;

public class SplineRun : CharacterState {

	private CharacterControl playerCtrl;
	private Quaternion targetRot;
	private float ySpeed;
	private Vector3 moveDir;
	public SplineController splineCtrl;
	public float updateTime = 0;
	public float rotSpeed = 10;
	public Transform playerTransform;
	private Vector3 camMoveDirect;
	public Transform CUBE;
    private Vector3 splinePosition;
    private Vector3 preSplinePosition = Vector3.zero;
    private Vector3 moveDirect;
    private float shift;
    public float height;
    private Vector3 shiftPoint;
    private float jumpTime;
    private bool isInAir;

	override public void Init () {
		base.Init ();
		playerCtrl = GetComponent<CharacterControl>();
		character = playerCtrl.character;
        playerTransform = playerCtrl.transform;
	}

	public void Reset (SplineController splineCtrl) {
        Debug.Log("Reset SplineRun:" + splineCtrl);
        updateTime = 0.05f;
        isInAir = false;
        jumpTime = 0;
        // Starting from the current track avoids a sideways snap on entry.
        shift = character.trackId;
		this.splineCtrl = splineCtrl;
		splineCtrl.Setup(true, false);
		character.isJump = false;
        height = playerTransform.position.y - splineCtrl.getPointAtTime(0).y;
        // A start more than 0.2 above the spline counts as airborne, so the settling branch in
        // MoveForward calls OnGround once the height drops below 1.
        if (height > 0.2f)
        {
            isInAir = true;
        }
        Debug.Log("height:" + height + " jumpTime:" + jumpTime);
	}
    public override void Move()
    {
        UpdateSpeedMultiplier();
        MoveForward();
    }

    public override void UpdateSpeedMultiplier(float target = 1f)
    {
        if (character.isFly)
        {
            // Scales spline time so the player moves at flySpeed; with flySpeed 20 and
            // currentSpeed 10 the multiplier is 2.
            speedMultiplier = character.flySpeed / GetComponent<CharacterControl>().currentSpeed;
        }
        else
        {
            speedMultiplier = target;
        }
    }

	public override void UpdateLate () {
        base.UpdateLate();
	}

	public override void HandleSwipe (SwipeDir swipeDir) {
		switch (swipeDir) {
		case SwipeDir.Up:
			Jump();
			break;
		case SwipeDir.Down:
			Roll();
			break;
		case SwipeDir.Left:
			// Tells the controller whether the floored track is already -1 before the track
			// changes by -1.
			playerCtrl.OnTurnLeft(Mathf.FloorToInt(character.trackId) == -1);
			character.ChangeTrack(-1);
			break;
		case SwipeDir.Right:
			playerCtrl.OnTurnRight(Mathf.FloorToInt(character.trackId) == 1);
			character.ChangeTrack(1);
			break;
		}
	}

	
	override public Vector3 GetMoveDirect () {
		// Within 0.1 of the end, the camera uses the last transform's forward; before that it
		// points from the current spline point toward that transform.
		if(updateTime > splineCtrl.Duration - 0.1f){
			camMoveDirect =  splineCtrl.mTransforms[splineCtrl.mTransforms.Length - 1].forward;
		}else{
			camMoveDirect = splineCtrl.mTransforms[splineCtrl.mTransforms.Length - 1].position-splinePosition;
		}
        return camMoveDirect;
	}

    private void MoveForward()
    {
        updateTime += Time.deltaTime * speedMultiplier;
        if (character.isJump)
        {
            jumpTime += Time.deltaTime;
            // Projectile height v·t − g·t²/2; with verticalSpeed 10 and gravity 20, height is 2.5
            // at t = 0.5 and 0 at t = 1, which lands the player.
            height = playerCtrl.verticalSpeed * jumpTime - 0.5f * playerCtrl.gravity * jumpTime * jumpTime;
            if (height <= 0)
            {
                if (character.isJump)
                    playerCtrl.OnGround();
            }
        }
        else if (character.isFly)
        {
            height = character.flyHeight;
        }
        else
        {
            // Eases height toward zero each frame, closing about a twentieth of the gap at 60 fps.
            height = Mathf.Lerp(height, 0, Time.deltaTime * 3);
            if (isInAir && height < 1)
            {
                isInAir = false;
                playerCtrl.OnGround();
            }
        }

        if (updateTime > splineCtrl.Duration)
        {
            // Past the duration, the point is pushed one unit along the last transform's forward.
            splinePosition = splineCtrl.getPointAtTime(updateTime) + splineCtrl.mTransforms[splineCtrl.mTransforms.Length - 1].forward;
        }
        else
        {
            splinePosition = splineCtrl.getPointAtTime(updateTime);
        }
        // The heading comes from this frame's step along the spline, not from the lane offset.
        moveDirect = splinePosition - preSplinePosition;
        targetRot = Quaternion.LookRotation(moveDirect);

        Vector3 forward = targetRot * Vector3.forward;
        shift = Mathf.Lerp(shift, character.trackId, Time.deltaTime * 6);
        // Cross(up, forward) is the horizontal right direction; with trackId 1 and roadWidth 2 the
        // target sits 2 units right of the spline.
        shiftPoint = splinePosition + Vector3.Cross(Vector3.up, forward).normalized * shift * playerCtrl.roadWidth;
        Debug.DrawLine(splinePosition, shiftPoint);
        // Move takes a delta, so the absolute target minus the current position is passed, plus
        // the height.
        characterController.Move(shiftPoint - playerTransform.position + new Vector3(0, height, 0));

        // Touching the ground clears the jump, bounce and fly flags.
        if (characterController.isGrounded)
        {
            forward = Vector3.zero;
            character.isJump = false;
            character.isBounce = false;
            character.isFly = false;
        }
        else if (!character.isFly)
        {
            ySpeed -= playerCtrl.gravity * Time.deltaTime;
        }
        

        Self.rotation = Quaternion.Lerp(Self.rotation, targetRot, rotSpeed * Time.deltaTime);
        

        if (updateTime > splineCtrl.Duration)
        {
            Debug.Log("dispatcherEvent Running");
            // Running goes on from the lane offset reached on the spline.
            playerCtrl.running.shift = shift;
            GameEventDispatcher.dispatcherEvent(this, new CharacterStateChangeEvent(CharacterStateType.Running, character.playerCtrl));
        }
        
        preSplinePosition = splinePosition;
    }

    private void CheckTrack()
    {

    }

	private void Jump () {
		// A jump is ignored while one is under way; jumpTime is reset so the height formula starts
		// again.
		if(character.isJump == false){ 
            Debug.Log("Jump start:" + ySpeed);
            ySpeed = playerCtrl.verticalSpeed;
			character.isJump = true;
            jumpTime = 0;
			playerCtrl.OnJump();
		}
	}

	private void Roll () {
		// Rolling is blocked while already rolling, flying or bouncing.
		if(!character.isRoll && !character.isFly && !character.isBounce){
            Debug.Log("Character Roll");
            ySpeed -= playerCtrl.verticalSpeed * 3f;
			playerCtrl.OnRoll();
		}
	}

    public override void HandleCriticalHit()
    {
       
    }

    public override void HandleDoubleTap()
    {

    }
}
