/*
 * Handles the player's combat. Awake registers the singleton and builds the Obstacle and Ground
 * layer masks. Each frame in the Running state, LateUpdate advances the shield timer and, unless
 * the player is rolling, casts a forward ray that knocks away obstacles. StartSingleManBattle
 * switches to Defense mode and enables the main emitter at the role's level. It depends on
 * monsterGenManager, which a StopAndDefense trigger assigns. The clear, missile and bomb skills
 * all use the same raycast field and coroutines that send OnHurt to obstacle roots.
 */
using UnityEngine;
using System.Collections;

public class PlayerAttackCtrl : MonoBehaviour {
	public static PlayerAttackCtrl Instance;
    public int driverId = 1;//掌舵函数标志
    public float rayDis = 5f;//检测障碍物的距离

    public BulletEmitter bulletEmitter;
    public BulletEmitter shipBulletEmitter;
    public GameObject HPBarPrefab;
    GameObject hpBar;
	[HideInInspector]
    public Transform self;
    public bool showRayLine;

	public int AttackAnimID;//撞击角度预设号    
    public GameObject beatParticle;
    
    [HideInInspector]
    public PlayerControl playerControl;

    [HideInInspector]
    public MonsterGeneratorManager monsterGenManager;

    public DefenseTowerCtrl defenseTowerCtrl;
    
    public float clearAroundRange = 100;//清怪距离

    public GameObject clearAroundParticle;//清屏特效

    public bool isShield = false;
    public GameObject shieldObject;
    public float shieldDuration = 10.0f;
    
    public GameObject missilePrefab;
    public GameObject superBombPrefab;

	#region 接口操作

	// Use this for initialization
	public void Awake () {
        // The last Awake wins Instance, so only one PlayerAttackCtrl should exist in a scene.
        Instance = this;
		self = transform;
        obstacleLayerMask = 1 << LayerMask.NameToLayer("Obstacle");
        groundLayer = 1 << LayerMask.NameToLayer("Ground");
        playerControl = GetComponent<PlayerControl>();
	}

    /// <summary>
    /// Records that the driver button was requested while no LTUIInterface was present.
    /// </summary>
    bool isShowSummonBtn = false;
    public void ShowSummonButton() {
        // Returns at once if already paused, so repeated calls do not stop the player twice or
        // reopen the button.
        if(Master.GameState == GameState.Pause) return;
        Master.GameState = GameState.Pause;
        PlayerControl.Instance.currentSpeed = 0;
        if (LTUIInterface.instance != null)
            LTUIInterface.instance.ShowDriverButton();
        else {
            isShowSummonBtn = true;
        }
    }
	
	public void OnEnable () {
		Init ();	
	}

	/// <summary>
	/// Runs on every enable and turns off the main emitter and the shield visual. isShield itself
	/// is left as it is.
	/// </summary>
	public void Init(){
        bulletEmitter.DisableEmitter();
        isEnableWeapon = false;
        if (shieldObject != null)
            shieldObject.SetActive(false);
	}

    public void CreateBeatParticle() {
        if(beatParticle != null)
        {
            // The particle is parented to the player model at its local origin, so it follows the
            // model, and is removed after 2 seconds.
            GameObject go = Instantiate(beatParticle) as GameObject;
            go.transform.parent = playerControl.playerModelCtrl.transform;
            go.transform.localPosition = Vector3.zero;
            Destroy(go, 2.0f);
        }
    }

    public void SetBulletEmitterType(BulletEmitterType type) {
        if (bulletEmitter != null)
            bulletEmitter.type = type;
        if (shipBulletEmitter != null)
            shipBulletEmitter.type = type;
    }

    public void EnableWeapon(BulletEmitter bulletEmitter) {
        // Replaces the stored ship emitter with the one passed in and fires it at the equipment
        // weapon level, or at level 1 when no EquipmentManager exists. The main emitter copies its
        // type and is marked as main.
        shipBulletEmitter = bulletEmitter;
        int weaponLv = 1;
        if (EquipmentManager.instance != null)
            weaponLv = EquipmentManager.instance.GetWeaponLevel();
        shipBulletEmitter.EnableEmitter(weaponLv);
        if (this.bulletEmitter != null)
        {
            this.bulletEmitter.type = shipBulletEmitter.type;
            this.bulletEmitter.isMain = true;
        }
        isEnableWeapon = true;
        
    }

    //跳转进入单人炮台模式
    public void StartSingleManBattle() {
        // The Defense check makes the call happen only once. After it the mode is set, spawns are
        // cleared, speed is zeroed and the UI switches. The emitter's firePoint is then reparented
        // under the ship container so it stays with the player.
        if(Master.gameMode == GameMode.Defense) return;
        Master.SetGameMode(GameMode.Defense);
        SpawnManager.Instance.Clean();
        CameraFollow.Instance.SetCompleteAnimID(1);
        PlayerControl.Instance.currentSpeed = 0;
        //炮台UI模式
        if (LTUIInterface.instance != null)
            LTUIInterface.instance.ChangeTowerUIModel();
        bulletEmitter.EnableEmitter(RoleManager.instance.GetRoleLevel(GameDataManager.getCurrentRoleId()));
        bulletEmitter.firePoint.parent = PlayerControl.Instance.playerContainer.transform;
        isEnableWeapon = true;
        Master.canPause = true;
        // This throws if monsterGenManager was never assigned, which the StopAndDefense trigger
        // normally does.
        PlayerControl.Instance.attackCtrl.monsterGenManager.Init();
        if (defenseTowerCtrl != null)
            defenseTowerCtrl.Init();
        SkillManager.Instance.canUseSkill = true;
    }
    
