/*
 * Turns touch, mouse and keyboard input into player actions. A caller first runs Init, which
 * fetches the tutorial manager and PlayerControl and creates currentSwipe, and then calls
 * HandleInput. Depending on inputMode, HandleInput either tracks a one-finger swipe in
 * currentSwipe and sorts it into one of four directions, or casts a ray under the pointer and
 * destroys the obstacle it hits. Directions from swipes and from the W/A/S/D keys all go through
 * HandleSwipe. HandleSwipe applies the horizontal mirror and the vertical lock, lets the tutorial
 * rewrite the direction, then passes it to the character state.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	public const float SWIPE_MIN_DISTANCE = 0.1f;//Min moving distance to analyze as a swipe.
	public const float DOUBLE_TAP_DURACTION = 0.3f;//Min interval time by tap times in the same position to analyze as a duoble tap.
	
	/// <summary>
	/// SwipeInfo defines the basic user input.
	/// </summary>
	[System.Serializable]
	public class SwipeInfo {
		//All the input settings can be modified here.
		public float distanceMin = SWIPE_MIN_DISTANCE;
		public float doubleTapDuration = DOUBLE_TAP_DURACTION;
	}
	
	/// <summary>
	/// Flipped by ReverseHorizon; while true, HandleSwipe swaps Left and Right.
	/// </summary>
	private bool isHorizonReverse = false;
	/// <summary>
	/// Init sets this to true, so the false here holds only until Init runs.
	/// </summary>
	private bool isEnableVerticalMove = false;
	public Swipe currentSwipe;
	public float laserLength = 10f;
	public InputMode inputMode;
	
	private Camera Cam;

	private TutorialManager tutorialManager;
	private PlayerControl playerControl;
	public void Init() {
		tutorialManager = TutorialManager.Instance;
		playerControl = GetComponent<PlayerControl>();

		isHorizonReverse = false;
		isEnableVerticalMove = true;
		
		currentSwipe = new Swipe ();
	}
	public void Clean() {
		// Clearing active stops a touch held across a reset from finishing a swipe until a new
		// Began arrives.
		currentSwipe.active = false;
	}
	public void HandleInput() {
		switch(inputMode) {
		case InputMode.FourDirect:
			HandleFourDirectControls();
			break;
		case InputMode.CutTarget:
			HandleCutTargetControls();
			break;
		}
		
		HandleDebugControls();
	}
	
	public void HandleFourDirectControls() {
		if (Input.touchCount > 0) {
			Touch touch = Input.touches[0];
	        //Handle native touch events
	        if (touch.phase == TouchPhase.Began) {
				currentSwipe.start = touch.position;
				currentSwipe.startTime = Time.time;
				currentSwipe.active = true;
	        }
	        else if ((touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && currentSwipe.active ) {
				currentSwipe.endTime = Time.time;
				currentSwipe.end = touch.position;
	        	SwipeDir dir = AnalyzeSwipe(currentSwipe);
				if(dir != SwipeDir.None) {
		        	HandleSwipe(dir);
					// Deactivating makes one gesture give one direction; later movement is ignored
					// until the next Began.
					currentSwipe.active = false;
				}
	        }
		}
	}
	
	public void HandleCutTargetControls() {
		if(Input.touchCount > 0 || Input.GetMouseButton(0) ) {
			if(Cam == null) Cam = Camera.mainCamera;
			Ray ray = Cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// With the default laserLength of 10, the ray reaches 15 units.
			if(Physics.Raycast(ray, out hit, laserLength * 1.5f)) {
				ObstacleComponent obstacle = hit.transform.GetComponent<ObstacleComponent>();
				// The collider hit may belong to a child of the obstacle, so the parent is checked
				// one level up.
				if(obstacle == null && hit.transform.parent != null) {
					obstacle = hit.transform.parent.GetComponent<ObstacleComponent>();
				}
				if(obstacle != null) {
					obstacle.OnDestroy();
				}
			}
		}
	}
	
	public void HandleSwipe(SwipeDir dir) {
		// Mirroring comes before the vertical filter and the tutorial, so both see the swapped
		// direction.
		if(isHorizonReverse) {
			if(dir == SwipeDir.Left)
				dir = SwipeDir.Right;
			else if(dir == SwipeDir.Right)
				dir = SwipeDir.Left;
		}
		if(!isEnableVerticalMove) {
			if(dir == SwipeDir.Up || dir == SwipeDir.Down)
				return;
		}
		// The tutorial can replace dir through the ref before the character state receives it.
		if (tutorialManager.IsTutorial) {
			tutorialManager.HandleInput(ref dir);
		}
		
		if (playerControl.characterState != null) {
			playerControl.characterState.HandleSwipe (dir);
		}
	}
	
	public void HandleDebugControls() {
		// Debug keys work only in FourDirect mode and only while a character state exists.
		if(inputMode == InputMode.FourDirect) {
			if (playerControl.characterState != null) {
				if(Input.GetKeyDown(KeyCode.W)) { HandleSwipe(SwipeDir.Up); }
				if(Input.GetKeyDown(KeyCode.S)) { HandleSwipe(SwipeDir.Down); 	}
				if(Input.GetKeyDown(KeyCode.A)) { HandleSwipe(SwipeDir.Left); 	}
				if(Input.GetKeyDown(KeyCode.D)) { HandleSwipe(SwipeDir.Right); }
				if(Input.GetKeyDown(KeyCode.I)) { GameEventDispatcher.dispatcherEvent (null, new AnimatorEvent (AnimatorEventType.Need_Pet, 0)); }
			}
		}
	}
	
	public SwipeDir AnalyzeSwipe(Swipe swipe) {
		//Filter the error input.
		Vector3 beginWorldPos = Camera.main.ScreenToWorldPoint (new Vector3(swipe.start.x, swipe.start.y, 2f));
		if (Vector3.Distance (Camera.main.ScreenToWorldPoint (new Vector3 (swipe.end.x, swipe.end.y, 2f)), beginWorldPos) < SWIPE_MIN_DISTANCE) {
			return SwipeDir.None;
		}
		
		// The direction comes from the screen-space delta: each dot product is the delta's
		// component along one axis, and the largest positive one wins. For a delta of (30, -50)
		// the components are Up -50, Down 50, Left -30, Right 30, so the result is Down. A tie
		// keeps the earlier axis in the order Up, Down, Left, Right.
		Vector3 deltaPos = swipe.end - swipe.start;
		SwipeDir dir = SwipeDir.None;
		float dotProMax = 0;
		float dotPro = Vector3.Dot (deltaPos, Vector3.up);
		if (dotPro > dotProMax) {
			dotProMax = dotPro;
			dir = SwipeDir.Up;
		}
		dotPro = Vector3.Dot (deltaPos, Vector3.down);
		if (dotPro > dotProMax) {
			dotProMax = dotPro;
			dir = SwipeDir.Down;
		}
		dotPro = Vector3.Dot (deltaPos, Vector3.left);
		if (dotPro > dotProMax) {
			dotProMax = dotPro;
			dir = SwipeDir.Left;
		}
		dotPro = Vector3.Dot (deltaPos, Vector3.right);
		if (dotPro > dotProMax) {
			dotProMax = dotPro;
			dir = SwipeDir.Right;
		}
		return dir;
	}
	
	public void HandleTap() {


	}
	public void ReverseHorizon() {
		isHorizonReverse = !isHorizonReverse;
	}
	
	public void SetVerticalMove(bool isEnable) {
		isEnableVerticalMove = isEnable;
		// Turning vertical moves off turns on the character's roll loop, and turning them on turns
		// it off.
		playerControl.character.isRollLoop = !isEnableVerticalMove;
	}
}
