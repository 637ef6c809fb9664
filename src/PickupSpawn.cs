/*
 * A pooled collectible, taken either by touching the player or by being pulled in while the
 * character's magnet is on. Update runs NormalMove until the player or pet is within 10 units,
 * then MagnetMove draws it in along a fixed line with rising speed. On contact, AddPickupData
 * plays the coin sound, updates the run panel for special IDs, adds each PickupData to game data
 * and reports the pickup in level mode. DestroySelf then spawns an optional particle and returns
 * the object to the pool; OnEnable resets the per-use flags for reuse.
 */
using UnityEngine;

/// <summary>
/// 单个收集物
/// </summary>
public class PickupSpawn : SpawnBase
{
    private Transform Self;

    private Character character;

    public PickupData[] pickupDatas;
  
    private Transform playerTransform;

    /// <summary>
    /// Set on first contact so a later trigger entry in the same activation does not collect twice.
    /// </summary>
    private bool HasHit;

    private float velocity;

    private float distance;

    public GameObject particle;

    private float time;

    private Vector3 moveDirect;

    private bool startMagnet;

    private bool canBeMagnet;

    private float speed = 10f;

    void Awake()
    {
        Self = transform;
    }

    void OnEnable()
    {
        canBeMagnet = true;
        startMagnet = false;
        HasHit = false;
        character = PlayerControl.Instance.character;
        speed = 10;
        velocity = 0;
    }                          

    /// <summary>
    /// Re-enables the collider and the component, which collection and pooling switch off.
    /// </summary>
    public void Init()
    {
        collider.enabled = true;
        enabled = true;
    }

    void Update()
    {
        if (startMagnet)
        {
            MagnetMove();
        }
        else
        {
            NormalMove();
        }
    }

    void NormalMove()
    {
        if (character == null)
            character = PlayerControl.Instance.character;

        // With the magnet off, the cached target is cleared, so pet or player is chosen again when
        // the magnet turns on.
        if (character.isMagnet && canBeMagnet)
        {
            if (playerTransform == null)
            {
                // Follows the pet when one is present and is the current skill launcher.
                if (PlayerControl.Instance.character.skillCtrl.playerContainer.isHavePet &&
                    PlayerControl.Instance.character.skillCtrl.skillLauncher == SkillLauncher.PET)
                {
                    playerTransform = PlayerControl.Instance.character.skillCtrl.playerContainer.petModelCtrl.transform;
                }
                else
                    playerTransform = PlayerControl.Instance.transform;
            }

            if (Vector3.Distance(transform.position, playerTransform.position) < 10)
            {
                startMagnet = true;
                canBeMagnet = false;
                collider.enabled = false;
                speed = PlayerControl.Instance.characterState.speed * 0.4f;
                distance = Vector3.Distance(transform.position, playerTransform.position);
                // The pull starts at 60 units per second, and MagnetMove eases it towards 250.
                speed = 60;
                // Direction is fixed once, aimed half a unit above the target.
                moveDirect = (playerTransform.position + Vector3.up * 0.5f - transform.position).normalized;
            }
        }
        else playerTransform = null;
    }

    void MagnetMove()
    {
        speed = Mathf.SmoothDamp(speed, 250, ref velocity, 0.5f);
        distance -= Time.deltaTime * speed;
        // Placed by the remaining distance back along the fixed line from the moving target, so it
        // tracks the target while closing in. Under 1 unit it counts as collected.
        transform.position = playerTransform.position + Vector3.up * 0.5f - moveDirect * distance;
        if (distance < 1)
        {
            OnContactPlayer();
        }
    }

	void OnTriggerEnter (Collider player)
    {
        if (player.CompareTag("Player") && !HasHit)
        {
            playerTransform = player.transform;
            OnContactPlayer();
        }
	}

    //碰撞到角色
    void OnContactPlayer()
    {
        collider.enabled = false;
        startMagnet = false;
        canBeMagnet = false;
        HasHit = true;

        // The coin sound is played once, in AddPickupData.
        AddPickupData();

        DestroySelf();
    }

