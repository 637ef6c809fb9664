/*
 * Runs the player's timed power-ups and pet skills. Picked-up props arrive through
 * CHARACTER_GET_PROP_EVT and start their effect at once. USE_PET_SKILL_EVT stores the event,
 * dispatches an animator event and pauses the game; later animation callbacks resume it through
 * onSkillShowOver, which starts the effect named by the stored event. Each timed effect sets a
 * flag on Character, resets its timer and stores a duration scaled by CheckDurationAdd. Update
 * advances the timers only while the game is Running, and calls endSkill when a timer runs out to
 * clear the flag and remove its particle object.
 */
using UnityEngine;
using System.Collections;

public class SkillControl : MonoBehaviour {
	private Character character;
	private CharacterControl characterCtrl;
	private Transform trans;
	
	public AnimationCurve growAnim;
	public float scaleSize = 2f;

	public ShipsControl playerContainer;
    public GameObject ShieldPrefab;
    public GameObject CleanObstaclePrefab;
	public GameObject MagicEffectPrefab;
	public GameObject MagnetEffectPrefab;
	public GameObject BoomEffectPrefab;
    public GameObject SpeedUpEffectPrefab;
	private GameObject shieldParticle;
    public GameObject skillShowCamera;
    public GameObject skillShowMaskCamera;
	/// <summary>
	/// Null until the first accepted pet skill; the animation callbacks and onSkillShowOver read
	/// the skill type and duration from it.
	/// </summary>
	private UsePetSkillEvent gameEvent = null;
	private bool isSkilling = false;
	public float rideTime = 0f;
	public float rideDuration = 10f;
	private GameObject magicEffectObj = null;
	private GameObject magnetEffectObj = null;
    public SkillLauncher skillLauncher = SkillLauncher.NONE;

	/// <summary>
	/// The value Vector3.up * 100 marks "not yet recorded", so the pet's resting position is
	/// captured only once.
	/// </summary>
	private Vector3 petOriginalPos = Vector3.up * 100;
	private GameObject flyerItem = null;
	private int flyType = 0;
	public float flySpeedMultiplier = 2f;
	public float flySpeed = 60f;
	public float flyHeight = 10f;
	public float flyDuration = 10f;
    private float flyTime = 10f;

	/// <summary>
	/// Each *Time field counts seconds since its effect started, and Update compares it with the
	/// matching *Duration.
	/// </summary>
	public float magnetTime = 0f;
	public float magnetDuration = 10f;

	public float shieldTime = 0f;
	public float shieldDuration = 10f;

    private float speedUpTime = 0f;
    private float SpeedUpDuration = 10f;
	
	public void Awake() {		
		trans = transform;
		character = GetComponent<Character> ();
		characterCtrl = GetComponent<CharacterControl> ();
		playerContainer = GetComponentInChildren<ShipsControl> ();
	}

	// Use this for initialization
	public void Start () {
		GameEventDispatcher.addListener ("CHARACTER_GET_PROP_EVT", OnCharacterGetProp);
		GameEventDispatcher.addListener ("USE_PET_SKILL_EVT", OnCharacterUsePetSkill);
	}
    private void OnDestroy()
    {
        GameEventDispatcher.removeListener("CHARACTER_GET_PROP_EVT", OnCharacterGetProp);
        GameEventDispatcher.removeListener("USE_PET_SKILL_EVT", OnCharacterUsePetSkill);
    }
	// A magnet, speed-up or shield that is still on keeps its effect.
	private void DestroyAllParticle() {
		if(magicEffectObj != null) Destroy(magicEffectObj);
		if(magnetEffectObj != null && !character.isMagnet && !character.isSpeedUp) Destroy(magnetEffectObj);
		if(shieldParticle != null && !character.isShield) Destroy(shieldParticle);
	}

	//1.创建技能CG
	public void CreateSkillCG() {
        SkillManager.Instance.CreateSkillCG();
	}

