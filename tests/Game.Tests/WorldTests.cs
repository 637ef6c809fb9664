/*
 * Tests for road laying and pooling, tutorial roads, each level type, the NPC chase, the NPC
 * activity and the follower, driven frame by frame through Engine.Run and Engine.Step. Each test
 * first resets the shared static state, through TestScene.Reset directly or through Scene or
 * Player. The helpers register inactive templates with Resources under the paths the game loads,
 * such as Scene1/Road_1_<id>, and add the GroundManager and level managers. Only after that do the
 * tests call TestScene.Start, so the game's start finds them. Results are read back from static
 * instances such as Master, ModelLevelManager.instance, GameDataManager and DynamicData.
 */
using System;
using UnityEngine;
using Xunit;

// Roads, level mode, the NPC chase and the NPC activity.
public class WorldTests
{
    /// <summary>
    /// Templates stay inactive, so under Unity's rules their components run no Awake or Update
    /// while they sit registered as prefabs.
    /// </summary>
    static GameObject Inactive(string name) { GameObject go = new GameObject(name); go.SetActive(false); return go; }

    /// <summary>
    /// The local z places the child along its parent's z axis; Road uses it to put End `length`
    /// ahead of Start.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(0, 0, z);
        return go;
    }

    // Road_1_<id>: Start at its origin, End `length` ahead, a pickup group.
    internal static GameObject Road(int id, float length, params Vector3[] coins)
    {
        // Registering under Scene1/Road_1_<id> is what lets a MapRandom id resolve to this road;
        // an id with no registered road is how the tests make a road load fail.
        GameObject road = Inactive("Road_1_" + id);
        Child("Start", road);
        Child("End", road, length);
        road.AddComponent<MapNode>();
        // The positions are given as on the road; the track test expects its (2.5, 1, 20) coin at
        // exactly that world point on the first road, which starts at z 0.
        Child("Coins", road).AddComponent<PickupSpawnGroup>().position = coins;
        Resources.Register("Scene1/Road_1_" + id, road);
        return road;
    }

    /// <summary>
    /// Sets the static lay-ahead distance to 100 on every call, so a test that wants another value
    /// must set it after Track, as the track test does with 80.
    /// </summary>
    internal static GroundManager Track(params int[] roadIds)
    {
        GroundManager gm = new GameObject("Grounds").AddComponent<AssetManager>().gameObject.AddComponent<GroundManager>();
        gm.mapRandom = new MapRandom { roadIds = roadIds };
        GroundManager.AddNextMapDistance = 100;
        // A scene with no SpawnManager, as in the road pool load test, gets no coin template.
        if (SpawnManager.Instance == null) return gm;
        // The coin template is a trigger sphere whose PickupSpawn has one pickup data with num 1;
        // it becomes the only entry in the SpawnManager's pickup list.
        GameObject coin = Inactive("Coin");
        coin.AddComponent<SphereCollider>().isTrigger = true;
        PickupSpawn p = coin.AddComponent<PickupSpawn>();
        p.pickupDatas = new[] { new PickupData { num = 1 } };
        SpawnManager.Instance.pickups = new SpawnBase[] { p };
        return gm;
    }

    // A level scene: the selected level, panels, managers.
    static LevelModelManager Level(LevelType type, int finishNum, int limitTime, params int[] stars)
    {
        // Set before TestScene.Start, which each level test calls after Level; Reset turns it back
        // off for the next test.
        Master.isLevelMode = true;
        // The two run panels start active and the two Level* result panels start inactive, so
        // Panel's activeSelf shows which ones the level's end turned on or off.
        foreach (string panel in new[] { "GameRunPanel", "ModelLevelGamePanel", "LevelWinPanel", "LevelFailPanel" })
            Child(panel, UIManager.instance.gameObject).SetActive(!panel.StartsWith("Level"));
        new GameObject("Music").AddComponent<MusicManager>();
        PlayerControl.Instance.GetComponent<SkillControl>().CleanObstaclePrefab = new GameObject("Clean");
        new GameObject("Electric").AddComponent<ElectricManager>().electricItemIds = new int[0];
        // The level message gives the type, the single target id 1, the count that finishes the
        // level, the time limit in seconds and the star thresholds.
        new GameObject("ModelLevel").AddComponent<ModelLevelManager>().levelMessage = new ModelLevelMessage
            { levelID = 1, levelType = (int)type, targetIds = new[] { 1 }, finishNum = finishNum, limitTime = limitTime, stars = stars };
        // NPCManager and LevelModelManager share one object; the caller keeps the
        // LevelModelManager to read isComplete, showNum and sceneMapCount.
        return new GameObject("LevelModel").AddComponent<NPCManager>().gameObject.AddComponent<LevelModelManager>();
    }

    // A trigger across the lanes, `ahead` in front of the boat.
    static T Zone<T>(float ahead) where T : Component
    {
        // The trigger is 8 wide and 4 high, centred 1 up, placed from the boat's position at the
        // moment of the call; the tests then run long enough for the moving boat to reach it.
        return TestScene.Box("Zone", PlayerControl.Instance.trans.position + new Vector3(0, 1, ahead), new Vector3(8, 4, 1), true).AddComponent<T>();
    }

    static bool Panel(string name) { return UIManager.instance.GetPanel(name).activeSelf; }

    [Fact]
    public void RoadPool_LoadsCopiesAndTutorialRoads()
    {
        TestScene.Reset(); // tutorial pending
        // Three tutorial templates; GetTutorialRoad hands them out in order, and IsTutorialEnd
        // turns true only after the third, as the closing loop checks.
        new GameObject("Tutorial").AddComponent<TutorialManager>();
        for (int i = 1; i <= 3; i++)
            Resources.Register("Tutorial/Tutorial_" + i, Inactive("Tutorial_" + i));
        Road(1, 50);
        Road(2, 50);
        Track(1, 1, 2, 3); // Road_1_3 is missing
        AssetManager am = AssetManager.Instance;
        int calls = 0;
        // The console is captured so the error logged for the unregistered road can be found, and
        // restored right after the run.
        System.IO.TextWriter stdout = Console.Out, log = new System.IO.StringWriter();
        Console.SetOut(log);
        // LoadAsset works over frames; the callback counts how often loading reports it is done.
        am.LoadAsset(delegate { calls++; });
        Engine.Run(1f);
        Console.SetOut(stdout);

        Assert.Equal(1, calls); // went on past the missing road
        Assert.Equal(0.9f, am.LoadPercent);
        Assert.Contains("Error: Scene1/Road_1_3", log.ToString());
        Assert.Equal(3, am.dicArrys["Road_1_1"].Count); // num 2 + 1
        Assert.Equal(2, am.dicArrys["Road_1_2"].Count);
        Transform parked = am.dicArrys["Road_1_1"][0].transform;
        // A pooled copy is parked at height 10000 under the AssetManager; the pool test expects
        // the same height after AddToRoadPool.
        Assert.True(parked.position.y == 10000f && parked.parent == am.transform);
        for (int i = 1; i <= 3; i++)
        {
            Assert.False(am.IsTutorialEnd());
            Assert.StartsWith("Tutorial_" + i, am.GetTutorialRoad().name);
        }
        Assert.True(am.IsTutorialEnd());
    }

    [Fact]
    public void Track_LaysAheadFollowsBoatAndGivesBack()
    {
        PlayerControl p = TestScene.Scene();
        Road(1, 50, new Vector3(2.5f, 1, 20));
        Road(2, 50);
        GroundManager gm = Track(3, 1, 2, 3, 2, 2, 2); // Road_1_3 is missing, first and later
        // Set after Track, which would otherwise leave it at 100; after 3 s the last road's end is
        // checked to be at least 80 ahead of the boat.
        GroundManager.AddNextMapDistance = 80;
        TestScene.Start();

        // At the start curGround is the first road, at z 0; with 50-long roads the last laid road
        // starts at 50.
        MapNode first = gm.curGround;
        Assert.Equal(50f, gm.GetLastTrackInfo().StartPoint.position.z, 3); // end to end
        GameObject coin = first.GetComponentInChildren<PickupSpawnGroup>().pickupArr[0];
        Assert.True(coin.activeSelf && coin.transform.position == new Vector3(2.5f, 1, 20));

        // By 3 s the boat is on the second road, yet the first is not yet parked; by 6 s it is
        // back under the AssetManager with its coin off.
        Engine.Run(3f); // past the first road
        Assert.Equal(50f, gm.curGround.StartPoint.position.z, 3);
        Assert.True(gm.GetLastTrackInfo().EndPoint.position.z - p.trans.position.z >= 80);
        Assert.NotEqual(10000f, first.transform.position.y); // one road stays behind
        Engine.Run(3f);
        Assert.Same(AssetManager.Instance.transform, first.transform.parent);
        Assert.False(coin.activeSelf); // its pickup went back too

        // Dying in a zone 3 ahead puts the rescue point at the start of the road the boat is on.
        Zone<DeadTrigger>(3);
        Engine.Run(0.3f);
        Assert.Equal(gm.curGround.StartPoint.position, p.character.rescurrectPoint);
    }

    // A first-time player: each tutorial road holds a tip or a prompt 10 into it.
    [Fact]
    public void Tutorial_TipsAndPromptsOnTheirRoads()
    {
        TestScene.Scene();
        // Scene stores 0 for Tutorial; storing 1 afterwards, before Start, makes this run lay the
        // tutorial roads first.
        PlayerPrefs.SetInt("Tutorial", 1);
        GameObject panel = Child("TutorialPanel", UIManager.instance.gameObject);
        // got lists what the tutorial panel receives, in order.
        var got = panel.AddComponent<BossTutorialTests.Rec>().got;
        for (int i = 1; i <= 3; i++)
        {
            GameObject road = Road(i, 50);
            road.name = "Tutorial_" + i;
            Resources.Register("Tutorial/Tutorial_" + i, road);
            // The zone lies 10 into its road at z 0; road 2 gets a TutorialShow prompt, and the
            // others a tip whose text is the road number.
            GameObject zone = TestScene.Box("Zone", new Vector3(0, 2.5f, 10), new Vector3(8, 4, 1), true);
            zone.transform.parent = road.transform;
            if (i == 2) zone.AddComponent<TutorialShow>();
            else zone.AddComponent<TutorialShowTip>().textString = "" + i;
        }
        // Road 4 is the plain road the track lays once the three tutorial roads are used up.
        Road(4, 50);
        Track(4);
        TestScene.Start();
        Engine.Run(2f);
        Assert.Equal(new[] { "tip 1" }, got.ToArray());
        Engine.Run(4f);
        // By 6 s, road 2's prompt has hidden tip 1 and shown the gesture, and road 3's tip has
        // shown.
        Assert.Equal(new[] { "tip 1", "hidetip", "gesture", "tip 3" }, got.ToArray());
    }

    // A KillBoss level: the boss road comes second; its boss, with one attack and 1 health.
    [Fact]
    public void Level_KillBossLaysBossRoad()
    {
        TestScene.Scene();
        Level(LevelType.KillBoss, 1, 0, 1);
        Road(1, 50);
        GameObject road = Road(9, 100);
        BossCtrl stage = road.AddComponent<BossCtrl>();
        stage.actions = new[] { "1_2_5" };
        stage.Phase2health = 1;
        // The boss stands 6 up, 50 into its road; that road is laid second, after the 50-long road
        // 1, so the laid boss is expected at z 50 + 50 = 100.
        GameObject boss = TestScene.Box("Boss", new Vector3(0, 6, 50), Vector3.one * 4, false, "Item");
        boss.transform.parent = road.transform;
        boss.AddComponent<Animator>().Play("idle");
        RobotBossCtrl b = boss.AddComponent<RobotBossCtrl>();
        b.ChildPrefabs = new[] { Inactive("Child").AddComponent<ChildRobotCtrl>().gameObject };
        b.throwChildParticle = b.beHurtParticle = Inactive("Fx");
        b.childPoses = new[] { boss.transform, boss.transform, boss.transform };
        Track(1, 1, 1).bossRoads = new[] { road };
        TestScene.Start();
        // FindObjectOfType skips inactive objects, so it finds the boss on the laid copy, not on
        // the inactive template.
        b = (RobotBossCtrl)UnityEngine.Object.FindObjectOfType(typeof(RobotBossCtrl));
        Assert.Equal(100f, b.transform.position.z);
        // After 2.1 s the boss has set its attack trigger; the tap after the window counts, yet
        // the level completes only within the next 2.6 s.
        Engine.Run(2.1f);
        Assert.True(b.animator.GetBool("attackTrigger"));
        b.SendMessage("AttackRight"); // the attack clip's event
        Engine.Run(4.6f); // the tap window passes
        // The camera is turned on the boss and a touch begins at the screen centre, so the tap
        // lands on it.
        Camera.main.transform.LookAt(b.transform.position); // a tap on the boss
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.SetTouches(new Touch { phase = TouchPhase.Began });
        Engine.Step();
        Assert.False(LevelModelManager.Instance.isComplete);
        Engine.Run(2.6f);
        Assert.Equal(GameState.LevelComplete, Master.GameState);
    }

    [Fact]
    public void Level_CountTypeCompletesAtTarget()
    {
        TestScene.Scene();
        Level(LevelType.CatchRide, 1, 0, 10, 5, 2); // seconds for 1, 2, 3 stars
        GameDataManager.setVal(G_DataType.LEVEL_KILLNUM_NUM, 1); // left by the last level
        // The driver template loaded from Players/Driver/Driver_2 when the boat takes a driver;
        // its bone transform is its own root.
        GameObject driver = Inactive("Driver_2");
        driver.AddComponent<DriverModelController>().playerDriverBoneTrans = driver.transform;
        Resources.Register("Players/Driver/Driver_2", driver);
        TestScene.Start();
        Engine.Run(3f);
        Assert.Equal(GameState.Running, Master.GameState);
        // Boarding at 3 s against stars 10, 5 and 2 gives 2 stars, since 3 is within 5 but not
        // within 2.
        GameEventDispatcher.dispatcherEvent(null, new UsePetSkillEvent(SkillType.RIDE_DRIVER, 10)); // boards at 3 s
        Engine.Step();
        // The state turns to LevelComplete on the next frame, then to Pause about a second later,
        // and the win panel shows a few seconds after that.
        Assert.Equal(GameState.LevelComplete, Master.GameState);
        Assert.False(Panel("GameRunPanel"));
        Engine.Run(1.1f);
        Assert.Equal(GameState.Pause, Master.GameState);
        Engine.Run(4.3f);
        Assert.False(Panel("ModelLevelGamePanel"));
        Assert.Equal("Finish", ModelLevelManager.instance.result);
        Assert.Equal(2, ModelLevelManager.instance.star);
        Assert.True(Panel("LevelWinPanel"));
    }

    [Fact]
    public void Level_TimeOutFails_KillBossAtOnce()
    {
        TestScene.Scene();
        // A 1 s limit with the ride not taken: by 1.1 s the level is over with TimeOver and the
        // fail panel.
        Level(LevelType.CatchRide, 1, 1, 1);
        TestScene.Start();
        Engine.Run(1.1f);
        Assert.Equal(GameState.LevelComplete, Master.GameState);
        Engine.Run(3.1f);
        Assert.Equal("TimeOver", ModelLevelManager.instance.result);
        Assert.True(Panel("LevelFailPanel"));

        // Scene resets the engine and statics again before the KillBoss level is built in the same
        // test.
        TestScene.Scene();
        Level(LevelType.KillBoss, 1, 1, 1);
        Road(1, 50);
        Track(1).bossRoads = new[] { Road(9, 100) };
        TestScene.Start();
        Engine.Run(1.1f);
        // A KillBoss time-out goes straight to Pause with ModelLevelGamePanel still shown, unlike
        // the CatchRide time-out.
        Assert.Equal(GameState.Pause, Master.GameState);
        Assert.Equal("TimeOver", ModelLevelManager.instance.result);
        Assert.True(Panel("ModelLevelGamePanel"));
    }

    // One road, three target pickups; passing its end ends the level.
    [Fact]
    public void Level_ScoreTypeJudgedAtLevelEnd()
    {
        TestScene.Scene();
        // Target 10 with stars 3, 10 and 20; the road holds only 3 pickups, so the level is judged
        // at the road's end with showNum 3, worth 1 star.
        LevelModelManager lm = Level(LevelType.GetPickup, 10, 0, 3, 10, 20);
        Road(1, 80, new Vector3(0, 1, 20), new Vector3(0, 1, 30), new Vector3(0, 1, 40));
        Track(1);
        TestScene.Start();
        Assert.Equal(1, lm.sceneMapCount);
        Engine.Run(2f); // 3 pickups, on the road
        Assert.Equal(3f, lm.showNum);
        Assert.Equal(GameState.Running, Master.GameState);
        Engine.Run(7.5f); // past its end
        Assert.Equal("Finish", ModelLevelManager.instance.result);
        Assert.Equal(1, ModelLevelManager.instance.star);
        Assert.True(Panel("LevelWinPanel"));
    }

    // A CatchNPC level on eight roads, started.
    static NPCManager CatchNPCLevel(float showDistance, Func<GameObject> npc)
    {
        TestScene.Scene();
        Level(LevelType.CatchNPC, 1, 0, 5, 4, 3);
        Road(1, 50);
        GroundManager gm = Track(1, 1, 1, 1, 1, 1, 1, 1);
        // A LevelInfo under the grounds object gives the NPC's show distance and prefab; a null
        // npc leaves the level with no NPC prefab.
        LevelInfo info = Child("Level1", gm.gameObject).AddComponent<LevelInfo>();
        info.npcShowDistance = showDistance;
        info.prefab = npc == null ? null : npc();
        TestScene.Start();
        return NPCManager.Instance;
    }

    [Fact]
    public void Level_DeathReportsDistanceToNPC()
    {
        CatchNPCLevel(200, null);
        Zone<DeadTrigger>(10);
        Engine.Run(2.5f);
        Assert.Equal("Dead", ModelLevelManager.instance.result);
        // The range 269 to 272 is 200 + 80 less the 8 to 11 the boat runs before it dies in the
        // zone.
        Assert.InRange(GameDataManager.getVali(G_DataType.CDQ_DISTANCE), 200 + 80 - 11, 200 + 80 - 8);
    }

    static GameObject Npc()
    {
        GameObject npc = Inactive("NPC");
        npc.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        npc.AddComponent<Character>();
        npc.AddComponent<Running>();
        // AIHideObsProbably is set to 100 and the start speed to 10.
        npc.AddComponent<NPCRoadChecker>().AIHideObsProbably = 100;
        npc.AddComponent<NPCControl>().currentSpeed = 10;
        return npc;
    }

    [Fact]
    public void NPCChase_AppearsDodgesAndIsCaught()
    {
        NPCManager npcs = CatchNPCLevel(70, Npc); // appears at RunDistance 10
        // Steps until the NPCManager has made the NPC.
        while (npcs.npcControl == null)
            Engine.Step();
        Assert.InRange(DynamicData.RunDistance, 10f, 10.5f);
        Vector3 n = npcs.npcControl.transform.position;
        Assert.InRange(n.z - PlayerControl.Instance.trans.position.z, 79f, 81f);
        Assert.Equal(1f, n.y, 2); // on the ground, 1 up

        // A rock 5 ahead of the NPC, with moveDir Right; within 0.2 s the NPC is on track 1, and
        // the rock is then turned off.
        GameObject obstacle = TestScene.Box("Rock", n + new Vector3(0, 0, 5), new Vector3(1, 4, 1), true, "Obstacle");
        obstacle.AddComponent<ObstacleComponent>().moveDir = SwipeDir.Right;
        Engine.Run(0.2f);
        Assert.Equal(1f, npcs.npcControl.character.trackId); // dodged right
        obstacle.SetActive(false);

        // The NPC is still free 7 s later and caught within 3 more; the catch counts one kill and
        // completes the level.
        Engine.Run(7f);
        Assert.False(npcs.npcControl.IsCatch);
        Engine.Run(3f);
        Assert.True(npcs.npcControl.IsCatch);
        Assert.Equal(1, GameDataManager.getVali(G_DataType.LEVEL_KILLNUM_NUM));
        Assert.True(LevelModelManager.Instance.isComplete);
        Engine.Run(5.3f);
        Assert.Equal(1, ModelLevelManager.instance.star); // caught after the 1-star time
    }

    [Fact]
    public void NPCActivity_CatchWhenScorePassed()
    {
        TestScene.Scene();
        ActivityManager activity = new GameObject("Activity").AddComponent<ActivityManager>(); // GameModel.NPC
        GameObject prefab = Inactive("NPC_4");
        Resources.Register("NPC/NPC_4", prefab);
        // With NPC_ID 103 and NPC_SCORE 20, the manager takes NPC/NPC_4 as its prefab.
        GameDataManager.setVal(G_DataType.NPC_ID, 103);
        GameDataManager.setVal(G_DataType.NPC_SCORE, 20);
        NPCManager npcs = new GameObject("NPCs").AddComponent<NPCManager>();
        TestScene.Start();
        Assert.Same(prefab, npcs.NPCPrefab);
        // catchNPCID must stay -1 on every frame until RunScore goes above 20, then it holds 3.
        while (DynamicData.RunScore <= 20)
        {
            Assert.Equal(-1, activity.catchNPCID);
            Engine.Step();
        }
        Assert.Equal(3, activity.catchNPCID);
    }

    [Fact]
    public void Follower_KeepsCurveDistanceClosesInAndHurts()
    {
        PlayerControl p = TestScene.Player();
        GameObject go = Inactive("Follower");
        go.transform.position = p.trans.position - new Vector3(0, 0, 10);
        go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        FollowNPCControl f = go.AddComponent<FollowNPCControl>();
        // A one-key curve at -10 gives a constant target of 10 behind; each 3-distance zone closes
        // it by 3.
        f.distanceCurve = new AnimationCurve(new Keyframe(0, -10));
        f.adjustSpeed = 5;
        f.accDistance = 10;
        go.SetActive(true);
        // The gap is positive while the follower is behind the boat.
        Func<float> gap = () => p.trans.position.z - go.transform.position.z;
        Engine.Run(1f); // curve: 10 behind
        Assert.InRange(gap(), 9.5f, 10.5f);

        for (int i = 0; i < 2; i++)
        {
            Zone<DecreaseNPCDistance>(2).distance = 3;
            Engine.Run(0.3f);
        }
        Engine.Run(6f);
        Assert.InRange(gap(), 4f, 5.5f); // -10 + 6

        // A 0.5 s speed-up makes accDistance the target; once it ends, the target is 0.
        p.characterState.StartAcc(0.5f); // speed-up: target accDistance
        Engine.Run(4.2f);
        Assert.True(gap() > 6f); // its end set the target to 0
        p.characterState.StartAcc(30f);
        // Steps, up to 600 frames, until the boat's health first drops from 100; the follower is
        // then about 1 behind.
        for (int i = 0; i < 600 && p.character.healthy.HealthyValue == 100; i++)
            Engine.Step();
        Assert.Equal(90, p.character.healthy.HealthyValue); // touched: hurt by 10
        Assert.InRange(gap(), 0.8f, 1.2f);
    }

    [Fact]
    public void NoTimeLimitAtZero_CompletionAtExactlyTarget()
    {
        PlayerControl p = TestScene.Scene();
        // Target 2 kills and time limit 0; the run still going at 2 s shows that 0 sets no limit.
        LevelModelManager lm = Level(LevelType.KillMonster, 2, 0, 1);
        SpawnManager.Instance.gameObject.AddComponent<MonsterManager>();
        TestScene.Start();
        Engine.Run(2f);
        Assert.Equal(GameState.Running, Master.GameState);
        for (int kills = 1; kills <= 2; kills++)
        {
            GameObject m = new GameObject("Monster");
            m.AddComponent<MonsterControl>().health = 1;
            // Each round puts a one-health monster 20 ahead and fires the super bomb; isComplete
            // turns true only on the second kill.
            TestScene.Box("Body", p.trans.position + new Vector3(0, 1, 20), Vector3.one, true, "Obstacle").transform.parent = m.transform;
            p.attackCtrl.UseSuperBomb(); // the bomb button
            Engine.Run(0.6f);
            Assert.Equal(kills == 2, lm.isComplete);
        }
    }

    [Fact]
    public void Level_GetObstacleCountsDestroyedTargets()
    {
        PlayerControl p = TestScene.Scene();
        LevelModelManager lm = Level(LevelType.GetObstacle, 10, 0, 1);
        GameDataManager.setVal(G_DataType.CUR_LEVEL_TARGET_NUM, 3); // left by the last level
        TestScene.Start();
        for (int id = 1; id <= 2; id++) // target 1 and another, both rammed
        {
            // Rocks 10 and 20 ahead with spawn ids 1 and 2, both rammed; showNum ends at 1, since
            // only id 1 is in the level's target ids.
            GameObject rock = TestScene.Box("Rock", p.trans.position + new Vector3(0, 1, 10 * id), new Vector3(2, 3, 1), true, "Obstacle");
            rock.AddComponent<SpawnBase>().spawnID = id;
            rock.AddComponent<ObstacleComponent>().triggerResult = TriggerResult.碰撞击飞;
        }
        Engine.Run(2f);
        Assert.Equal(1f, lm.showNum);
    }

    [Fact]
    public void PoolReusesAndMakesFreshCopies()
    {
        TestScene.Player();
        Road(2, 50);
        Track(2);
        AssetManager am = AssetManager.Instance;
        am.LoadAsset(delegate { });
        Engine.Run(0.5f);
        // Track(2) lists id 2 once, so the pool holds 2 copies of Road_1_2, as in the load test; a
        // and b come from the pool, and c is a fresh copy.
        GameObject a = am.GetRoad(1, 2), b = am.GetRoad(1, 2), c = am.GetRoad(1, 2);
        Assert.Null(a.transform.parent);
        Assert.True(c != a && c != b && c.name == "Road_1_2"); // pool empty: a fresh copy
        // Giving a back parks it at height 10000, and the next GetRoad returns that same object.
        am.AddToRoadPool(a);
        Assert.Equal(10000f, a.transform.position.y);
        Assert.Same(a, am.GetRoad(1, 2));
    }
}