	#endregion

    public bool isDebug = false;

	void LateUpdate () {
        if(Master.GameState == GameState.Running) {
            // The shield's time runs on while rolling.
            if(isShield)
                UpdateShield();
            // Obstacle collisions are skipped while rolling, so rolling passes obstacles without
            // knocking them away.
            if(playerControl.character.isRoll) return;
            UpdateAttackInRunning();
        }
	}

    #region 跑酷的碰撞检测
    RaycastHit hit;
    int groundLayer;
    int obstacleLayerMask;//障碍物层级的mask

    public bool isEnableWeapon = false;//是否开启武器开火

    /// <summary>
    /// preObsComp remembers the last obstacle handled, so a ray that hits the same obstacle over
    /// several frames counts it only once.
    /// </summary>
    ObstacleComponent obsComp, preObsComp;
    public void UpdateAttackInRunning() {
        Ray ray = new Ray(self.position, self.forward);

        if(showRayLine)
            Debug.DrawRay(self.position, self.forward * rayDis, Color.yellow);
        if(Physics.Raycast(ray, out hit, rayDis, obstacleLayerMask)) {

            ObstacleComponent obsCom = hit.transform.GetComponent<ObstacleComponent>();
            if(obsCom == null)
                obsCom = hit.transform.parent.GetComponent<ObstacleComponent>();
            if(obsCom != null && preObsComp != obsCom) {
                preObsComp = obsCom;
                if(obsCom.triggerResult == TriggerResult.碰撞击飞) {
                    CameraFollow.Instance.ShakeCamera();
                    // Integer Random.Range excludes its maximum, so the animation id is 1 or 2.
                    AttackAnimID = Random.Range(1, 3);
                    GameEventDispatcher.dispatcherEvent(this, new CharacterHitEvent(playerControl));
                    obsCom.OnDestroy();//撞飞即消灭
                }
            }
        }
    }
    #endregion

    #region 怪物血量条

    public GameObject GetHpBar() {
        // Created lazily on first request; later calls return the same instance.
        if(hpBar == null)
            hpBar = GameObject.Instantiate(HPBarPrefab) as GameObject;
        return hpBar;
    }

    #endregion

    #region 清屏特效
	
	public void UpgradeShipLevel(int level){
		if(shipBulletEmitter != null){
			shipBulletEmitter.Upgrade(level);
		}
	}

	public void ClearAroundMonster(){
		// Uses the Inspector range, 100 by default, and then spawns the clear effect at the
		// player.
		ClearAroundMonster(clearAroundRange);
		if(clearAroundParticle != null)
			GameObject.Instantiate(clearAroundParticle, self.position, Quaternion.identity);
	}

	public void ClearAroundMonster(float range){
		StartCoroutine(BombAround(range));
	}

	IEnumerator BombAround(float range){
		// Sends OnHurt with 100000 to each collider's parent and yields one frame after every
		// collider. For example, 30 colliders take 30 frames. A root with several colliders gets
		// one message per collider, and colliders without a parent are skipped.
		Collider[] targets = Physics.OverlapSphere(self.position, range, 1 << LayerMask.NameToLayer("Obstacle"));

		for(int i = 0; i < targets.Length; i++){
			Transform root = targets[i].transform.parent;
			if(root != null)
				root.SendMessage("OnHurt", 100000, SendMessageOptions.DontRequireReceiver);
			yield return 1;
		}
	}

    #endregion

    #region 超强技能

    public void UseSuperShield() {
        // Setting the timer back to 0 means using the shield again while it is active gives it the
        // full duration once more.
        isShield = true;
        shieldTime = 0;
        if(shieldObject != null)
            shieldObject.SetActive(true);
    }
    float shieldTime = 0;
    void UpdateShield() {
        // The timer only advances from LateUpdate in the Running state, so paused time does not
        // count toward shieldDuration (10 seconds by default).
        shieldTime += Time.deltaTime;
        if(shieldTime > shieldDuration) {
            isShield = false;
            if(shieldObject != null)
                shieldObject.SetActive(false);
        }
    }

    public void UseMissile(Vector3 screenPosition) {
        Ray ray = Camera.mainCamera.ScreenPointToRay(screenPosition);
        // The missile is spawned only where the screen point hits the Ground layer, placed
        // missile.height above the hit point. A prefab without DefenseMissile spawns nothing.
        if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer)) {
            if(missilePrefab) {
                DefenseMissile missile = missilePrefab.GetComponent<DefenseMissile>();
                if(missile != null) {
                    GameObject.Instantiate(missilePrefab, hit.point + Vector3.up * missile.height, missilePrefab.transform.rotation);
                }
            }
            else
            {
                Debug.LogError("请在 PlayerAttack 中添加导弹预制体！");
            }
        }
        else {
            Debug.LogError("导弹发射点不在地面范围内！");
        }
    }

    public void UseSuperBomb() {
        StartCoroutine(SuperBomb());
    }

    IEnumerator SuperBomb() {
        if(superBombPrefab != null) {
            // The effect is placed where the screen centre's ray meets the ground and destroyed
            // after 2 seconds. The clear after the 0.5-second wait happens even when there is no
            // prefab or no ground hit.
            Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            if(Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer)) {
                Destroy(GameObject.Instantiate(superBombPrefab, hit.point, Quaternion.identity), 2.0f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        // A range of 10000 reaches every Obstacle collider near the player.
        ClearAroundMonster(10000);
        if(MusicManager.instance != null)
            MusicManager.instance.PlayBombBoom();
        CameraFollow.Instance.ShakeCamera();
    }

    #endregion
}
