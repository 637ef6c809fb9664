/*
 * Drives the player character. Update reads input, counts run time and, outside Defense mode,
 * moves the character and adds to the run distance. OnDead sets the Die state. Update then waits
 * 1.5 seconds in UpdateDeath before ShowGameOverUI, which either revives the player for free
 * through Resurrection or pauses and shows the panel for the current mode. The On* overrides turn
 * character actions into AnimatorEvents and sounds. OnResurrect also restores the camera push and
 * rearms Defense mode.
 */
using UnityEngine;

public class PlayerControl : CharacterControl {
	private static PlayerControl instance;
	public static PlayerControl Instance
	{
		get
		{
			// Falls back to a scene search when Instance is read before Awake has set the field.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(PlayerControl)) as PlayerControl;
			}
			return instance;
		}
	}

    public GameObject DestyorObsEffectPrefab;
    public PlayerAttribute playerAttribute = new PlayerAttribute();

    public PlayerInput playerInput;
    public PlayerAttackCtrl attackCtrl;
    public ShipsControl playerContainer;

    public bool isUseAttribute = false;

    #region 接口函数
	public void Awake(){
		instance = this;
        // Needs a ShipsControl in the children; the ship is given a back reference to this
        // controller.
        playerContainer = GetComponentInChildren<ShipsControl>();
        playerContainer.characterCtrl = this;
	}

    [HideInInspector]
    public bool EnableInput = true;
	public override void Init () {
		base.Init ();
        // Starts tracking from the current position, so the first distance update does not count
        // the gap from the origin.
        prePosition = trans.position;
        playerInput = GetComponent<PlayerInput>();
        playerInput.Init();
        attackCtrl = GetComponent<PlayerAttackCtrl>();
	}

    public override void UpdateLate() {
        if (Master.GameState == GameState.Running || Master.GameState == GameState.LevelComplete) {
            if (characterState != null) {
                characterState.UpdateLate();
            }
        }
    }

    public void Update() {
        if(Master.GameState == GameState.Running || Master.GameState == GameState.LevelComplete) {
            if(EnableInput) playerInput.HandleInput();
            DynamicData.RunTime += Time.deltaTime;
            // In Defense mode the character stays in place and no distance is added, but RunTime
            // still grows.
            if(Master.gameMode != GameMode.Defense) {
                characterState.Move();
                UpdateRunDistance();
            }
        }
        else if(Master.GameState == GameState.Die){
            UpdateDeath();   
        }
    }

    float deadTime = 0;
    private void UpdateDeath() {
        deadTime += Time.deltaTime;
        // Both branches of ShowGameOverUI take the state out of Die (to Running or Pause), so each
        // death reaches this only once.
        if(deadTime > 1.5f && Master.GameState != GameState.Pause) {
            Instance.character.isDead = true;
            ShowGameOverUI();
        }
    }

    public void ShowGameOverUI() {
        Debug.Log("GameOver");

        //检查玩家是否添加了免费复活次数
        if (RoleManager.instance.PlayerResurrectAdd(GameDataManager.getVali(G_DataType.EVT_CurrentResurrectionCoidCost)))
        {
            UIManager.instance.showAlertTip("贝利亚免费复活一次！");
            Resurrection();
        }
        else
        { 
            Master.GameState = GameState.Pause;
            if (!GameControl.Instance.isLevelMode && GameDataManager.getVali(G_DataType.EVT_CurrentResurrectionCoidCost) >= 30)
            {
                UIManager.instance.HidePanel("GameRunPanel");
                UIManager.instance.ShowPanel("GameOverPanel", 0);
            }
            else if (UIManager.instance != null)
            {
                if (GameControl.Instance.isLevelMode)
                {
                    LevelModelManager.Instance.OnPlayerDie();
                }
                else
                {
                    if (LTUIInterface.instance != null)
                    {
                        Debug.Log("LTUIInterface.instance.ShowResurrect");
                        LTUIInterface.instance.ShowResurrect();
                    }
                }
            }
        }
    }

    public void Resurrection()
    {
        // A death caused by a trigger moves the player back to the stored resurrect point before
        // the player is revived.
        if (character.isDieByTrigger)
        {
            ResetPosition(character.rescurrectPoint);
            character.isDieByTrigger = false;
        }
        // Adds one to the counter on every revive, paid or free. ShowGameOverUI checks this
        // counter against 30.
        GameDataManager.addVal(G_DataType.EVT_CurrentResurrectionCoidCost, 1);
        if (character.healthy.isDie)
        {
            character.healthy.gameObject.SetActiveRecursively(true);
            character.healthy.OnResurrection();
            OnResurrect();
        }
        GameEventDispatcher.dispatcherEvent(this, new CharacterResurrectionEvent());
        character.isDead = false;
        // Resetting deadTime makes the next death wait the full 1.5 seconds again.
        deadTime = 0;
        Master.SetState(GameState.Running);
        if (MusicManager.instance != null)
            MusicManager.instance.PlayResurrect();
    }

    #endregion

    #region 其他公开函数

    //计算运行距离
    Vector3 prePosition;
    float runDis = 0;
    private void UpdateRunDistance() {
        // Movement under about 0.0316 units per frame (squared 0.001) counts as standing still.
        // Otherwise the distance is deltaTime × speed cut to hundredths. Example: 0.0167 × 12 =
        // 0.2004, × 100 gives 20.04, which becomes 20, so 0.20 is added.
        if((trans.position - prePosition).sqrMagnitude > 0.001f)
        {
            runDis = (int)(Time.deltaTime * characterState.speed * 100) / 100f;
        }
        else
        {
            runDis = 0;
        }
        prePosition = trans.position;

        // Distance and score are not added during the tutorial.
        if (!TutorialManager.Instance.IsTutorial)
        {
            DynamicData.RunDistance += runDis;
            DynamicData.RunScore += runDis;
        }

    }

    //重置居中
    public void ResetPosition(Vector3 pos) {
        // prePosition is set together with the position, so the teleport is not counted as run
        // distance. The character is then returned to its track and the Running state.
        prePosition = trans.position = pos;
        running.ResetTrackID();
        GameEventDispatcher.dispatcherEvent(this, new CharacterStateChangeEvent(CharacterStateType.Running, this));
    }

    //开始跑道
    public void RunBackAndFreeShoot() {
        GroundManager.Instance.ReverseMoveDirection(true);
        Instance.character.isRunBack = true;
        // Speed comes from the current ground segment, and the mode is set directly rather than
        // through Master.SetGameMode.
        Instance.currentSpeed = GroundManager.Instance.curGround.Speed;
        Instance.attackCtrl.SetBulletEmitterType(BulletEmitterType.自由方向弹幕);
        Master.gameMode = GameMode.NormalRun;
    }

    #endregion

    #region 动作事件函数
    private bool IsDeadInAir
    {
        get
        {
            return character.isJump || character.isFly;
        }
    }

    /// <summary>
    /// 角色移动到相机前
    /// </summary>
    private void characterMoveToCamera()
    {
        // boatPos saves the container's local position so characterMoveOutCamera can put it back;
        // isPushCam tells OnResurrect whether that is needed.
        Debug.Log("characterMoveToCamera");
        isPushCam = true;
        boatPos = character.skillCtrl.playerContainer.PlayerContainer.transform.localPosition;
        character.skillCtrl.playerContainer.PlayerContainer.transform.localPosition = new Vector3(-0.2515755f, 3.108061f, -5.742645f);
    }
    /// <summary>
    /// 角色返回原始位置
    /// </summary>
    private void characterMoveOutCamera()
    {
        Debug.Log("characterMoveOutCamera");
        isPushCam = false;
        character.skillCtrl.playerContainer.PlayerContainer.transform.localPosition = boatPos;
    }

    bool isPushCam = false;
    Transform boatParent = null;
    Vector3 boatPos = Vector3.zero;

	//跳动
    public override void OnJump()
    {
        if (MusicManager.instance != null)
            MusicManager.instance.PlayJump();
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Jump, 0));
    }
	//滚动
    public override void OnRoll()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Roll, 0));
    }
	//向左扭身
    public override void OnTurnLeft(bool isTurnBack)
    {
        if (MusicManager.instance != null)
            MusicManager.instance.PlaySlide();
        // isTurnBack is sent as the event parameter, 1 for true and 0 for false.
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Turn_Left, isTurnBack ? 1 : 0));
    }
	//向右扭身
    public override void OnTurnRight(bool isTurnBack)
    {
        if (MusicManager.instance != null)
            MusicManager.instance.PlaySlide();
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Turn_Right, isTurnBack ? 1 : 0));
    }
	//跳板
    public override void OnBounceJump()
    {
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.HighJump, 0));
    }
	//掉到地上
    public override void OnGround()
    {
		GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Fall_To_Ground, 0));
	}
	//受伤
    public override void OnHurt()
    {
		GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Hurt, 0));
	}
	//死亡
    public override void OnDead()
    {
        // Setting Die sends Update to UpdateDeath, which starts the 1.5-second game-over delay.
        Master.GameState = GameState.Die;
        character.isDead = true;
        Debug.Log("PlayerControl OnDead");
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Dead, 0));
	}

	//复活
    public override void OnResurrect()
    {
        if (isPushCam)
        {
            characterMoveOutCamera();
        }
        // The resurrection animation event carries the current health value as its parameter.
        GameEventDispatcher.dispatcherEvent(this, new AnimatorEvent(AnimatorEventType.Resurrection, Healthy.instance.HealthyValue));
        // With the weapon on, the crouched pose and pausing come back. In Defense mode, nearby
        // obstacles within clearAroundRange are also hit so the revived player has room.
        if (attackCtrl.isEnableWeapon) {
            playerAnimCtrl.Reset();
            playerAnimCtrl.PlayHunkerAnim();
            Master.canPause = true;
        }
        if(Master.gameMode == GameMode.Defense) {
            attackCtrl.ClearAroundMonster();
        }
    }
    
    public override void OnDestroyObstacle()
    {
        if (DestyorObsEffectPrefab != null)
        {
            GameObject go = GameObject.Instantiate(DestyorObsEffectPrefab) as GameObject;
			// The effect is parented to the main camera at a fixed local offset, so it stays in
			// view, and is removed after 0.7 seconds.
			go.transform.parent = Camera.main.transform;
			go.transform.localPosition = new Vector3(0.02371121f,-0.2133656f,2.079678f);
            GameObject.Destroy(go, 0.7f);
        }
    }
    #endregion
}