	//2.开始技能动画
    public void startSkillShow()
    {
        // With the state no longer Running, Update returns early, so every effect timer freezes
        // for the length of the skill show.
        Master.GameState = GameState.Pause;
	    DestroyAllParticle();
	}

    //3.技能动画开始
    public void onSkillStartAniStart() { }

	//4.技能动画开始结束 开始播放技能效果
	public void onSkillStartAniOver() {
		Debug.Log("onSkillStartAniOver");
		// Stopping by name before starting means a repeated callback restarts the sequence instead
		// of running two copies.
		StopCoroutine("doSkillStartAniOverI");
		StartCoroutine("doSkillStartAniOverI");
	}
	private IEnumerator doSkillStartAniOverI() {
		// Grow-up plays the magic effect, waits 1.5 s, scales the player model to scaleSize times
		// this object's local scale (1 × 2 = 2 with the default), waits another 1.1 s, then
		// removes the effect.
		if (gameEvent.skillType == SkillType.GrowUp) {
			if(magicEffectObj != null) Destroy(magicEffectObj);
			magicEffectObj = Instantiate(MagicEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			if(playerContainer.petModelCtrl != null)
				magicEffectObj.transform.parent = playerContainer.transform;
			else
				magicEffectObj.transform.parent = playerContainer.transform;
			magicEffectObj.transform.localEulerAngles = Vector3.zero;
			magicEffectObj.transform.localPosition = Vector3.zero;

			yield return new WaitForSeconds(1.5f);
			ModelScaler.instance.ScaleModel(playerContainer.PlayerContainer.gameObject,
			                               trans.localScale * scaleSize, growAnim);
			yield return new WaitForSeconds(1.1f);
			if(magicEffectObj != null) Destroy(magicEffectObj);
		} else if (gameEvent.skillType == SkillType.CLEANOBSTACLE) {
		}
		// Every skill type reaches onSkillShowOver here; grow-up reaches it only after its waits.
		onSkillShowOver ();
	}
	
	//5.技能动画结束，显示技能动画的Foucuse和NGUI信息
	public void onSkillShowOver() {
		Debug.Log("onSkillShowOver");
        // Grow-up has no case below and falls to default, since its effect is the scaling already
        // done.
        Master.GameState = GameState.Running;
		switch (gameEvent.skillType) {
		case SkillType.FLY_BY_PET:
			// Type 1 requests a pet-carried flight; StartFly turns it into type 2 when there is no
			// pet.
			StartFly(gameEvent.duration, 1);
			break;
		case SkillType.MAGNET:
			UseMagnet(gameEvent.duration, SkillLauncher.PET);
			break;
		case SkillType.CLEANOBSTACLE:
			CleanObstacle();
			break;
		case SkillType.RIDE_DRIVER:
			StartRideDriver(gameEvent.duration);
			break;
		case SkillType.SHIELD:
			EquipShield(gameEvent.duration);
			break;
        case SkillType.SPEEDUP:
            SpeedUp(gameEvent.duration);
            break;
		case SkillType.OBSTACLE_TO_GOLD:
			ObstacleToGold ();
			break;
        default:
            break;
		}
	}
    public void SpeedUp(float duration)
    {
        character.isSpeedUp = true;
        speedUpTime = 0f;
        // The timer uses the scaled duration, while StartAcc receives the unscaled value.
        SpeedUpDuration = CheckDurationAdd(duration);
        characterCtrl.characterState.StartAcc(duration);

        // Invincibility lasts 1.5 s longer than the unscaled duration.
        character.healthy.SetInvincible(duration + 1.5f);

        if (magnetEffectObj != null) { Destroy(magnetEffectObj); }
        // The speed-up effect is stored in magnetEffectObj, so starting or ending a magnet also
        // removes it.
        magnetEffectObj = Instantiate(SpeedUpEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        if (playerContainer.petModelCtrl != null) magnetEffectObj.transform.parent = playerContainer.petModelCtrl.transform;
        magnetEffectObj.transform.localPosition = new Vector3(-0.4f, 0f, 1f);
        magnetEffectObj.transform.localEulerAngles = Vector3.zero;
    }
    public void EndSpeedUp() {
        character.isSpeedUp = false;
    }
	//获得道具
	public void OnCharacterGetProp(object obj, GameEvent gameEvent) {
        CharacterGetPropEvent evt = gameEvent as CharacterGetPropEvent;
		// A prop that carries no duration gets 10 seconds.
		if (evt.duration == 0) {
			evt.duration = 10f;
		}
        Debug.Log("OnCharacterGetProp:" + evt.propType);
        switch (evt.propType) {
		case PropSpawnType.Magnet:
			UseMagnet(evt.duration);
			break;
		case PropSpawnType.Flyer:
			StartFly(evt.duration, 2);
			break;
		case PropSpawnType.Shield:
			EquipShield(evt.duration);
			break;
		case PropSpawnType.PetItem:
			// For a pet item, the duration field holds the pet number: 3.0 or 3.7 both give pet id
			// 2.
			onGotPetProp(Mathf.FloorToInt(evt.duration) - 1);
			break;
		case PropSpawnType.SkillItem:
			// A skill item starts nothing here; it is only broadcast again as a PickUpPropEvent.
			GameEventDispatcher.dispatcherEvent ( this, new PickUpPropEvent((int)PropSpawnType.SkillItem));
			break;
		}
	}
	private void onGotPetProp(int petId) {
		Debug.Log("onGotPetProp:" + petId);
		// The pet choice is saved and announced before the pet model is rebuilt on the container.
		GameDataManager.setVal( G_DataType.Data_Current_Pet, petId);
		GameEventDispatcher.dispatcherEvent ( this ,new PickUpPetEvent(petId));
		playerContainer.petId = petId;
		playerContainer.CreatePet ();
	}
	
	public void OnCharacterUsePetSkill(object obj, GameEvent _gameEvent) {
		Debug.Log ("OnCharacterUsePetSkill");
        // When skills are blocked, the call returns before gameEvent is replaced, so the earlier
        // event stays stored.
        if (!SkillManager.Instance.canUseSkill) return;
		gameEvent = _gameEvent as UsePetSkillEvent;

		bool isSkillCG = true;
		// Each case either dispatches the animator event and later pauses for the show, acts at
		// once and skips the show, or returns without doing anything.
		switch (gameEvent.skillType) {
		case SkillType.GrowUp:
			character.isGrowUp = true;
			character.isInvicinble = true;
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.GrowUp));
			break;
		case SkillType.FLY_BY_PET:
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.FLY_BY_PET));
			break;
		case SkillType.MAGNET:
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.MAGNET));
			break;
		case SkillType.CLEANOBSTACLE:
			// The clean-obstacle skill skips the paused show and hands off to SkillManager's CG.
			isSkillCG = false;

			CreateSkillCG();
			break;
		case SkillType.RIDE_DRIVER:
			StartRideDriver(gameEvent.duration);
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.RIDE_DRIVER));
			// Returning skips startSkillShow: the driver ride starts at once, with no pause.
			return;
		case SkillType.SHIELD:
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.SHIELD));
			break;
        case SkillType.SPEEDUP:
            GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.SPEEDUP));
            break;
		case SkillType.OBSTACLE_TO_GOLD:
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.OBSTACLE_TO_GOLD));
			break;
		case SkillType.RIDE_AIRSHIP:
			playerContainer.StartRideAirShip();
			isSkillCG = false;
			// 骑乘关卡：骑上飞船和骑上坐骑一样算一次
			if (GameControl.Instance.isLevelMode && LevelModelManager.Instance.CompareTarget(LevelType.CatchRide))
				GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
			break;
		default:
			return;
		}
		// startSkillShow pauses the game and clears particles; the effect itself starts later in
		// onSkillShowOver.
		if (isSkillCG) startSkillShow();
	}
	
	public void StartRideDriver(float duration) {
		Debug.Log ("SkillControl StartRideDriver!");
		character.isRide = true;
		rideTime = 0f;
		// Unlike the other effects, the ride duration is not passed through CheckDurationAdd.
		rideDuration = duration;
		playerContainer.startRide ();
		// 骑乘关卡的进度和杀boss一样记在 LEVEL_KILLNUM_NUM
		if (GameControl.Instance.isLevelMode && LevelModelManager.Instance.CompareTarget(LevelType.CatchRide))
			GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
	}
	public void EndRideDriver() {
		Debug.Log("EndRideDriver");
		// The guard lets EndRideDriver be called again without calling endRide a second time.
		if (character.isRide) {
			character.isRide = false;
			playerContainer.endRide();
		}
	}

	public void UseMagnet(float duration, SkillLauncher _skillLauncher = SkillLauncher.PLAYER)
    {
        skillLauncher = _skillLauncher;
        // Only a pet-launched magnet creates a particle object, and it first removes any existing
        // one, including the speed-up effect stored in the same field.
        if (skillLauncher == SkillLauncher.PET)
        {
            if (magnetEffectObj != null) { Destroy(magnetEffectObj); }
            magnetEffectObj = Instantiate(MagnetEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            if (playerContainer.petModelCtrl != null) magnetEffectObj.transform.parent = playerContainer.PetContainer.transform;
            magnetEffectObj.transform.localPosition = new Vector3(0.6439494f, 0.1308687f, 0.09444891f);
            magnetEffectObj.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }

		// Using the magnet again restarts its timer with the new duration; the remaining time is
		// not added.
		magnetDuration = CheckDurationAdd(duration);
		magnetTime = 0f;
		character.isMagnet = true;
	}

	public void EquipShield(float duration) {
		shieldDuration = CheckDurationAdd(duration);
		shieldTime = 0f;
		character.isShield = true;
		if(shieldParticle != null) Destroy (shieldParticle);
		// At most one shield particle exists; it is attached to the player 0.83 units above its
		// origin.
		shieldParticle = Instantiate (ShieldPrefab) as GameObject;
		shieldParticle.transform.parent = trans;
		shieldParticle.transform.localPosition = new Vector3(0f, 0.83f, 0f);
		shieldParticle.transform.localRotation = Quaternion.identity;
		shieldParticle.SetActiveRecursively(true);
	}
	public void DestroyShield() {
		character.isShield = false;
		if(shieldParticle != null) Destroy(shieldParticle);
	}

	public void CleanObstacle() {
		// The prefab is placed at the player's position and rotation. endSkill then runs at once;
		// it has no case for this type, so it only notifies the pet.
		GameObject go = Instantiate (CleanObstaclePrefab) as GameObject;
		go.transform.position = trans.position;
		go.transform.rotation = trans.rotation;
        endSkill(SkillType.CLEANOBSTACLE);
	}

	/// <summary>
	/// 障碍物变金币
	/// </summary>
	public void ObstacleToGold () {
		// 清屏范围内前方的障碍物，原地换成金币（收集物 1），障碍物像被打掉一样离开跑道
		Collider[] targets = Physics.OverlapSphere(trans.position, PlayerControl.Instance.attackCtrl.clearAroundRange, 1 << LayerMask.NameToLayer("Obstacle"));
		foreach (Collider target in targets) {
			ObstacleComponent obstacle = target.transform.GetComponent<ObstacleComponent>();
			if (obstacle == null && target.transform.parent != null)
				obstacle = target.transform.parent.GetComponent<ObstacleComponent>();
			// Obstacles behind the player are skipped: one 3 units behind has a local z of -3.
			if (obstacle == null || trans.InverseTransformPoint(obstacle.transform.position).z < 0) continue;
			// Collectible kind 1 is taken from the spawner, moved to the obstacle, activated and
			// initialised before the obstacle is removed.
			GameObject gold = SpawnManager.Instance.GetSpawnObject(SpawnType.收集物, 1);
			gold.transform.position = obstacle.transform.position;
			gold.SetActive(true);
			gold.GetComponent<PickupSpawn>().Init();
			obstacle.OnDestroy();
		}
		endSkill (SkillType.OBSTACLE_TO_GOLD);
	}
	
	/// <summary>
	/// Records the pet's resting position once before moving it to the riding offset; FlyByPetEnd
	/// puts it back.
	/// </summary>
	private void FlyByPetStart() {
		if(playerContainer.isHavePet) {
			playerContainer.playerModelCtrl.startFlyByPet();
			if(petOriginalPos == Vector3.up * 100)
				petOriginalPos = playerContainer.PetContainer.transform.localPosition;
			playerContainer.PetContainer.transform.localPosition = new Vector3(0.9559141f, 0.2676792f, -0.3746948f);
		}
	}
	private void FlyByPetEnd() {
		if(playerContainer.isHavePet) {
			playerContainer.PetContainer.transform.localPosition = petOriginalPos;
		}
	}
	private void FlyByItemStart() {
		flyerItem.transform.localScale = Vector3.one;
		flyerItem.transform.localPosition = new Vector3(-1.638311f,0.6439089f,0.3937455f);
		flyerItem.transform.localEulerAngles = new Vector3(1.784793f,-92.84464f,4.055311f);
	}
	private void FlyByItemEnd() {
		Destroy(flyerItem);
		flyerItem = null;
	}
	private void StartFly(float duration, int type) {
		flyType = type;
		// Without a pet, every flight uses the item type 2.
		if(!playerContainer.isHavePet) flyType = 2;
		// The fly animation is dispatched only when a flight starts; picking up another flyer in
		// the air extends the flight without replaying it.
		if(!character.isFly)
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Use_Skill, (int)SkillType.FLY_BY_ITEM));
		character.isInvicinble = true;
		character.isFly = true;
		character.flyHeight = flyHeight;
		character.flySpeedMultiplier = flySpeedMultiplier;
		character.flySpeed = flySpeed;
		flyTime = 0f;
		// The timer restarts with a scaled duration: 10 s with a propTimeAdd of 0.5 gives 15 s,
		// and the camera speed effect gets the same length.
		flyDuration = CheckDurationAdd(duration);
		CameraEffects.Instance.StartSpeedEffect (flyDuration);
		if (playerContainer.isHavePet) {
			if (petOriginalPos == Vector3.up * 100)
				petOriginalPos = playerContainer.PetContainer.transform.localPosition;
			// The pet returns to its recorded resting position in case a pet flight had moved it.
			playerContainer.PetContainer.transform.localPosition = petOriginalPos;
		}
		if (flyerItem != null) {
			Destroy(flyerItem);
			flyerItem = null;
		}
	}
	public void EndFly() {
		if (character.isFly) {
			character.isFly = false;
			// Ending a flight sets isJump, gives 2 s of invincibility and sends Rise_To_Air so the
			// character comes down from the air.
			character.isJump = true;
			character.isInvicinble = false;
			character.healthy.SetInvincible(2f);
			Master.gameMode = GameMode.NormalRun;
			GameEventDispatcher.dispatcherEvent(characterCtrl, new AnimatorEvent(AnimatorEventType.Rise_To_Air, 0));
            RainbowManger.instance.ExitRainbowRoad();
		}
	}
	public void Update()
    {
		if (Master.GameState != GameState.Running)
			return;
		if (character.isFly) {
            if (GameControl.Instance.isLevelMode)
            {
                // Each active effect adds its own deltaTime, so a magnet and a shield together add
                // two frames' worth each frame.
                DynamicData.UsePropTime += Time.deltaTime;
            }
			flyTime += Time.deltaTime;
			// The comparison is strict, so the effect ends on the first frame after its time
			// passes the duration.
			if (flyTime > flyDuration) {
				endSkill(SkillType.FLY_BY_ITEM);
			}
		}
		if (character.isMagnet) {
            if (GameControl.Instance.isLevelMode)
            {
                DynamicData.UsePropTime += Time.deltaTime;
            }
			magnetTime += Time.deltaTime;
			if(magnetTime > magnetDuration) {
				endSkill(SkillType.MAGNET);
			}
		}
		if (character.isShield) {
            if (GameControl.Instance.isLevelMode)
            {
                DynamicData.UsePropTime += Time.deltaTime;
            }
			shieldTime += Time.deltaTime;
			if(shieldTime > shieldDuration) {
				endSkill(SkillType.SHIELD);
			}
		}
        if (character.isSpeedUp)
        {
            if (GameControl.Instance.isLevelMode)
            {
                DynamicData.UsePropTime += Time.deltaTime;
            }
            speedUpTime += Time.deltaTime;
            if (speedUpTime > SpeedUpDuration)
            {
                endSkill(SkillType.SPEEDUP);
            }
        }
		// Only the driver ride (StartRideDriver) has a duration; the airship's isRide is not timed.
		if (character.isRide && playerContainer.isDriver) {
			rideTime += Time.deltaTime;
			if (rideTime > rideDuration) endSkill(SkillType.RIDE_DRIVER);
		}
	}
	
	private void endSkill(SkillType skillType) {
		// The pet is told on every ending, including types that have no case below.
		if (playerContainer.isHavePet && playerContainer.petModelCtrl != null) playerContainer.petModelCtrl.onSkillEnd();
		// The speed-up's effect ends here (EndMagnet removes the magnet's); other endings keep it.
		if (magnetEffectObj != null && skillType == SkillType.SPEEDUP) { Destroy(magnetEffectObj); }
		
		if (Application.isEditor) Debug.Log ("endSkill:" + skillType);
		switch (skillType) {
		// Grow-up is not timed in Update, so this case runs only when something calls endSkill
		// with GrowUp.
		case SkillType.GrowUp:
			EndGrowUp();
			break;
		case SkillType.MAGNET:
			EndMagnet();
			break;
		case SkillType.FLY_BY_PET:
		case SkillType.FLY_BY_ITEM:
			EndFly();
			break;
		case SkillType.RIDE_DRIVER:
			EndRideDriver();
			break;
		case SkillType.SHIELD:
			EndShield();
			break;
        case SkillType.SPEEDUP:
            EndSpeedUp();
		    break;
		}
	}
	public void EndGrowUp() {
		if (character.isGrowUp) {
			character.isGrowUp = false;
			character.isInvicinble = false;
			// After grow-up the model scales to 1.1 and the player gets 1.5 s of invincibility.
			character.healthy.SetInvincible(1.5f);
			ModelScaler.instance.ScaleModel(playerContainer.PlayerContainer.gameObject,
			   Vector3.one * 1.1f, growAnim);
			GameEventDispatcher.dispatcherEvent(this, new ChangeCameraAttriEvent( 0f, 1f, 1f, 0f));
		}
	}
	private void EndMagnet() {
		character.isMagnet = false;
		if(magnetEffectObj != null) Destroy(magnetEffectObj);
    }
    private void EndShield()
    {
		character.isShield = false;
		// Unlike DestroyShield, this removes the particle without a null check.
		Destroy(shieldParticle);
	}

	#region helper functions
	private float CheckDurationAdd(float duration) {
		if (characterCtrl.IsPlayer) {
			// Only the player gets the bonus: 10 s with a propTimeAdd of 0.2 becomes 12 s, and
			// other characters keep the given value.
			duration *= (1 + PlayerControl.Instance.playerAttribute.propTimeAdd);
		}
		return duration;
	}
	#endregion
}
