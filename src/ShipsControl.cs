/*
 * Builds and swaps the models that ride with the player: the hero from Resources by role index, an
 * optional pet from the pet model manager, a ground ride driver, and an air ship. Init stores a
 * callback, starts the hero coroutine and resets health; the callback fires one second after the
 * hero is placed and is then cleared. startRide moves the player container onto the driver's bone
 * and endRide puts it back using the parent and pet position saved on the first ride.
 * StartRideAirShip spawns the ship, gives its emitter to the attack controller and, through
 * DriveAirShip, seats the hero on it before the game resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipsControl : MonoBehaviour {

    [HideInInspector]
    public GameObject Pet = null;
    [HideInInspector]
    public GameObject PetContainer = null;

    [HideInInspector]
    public GameObject Driver = null;
    [HideInInspector]
    public GameObject DriverContainer = null;

    private Healthy healthy;

    [HideInInspector]
    public GameObject playerObj;
    [HideInInspector]
    public PlayerModelController playerModelCtrl;
    public GameObject PlayerContainer = null;
    [HideInInspector]
    public PetModelController petModelCtrl;
    [HideInInspector]
    public int petId;
    [HideInInspector]
    public bool isHavePet = false;
    [HideInInspector]
    public DriverModelController driverModelCtrl;
    [HideInInspector]
    public bool isDriver = false;
    /// <summary>
    /// Stays -1 until CreatePlayer reads the current role index.
    /// </summary>
    int playerId = -1;

    private OnPlayerInitCallback onPlayerInitCallback;
    /// <summary>
    /// endRide never clears this, so later rides reuse the parent saved by the first.
    /// </summary>
    private Transform tempPlayerParent = null;
    private Vector3 tempPetConPos = Vector3.zero;

    /// <summary>
    /// Holds the spawned ship until a new StartRideAirShip replaces it.
    /// </summary>
    private GameObject AirShip = null;
    public float gotoShipSpeed = 10f;
    public float airShipHeight = 1.5f;
    public int airShipCameraID = 3;

    public CharacterControl characterCtrl;

    void Awake()
    {
        // Init calls healthy.Init, so Awake must have found a Healthy child first.
        healthy = GetComponentInChildren<Healthy>();
    }

    public delegate void OnPlayerInitCallback();

    public void Init(OnPlayerInitCallback _callback)
    {
        onPlayerInitCallback = _callback;
        InitContainer();
        healthy.Init();
    }

    private void InitContainer()
    {
        StartCoroutine(CreatePlayer());
    }

    /// <summary>
    /// Resets health through the PlayerControl singleton's container, not through the local healthy
    /// field.
    /// </summary>
    public void UpgradeRoleInGame()
    {
        PlayerControl.Instance.playerContainer.healthy.ResetHealth();
    }

    private IEnumerator CreatePlayer()
    {
        playerId = GameDataManager.getCurrentRoleIndex();

        if (playerObj != null)
        {
            // Destroy waits for the frame's end: the old hero leaves the container now, so its
            // renderers are not collected below.
            playerObj.transform.parent = null;
            Destroy(playerObj);
            playerObj = null;
        }
        // The Resources path is one-based: role index 2 loads "Players/Player_3_2", and index 0
        // loads "Players/Player_1".
        if (playerId == 2)
        {
            playerObj = Instantiate(Resources.Load("Players/Player_" + (playerId + 1) + "_2",
                                                typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        }
        else
        {
            playerObj = Instantiate(Resources.Load("Players/Player_" + (playerId + 1),
                                            typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
        }

        // The hero is reset to the container's origin, rotation and unit scale.
        playerObj.transform.parent = PlayerContainer.transform;
        playerObj.transform.localPosition = Vector3.zero;
        playerObj.transform.localRotation = Quaternion.identity;
        playerObj.transform.localScale = Vector3.one;
        playerModelCtrl = playerObj.GetComponent<PlayerModelController>();
        if (playerModelCtrl != null)
        {
            playerModelCtrl.Init(PlayerControl.Instance, false);
        }
        // Gathers every SkinnedMeshRenderer under this object, after the new hero has been
        // parented, for the health component.
        healthy.renders = GetComponentsInChildren<SkinnedMeshRenderer>();
        Resources.UnloadUnusedAssets();
        // The callback runs one second later and is cleared, so it fires at most once for each
        // Init.
        yield return new WaitForSeconds(1f);
        if (onPlayerInitCallback != null)
            onPlayerInitCallback();

        onPlayerInitCallback = null;
    }

    /// <summary>
    /// Replaces any current pet and records the pet index in game data, or -1 when no model is
    /// returned.
    /// </summary>
    public void CreatePet()
    {
        petId = GameDataManager.getCurrentPetIndex();
        isHavePet = false;
        if (Pet != null)
        {
            Destroy(Pet);
            Pet = null;
        }
        // A negative pet index means no pet; the old pet is gone, isHavePet stays false and the
        // stored in-game pet value is left untouched.
        if (petId < 0) return;
        // Without a pet model manager, Pet stays null and the else branch stores -1.
        if (PetModelManager.SharedPetModelManager() != null)
            Pet = PetModelManager.SharedPetModelManager().GetPetModel(petId, ModelType.InGame);

        if (Pet)
        {
            Pet.transform.parent = PetContainer.transform;
            Pet.transform.localPosition = Vector3.zero;
            Pet.transform.localRotation = Quaternion.identity;
            Pet.transform.localScale = Vector3.one;
            petModelCtrl = Pet.GetComponent<PetModelController>();
            if(petModelCtrl != null)
            {
                petModelCtrl.init(PlayerControl.Instance);
                petModelCtrl.playPetRollAroundPlayer();
            }
            Resources.UnloadUnusedAssets();
            isHavePet = true;
            GameDataManager.setVal(G_DataType.InGamePet, petId);
        }
        else
        {
            GameDataManager.setVal(G_DataType.InGamePet, -1);
        }
    }

    /// <summary>
    /// driverID is fixed at 1, so the driver always loads from "Players/Driver/Driver_2"; isDriver
    /// is set even if that driver has no controller.
    /// </summary>
    public void startRide()
    {
        Debug.Log("ShipsControl startRide!");
        isDriver = true;
        int driverID = 1;
        if (Driver != null)
        {
            Destroy(Driver);
            Driver = null;
        }
        Driver = Instantiate(Resources.Load("Players/Driver/Driver_" + (driverID + 1), typeof(GameObject))) as GameObject;
        Driver.transform.parent = DriverContainer.transform;
        Driver.transform.localPosition = Vector3.zero;
        Driver.transform.localRotation = Quaternion.identity;
        Driver.transform.localScale = Vector3.one;
        driverModelCtrl = Driver.GetComponent<DriverModelController>();
        Debug.Log("driverModelCtrl :" + driverModelCtrl);
        // Without a DriverModelController the driver is spawned, but the player and pet containers
        // stay where they are.
        if (driverModelCtrl != null)
        {
            driverModelCtrl.init(PlayerControl.Instance);
            // The original parent and the pet's old position are remembered only once, so a
            // second startRide while already riding does not overwrite them with the ride's.
            if (tempPlayerParent == null)
            {
                tempPlayerParent = PlayerContainer.transform.parent;
                tempPetConPos = PetContainer.transform.localPosition;
            }
            PlayerContainer.transform.parent = driverModelCtrl.playerDriverBoneTrans;
            PlayerContainer.transform.localPosition = Vector3.zero;
            // The pet is lifted one unit above its saved position, and endRide puts it back.
            PetContainer.transform.localPosition = tempPetConPos + Vector3.up;
            playerModelCtrl.startDriver();
        }
        
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns at once unless a ride is active; otherwise restores the container's parent and
    /// resets its local pose before removing the driver.
    /// </summary>
    public void endRide()
    {
        if (!isDriver)
            return;
        isDriver = false;
        PlayerContainer.transform.parent = tempPlayerParent;
        PlayerContainer.transform.localPosition = Vector3.zero;
        PlayerContainer.transform.localEulerAngles = Vector3.zero;
        PlayerContainer.transform.localScale = Vector3.one;
        playerModelCtrl.endDriver();
        PetContainer.transform.localPosition = tempPetConPos;
        if (Driver != null)
        {
            Destroy(Driver);
            Driver = null;
        }
        driverModelCtrl = null;
    }

    public void StartRideAirShip()
    {
        // The hero sits under the old ship from DriveAirShip, so it is moved back into the
        // container first; destroying the ship would otherwise destroy the hero with it.
        if (AirShip != null)
        {
            playerObj.transform.parent = PlayerContainer.transform;
            playerObj.transform.localPosition = Vector3.zero;
            playerObj.transform.localRotation = Quaternion.identity;
            playerObj.transform.localScale = Vector3.one;
            Destroy(AirShip);
            AirShip = null;
        }
        // Unlike startRide, the driver id is used as is, with no +1.
        AirShip = Instantiate(Resources.Load("Players/Driver/Driver_" + PlayerControl.Instance.attackCtrl.driverId, typeof(GameObject))) as GameObject;
        AirShip.transform.parent = PlayerContainer.transform;
        // The prefab's spawn position becomes an offset in the container's space; for a prefab at
        // (0,5,0) the ship starts 5 units above the container, then keeps that world pose when it
        // is unparented.
        AirShip.transform.localPosition = AirShip.transform.position;
        AirShip.transform.localRotation = Quaternion.identity;
        AirShip.transform.localScale = Vector3.one;
        AirShip.transform.parent = null;

        BulletEmitter weapon = AirShip.GetComponent<BulletEmitter>();
        // Only a ship with a BulletEmitter gets the weapon and the boarding sequence, but input,
        // lane and speed are reset in every case.
        if (weapon != null)
        {
            PlayerControl.Instance.attackCtrl.EnableWeapon(weapon);
            StartCoroutine("DriveAirShip");
        }
        PlayerControl.Instance.EnableInput = false;
        PlayerControl.Instance.character.trackId = 0;
        PlayerControl.Instance.characterState.SetSpeedImmediate(0);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Starts the boarding animation, then after 0.7 seconds puts the ship under DriverContainer
    /// and the hero airShipHeight above the ship's origin; one second later it sets the game
    /// running and calls SetIsShowCross(true).
    /// </summary>
    private IEnumerator DriveAirShip()
    {
        playerModelCtrl.startDriveAirShip();
        characterCtrl.character.isRide = true;
        yield return new WaitForSeconds(0.7f);
        AirShip.transform.parent = DriverContainer.transform;
        playerObj.transform.parent = AirShip.transform;
        playerObj.transform.localRotation = Quaternion.identity;
        playerObj.transform.localPosition = new Vector3(0, airShipHeight, 0);
        playerObj.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(1f);
        Master.GameState = GameState.Running;
        if (LTUIInterface.instance != null)
            LTUIInterface.instance.SetIsShowCross(true);
    }
}