    /// <summary>
    /// 加数据
    /// </summary>
    void AddPickupData()
    {
        int removeIndex = 0;
        if (MusicManager.instance != null)
        {
            MusicManager.instance.PlayCoin();
        }

        switch (spawnID)
        {
            case 2:
                if (UIManager.instance != null)
                {
                    // When the UI manager exists, index 1 skips the first entry for IDs 2 to 4;
                    // that entry is shown by the panel animation and not added below.
                    removeIndex = 1;
                    // The argument joins prefix, type value and count with underscores, e.g. ID 2,
                    // type 3 and 5 items give "2_3_5".
                    UIManager.instance.CallPanelFunction("GameRunPanel", "PlayBingGanAni", 2 + "_" + (int)pickupDatas[0].type + "_" + pickupDatas[0].num);
                    UIManager.instance.GetPanel("GameRunPanel").SendMessage("ShowGold50", this.gameObject, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case 3:
                if (UIManager.instance != null)
                {
                    removeIndex = 1;
                    UIManager.instance.CallPanelFunction("GameRunPanel", "PlayBingGanAni", 3 + "_" + (int)pickupDatas[0].type + "_" + pickupDatas[0].num);
                    UIManager.instance.GetPanel("GameRunPanel").SendMessage("ShowGold50", this.gameObject, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case 4:
                if (UIManager.instance != null)
                {
                    removeIndex = 1;
                    UIManager.instance.CallPanelFunction("GameRunPanel", "PlayBingGanAni", 1 + "_" + (int)pickupDatas[0].type + "_" + pickupDatas[0].num);
                    UIManager.instance.GetPanel("GameRunPanel").SendMessage("ShowGold50", this.gameObject, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case 5:
                if (UIManager.instance != null)
                {
                     //收集物的时候调用箱子转动的动画
                    UIManager.instance.CallPanelFunction("GameRunPanel", "PlayBoxAni", null);
                }
                break;
        }

        for (int i = removeIndex; i < pickupDatas.Length; i++)
        {
            // Electric items are added with their id and, when that UI exists, shown through the
            // electric collect animation.
            if (pickupDatas[i].type == PickUpType.ELECTRIC)
            {
                GameDataManager.addVal(pickupDatas[i].type, pickupDatas[i].id, pickupDatas[i].num);
                if (LTUIInterface.instance != null)
                    LTUIInterface.instance.ShowElectricCollectAni(pickupDatas[i].id, pickupDatas[i].num);
            }
            else
            {
                GameDataManager.addVal(pickupDatas[i].type, pickupDatas[i].num);
            }

            // Moving coins also add to the run score, except during the tutorial.
            if (pickupDatas[i].type == PickUpType.COIN_MOVE && !TutorialManager.Instance.IsTutorial)
                DynamicData.RunScore += pickupDatas[i].num;
        }

        if(GameControl.Instance.isLevelMode)
        {
            LevelModelManager.Instance.CompareTarget(LevelType.GetPickup, spawnID);
        }
    }

    /// <summary>
    /// 销毁并回收到池中
    /// </summary>
    void DestroySelf()
    {
        if (particle != null && !QualityManager.isLow)
        {
            GameObject go = (GameObject)Instantiate(particle, transform.position, transform.rotation);
            // Parented to the target so the effect moves with it, which is why this runs before
            // playerTransform is cleared.
            go.transform.parent = playerTransform;
            Destroy(go, 1);
        }

        playerTransform = null;

        enabled = false;
        // The pool takes the object back; OnEnable and Init prepare it for its next use.
        SpawnManager.Instance.AddObjectToPool(this.gameObject);
    }
}

/// <summary>
/// 拾取物的数据
/// </summary>
[System.Serializable]
public class PickupData
{
    /// <summary>
    /// The id is read only for electric items in AddPickupData.
    /// </summary>
    public int id;
    public int num;
    public PickUpType type = PickUpType.COIN_MOVE;
}
