/*
 * Checks setup and presentation flows: boot from loading through intro to running, pet creation,
 * boarding an air ship, the grow-up skill, and sound and UI hooks. Prefab registers each template
 * under a resource path so code loading by path receives it, named after the last path segment;
 * Child builds named children, optionally inactive, for the code to find by name. Each test
 * assembles the scene pieces, advances Engine time and asserts on parents, flags, scale, game
 * state and played clips.
 */
using UnityEngine;
using Xunit;

public class ModelsTests
{
    static GameObject Prefab(string path)
    {
        // "Scene1/Road_1_1" gives the name "Road_1_1".
        GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
        go.SetActive(false);
        Resources.Register(path, go);
        return go;
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void Boot_IntroThenRunningWithPanels()
    {
        PlayerControl p = TestScene.Scene();
        Master.isLevelMode = true;
        GameObject gc = GameControl.Instance.gameObject;
        // The run and level panels start hidden and must be shown once the game is running.
        GameObject loading = Child("LoadGameScenePanel", gc), run = Child("GameRunPanel", gc, false), level = Child("ModelLevelGamePanel", gc, false);
        gc.AddComponent<LevelModelManager>();
        gc.AddComponent<ModelLevelManager>().levelMessage = new ModelLevelMessage { levelType = (int)LevelType.GetPickup, finishNum = 10 };
        gc.AddComponent<AssetManager>();
        GroundManager gm = gc.AddComponent<GroundManager>();
        gm.SceneID = 2;
        gm.mapRandom = new MapRandom { roadIds = new[] { 1, 1, 1, 1, 1, 1 } };
        GameObject road = Prefab("Scene1/Road_1_1");
        Child("Start", road);
        // Start and End markers sit 100 units apart along z on the road.
        Child("End", road).transform.localPosition = new Vector3(0, 0, 100);
        road.AddComponent<MapNode>();
        StartCGCtrl cg = TestScene.Intro();
        // The two-second clip sets when the game starts running.
        cg.CGAnim.length = 2f;
        GameObject sc = cg.startCamera.gameObject;
        sc.transform.position = new Vector3(0, 5, 20);
        LookAtTarget look = sc.GetComponent<LookAtTarget>();
        // The first start scene is active and the second hidden; once the intro is on, the test
        // expects the reverse.
        cg.startScene = new[] { Child("Scene1", gc), Child("Scene2", gc, false) };
        Camera main = Camera.main;
        GameControl.Instance.enabled = true;

        Engine.Run(0.5f); // hero built
        ShipsControl ships = p.playerContainer;
        Assert.Same(ships.PlayerContainer.transform, ships.playerObj.transform.parent);
        Assert.Equal(10f, p.playerAttribute.attackForce); // roles.xml
        Engine.Run(1f); // roads laid, intro on
        Assert.True(gm.curGround && !main.enabled && !loading.activeSelf && look.enabled && !Master.IsGameRun);
        Assert.True(cg.startScene[1].activeSelf && !cg.startScene[0].activeSelf);
        Engine.Run(2f); // clip over
        Assert.True(Master.IsGameRun);
        // After the clip, the start camera is moved under the follow camera, then destroyed once
        // the blend ends and the main camera returns.
        Assert.Same(CameraFollow.Instance.transform, sc.transform.parent);
        Engine.Run(5f); // blend over
        Assert.True(sc == null && main.enabled && SkillManager.Instance.canUseSkill);
        Assert.True(run.activeSelf && level.activeSelf);
    }

    [Fact]
    public void Pet_BuiltUnderContainerOrNone()
    {
        ShipsControl ships = TestScene.Player().playerContainer;
        ships.PetContainer.transform.localPosition = new Vector3(1, 0, 0);
        Prefab("Players/Pets/Pet_2").AddComponent<PetModelController>();
        GameDataManager.setVal(G_DataType.Data_Current_Pet, 1);
        ships.CreatePet();
        Assert.True(ships.isHavePet && ships.Pet.transform.parent == ships.PetContainer.transform);
        // The chosen pet is recorded as the in-game pet.
        Assert.Equal(1, GameDataManager.getVali(G_DataType.InGamePet));
        Engine.Run(0.5f); // half way
        // At 0.5 s the pet's local x is about -2; by 1.1 s it has reached the container's origin.
        Assert.InRange(ships.Pet.transform.localPosition.x, -2.01f, -1.99f);
        Engine.Run(0.6f);
        Assert.InRange(ships.Pet.transform.localPosition.magnitude, 0f, 0.001f);

        GameDataManager.setVal(G_DataType.Data_Current_Pet, -1); // no pet
        ships.CreatePet();
        Assert.True(!ships.isHavePet && ships.Pet == null);

        GameDataManager.setVal(G_DataType.Data_Current_Pet, 4); // no such model
        ships.CreatePet();
        Assert.True(!ships.isHavePet && ships.Pet == null);
        // With no model for pet 4, nothing is built and the in-game pet is reset to -1.
        Assert.Equal(-1, GameDataManager.getVali(G_DataType.InGamePet));
    }

    [Fact]
    public void AirShip_BoardThenRun()
    {
        PlayerControl p = TestScene.Player();
        ShipsControl ships = p.playerContainer;
        GameObject ship = Prefab("Players/Driver/Driver_3");
        ship.AddComponent<BulletEmitter>().fireInterval = 100f;
        GameObject fire = Child("Fire", ship), gun = Child("Gun", ship);
        gun.AddComponent<MeshRenderer>();
        // The ship controller type is looked up by name and its public firePoints and weapons
        // fields set through reflection.
        System.Type t = typeof(ShipsControl).Assembly.GetType("AirShipCtrl");
        Component ctrl = ship.AddComponent(t);
        t.GetField("firePoints").SetValue(ctrl, new[] { fire.transform });
        t.GetField("weapons").SetValue(ctrl, new[] { gun.transform });
        Master.SetState(GameState.Pause);
        p.character.trackId = 1;
        // Driver id 3 matches the registered "Players/Driver/Driver_3" ship.
        p.attackCtrl.driverId = 3;

        ships.StartRideAirShip();
        Transform air = p.attackCtrl.shipBulletEmitter.transform;
        // Boarding stops the player: input off, track 0, speed 0.
        Assert.True(!p.EnableInput && p.character.trackId == 0 && p.characterState.speed == 0);
        Assert.False(air.FindChild("Fire").gameObject.activeSelf);
        Engine.Run(0.8f);
        Assert.Same(air, ships.playerObj.transform.parent);
        // The player ends up 1.5 units above the ship's origin.
        Assert.Equal(Vector3.up * 1.5f, ships.playerObj.transform.localPosition);
        Assert.False(Master.IsGameRun);
        Engine.Run(1f);
        Assert.True(Master.IsGameRun);
        air.SendMessage("OnStartAnimOver");
        // The start-animation message shows the fire point and hides the gun's renderer.
        Assert.True(air.FindChild("Fire").gameObject.activeSelf && !air.FindChild("Gun").renderer.enabled);
    }

    [Fact]
    public void GrowUp_ShowScalesThenForbidZoneShrinks()
    {
        PlayerControl p = TestScene.Player();
        SkillControl sc = p.GetComponent<SkillControl>();
        sc.MagicEffectPrefab = new GameObject("Magic");
        // A linear curve makes growth proportional to time.
        sc.growAnim = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        Transform body = p.playerContainer.PlayerContainer.transform;
        GameEventDispatcher.dispatcherEvent(null, new UsePetSkillEvent(SkillType.GrowUp, 0)); // the skill button
        Assert.True(Master.GameState == GameState.Pause && p.character.isGrowUp && p.character.isInvicinble);
        p.playerModelCtrl.gameObject.SendMessage("onSkillStartAniStart"); // the Use_Skill clip's events, on the model
        p.playerModelCtrl.gameObject.SendMessage("onSkillStartAniOver");
        Engine.Run(2f); // the effect for 1.5 s, then growing along growAnim
        // Around 1.5, halfway from 1 to the final 2.
        Assert.InRange(body.localScale.x, 1.45f, 1.55f);
        Assert.Equal(GameState.Pause, Master.GameState);
        Engine.Run(0.65f); // the show is over
        Assert.True(body.localScale == Vector3.one * 2f && Master.IsGameRun);
        // A ForbidSkill zone 8 units ahead ends the skill.
        TestScene.Box("Forbid", p.trans.position + new Vector3(0, 1, 8), new Vector3(4, 4, 0.5f), true).AddComponent<PlayerActionInput>().action = PlayerAction.ForbidSkill;
        Engine.Run(1.5f);
        // The body shrinks to 1.1 and the grow and invincible flags clear; no scaling helper is
        // left behind.
        Assert.True(body.localScale == Vector3.one * 1.1f && !p.character.isGrowUp && !p.character.isInvicinble);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(ModelScaleUtils)));
    }

    [Fact]
    public void SoundAndUi_CallsReachManagers()
    {
        PlayerControl p = TestScene.Player();
        GameObject ui = UIManager.instance.gameObject;
        GameObject run = Child("GameRunPanel", ui);
        MusicManager m = ui.AddComponent<MusicManager>();
        foreach (string n in new[] { "coin", "jump", "slide", "bomb", "winClap" })
            typeof(MusicManager).GetField(n + "Clip").SetValue(m, new AudioClip { name = n });
        var played = ui.GetComponent<AudioSource>().played;
        TestScene.Box("Coin", new Vector3(0, 1, 3), Vector3.one, true).AddComponent<PickupSpawn>().pickupDatas = new[] { new PickupData { num = 1 } };

        // W makes the player jump across the coin and land; D then slides.
        Input.PressKey(KeyCode.W);
        Engine.Run(1.5f); // jump, coin, land
        Input.PressKey(KeyCode.D);
        Engine.Step();
        new GameObject("Boom").AddComponent<ExplosionSound>();
        p.character.skillCtrl.CleanObstaclePrefab = new GameObject("Clean");
        LevelModelManager level = ui.AddComponent<LevelModelManager>();
        level.showFinishCGAnim = true;
        level.OnLevelComplete();
        // The bomb comes from the ExplosionSound object and winClap from completing the level.
        Assert.Equal(new[] { "jump", "coin", "slide", "bomb", "winClap" }, played.ConvertAll(c => c.name));
        Assert.False(run.activeSelf);
    }
}
