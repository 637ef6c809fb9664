using System;
using System.IO;
using UnityEngine;
using Xunit;

// Roads, level mode and the NPC chase (issue 8).
public class WorldTests
{
    static GameObject Child(string name, GameObject parent, Vector3 local)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = local;
        return go;
    }

    // Road prefab Road_1_<id>: Start at its origin, End `length` ahead, an optional pickup group.
    static void Road(int id, float length, params Vector3[] coins)
    {
        GameObject road = new GameObject("Road_1_" + id);
        road.SetActive(false);
        Child("Start", road, Vector3.zero);
        Child("End", road, new Vector3(0, 0, length));
        road.AddComponent<MapNode>();
        if (coins.Length > 0)
            Child("Coins", road, Vector3.zero).AddComponent<PickupSpawnGroup>().position = coins;
        Resources.Register("Scene1/Road_1_" + id, road);
    }

    static GroundManager Track(params int[] roadIds)
    {
        GameObject go = new GameObject("Grounds");
        go.AddComponent<AssetManager>();
        GroundManager gm = go.AddComponent<GroundManager>();
        gm.mapRandom = new MapRandom { roadIds = roadIds };
        if (SpawnManager.Instance == null) return gm;
        GameObject coin = new GameObject("Coin");
        coin.SetActive(false);
        coin.AddComponent<SphereCollider>().isTrigger = true;
        PickupSpawn p = coin.AddComponent<PickupSpawn>();
        p.pickupDatas = new[] { new PickupData { num = 1 } };
        SpawnManager.Instance.pickups = new SpawnBase[] { p };
        return gm;
    }

    static int Loaded(GroundManager gm)
    {
        int calls = 0;
        gm.Init(delegate { calls++; });
        Engine.Run(0.5f);
        return calls;
    }

    // The selected level, the UI panels and the managers of a level scene.
    static LevelModelManager Level(LevelType type, int finishNum, int limitTime, params int[] stars)
    {
        Master.isLevelMode = true;
        foreach (string panel in new[] { "GameRunPanel", "ModelLevelGamePanel", "LevelWinPanel", "LevelFailPanel" })
            Child(panel, UIManager.instance.gameObject, Vector3.zero).SetActive(!panel.StartsWith("Level"));
        new GameObject("Music").AddComponent<MusicManager>();
        PlayerControl.Instance.GetComponent<SkillControl>().CleanObstaclePrefab = new GameObject("Clean");
        new GameObject("Electric").AddComponent<ElectricManager>().electricItemIds = new int[0];
        new GameObject("ModelLevel").AddComponent<ModelLevelManager>().levelMessage = new ModelLevelMessage
            { levelID = 1, levelType = (int)type, targetIds = new[] { 1 }, finishNum = finishNum, limitTime = limitTime, stars = stars };
        GameObject go = new GameObject("LevelModel");
        go.AddComponent<NPCManager>();
        return go.AddComponent<LevelModelManager>();
    }

    static bool Panel(string name) { return UIManager.instance.GetPanel(name).activeSelf; }

    [Fact]
    public void RoadPool_LoadsCopiesAndTutorialRoads()
    {
        TestScene.Reset(); // tutorial pending
        new GameObject("Tutorial").AddComponent<TutorialManager>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject t = new GameObject("Tutorial_" + i);
            t.SetActive(false);
            Resources.Register("Tutorial/Tutorial_" + i, t);
        }
        Road(1, 50);
        Road(2, 50);
        Track(1, 1, 2, 3); // Road_1_3 is missing
        AssetManager am = AssetManager.Instance;
        int calls = 0;
        StringWriter log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try { am.LoadAsset(delegate { calls++; }); Engine.Run(1f); }
        finally { Console.SetOut(stdout); }

        Assert.Equal(1, calls);
        Assert.Equal(0.9f, am.LoadPercent);
        Assert.Contains("Error: Scene1/Road_1_3", log.ToString());
        Assert.Equal(3, am.dicArrys["Road_1_1"].Count); // num 2 + 1
        Assert.Equal(2, am.dicArrys["Road_1_2"].Count);
        GameObject parked = am.dicArrys["Road_1_1"][0];
        Assert.Equal(10000f, parked.transform.position.y);
        Assert.Same(am.transform, parked.transform.parent);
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
        PlayerControl p = TestScene.Player();
        GroundManager.AddNextMapDistance = 80;
        Road(1, 50, new Vector3(2.5f, 1, 20));
        Road(2, 50);
        GroundManager gm = Track(1, 2, 2, 2, 2);
        Assert.Equal(1, Loaded(gm));

        MapNode first = gm.curGround;
        Assert.Equal("Road_1_1", first.name);
        Assert.Equal(0f, first.StartPoint.position.z, 3);
        Assert.Equal(50f, gm.GetLastTrackInfo().StartPoint.position.z, 3); // end to end
        GameObject coin = first.GetComponentInChildren<PickupSpawnGroup>().pickupArr[0];
        Assert.True(coin.activeSelf);
        Assert.Equal(new Vector3(2.5f, 1, 20), coin.transform.position);

        Engine.Run(3f); // past the first road
        Assert.Equal(50f, gm.curGround.StartPoint.position.z, 3);
        Assert.True(gm.GetLastTrackInfo().EndPoint.position.z - p.trans.position.z >= 80);
        Assert.NotEqual(10000f, first.transform.position.y); // one road stays behind
        Engine.Run(3f);
        Assert.Equal(10000f, first.transform.position.y);
        Assert.Same(AssetManager.Instance.transform, first.transform.parent);
        Assert.False(coin.activeSelf); // its pickup went back too

        GameObject dead = TestScene.Box("Dead", p.trans.position + new Vector3(0, 1, 3), new Vector3(8, 4, 1), true);
        dead.AddComponent<DeadTrigger>();
        Engine.Run(0.3f);
        Assert.True(p.character.isDieByTrigger);
        Assert.Equal(gm.curGround.StartPoint.position, p.character.rescurrectPoint);
    }

    [Fact]
    public void Level_CountTypeCompletesAtTarget()
    {
        TestScene.Player();
        LevelModelManager lm = Level(LevelType.KillMonster, 5, 0, 5, 7, 9);
        GameControl.Instance.StartGame();
        Engine.Step();
        for (int i = 0; i < 5; i++)
            GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1); // MonsterManager, per kill
        Engine.Step();
        Assert.True(lm.isComplete);
        Assert.Equal(GameState.LevelComplete, Master.GameState);
        Assert.False(Panel("GameRunPanel"));
        Engine.Run(1.1f);
        Assert.Equal(GameState.Pause, Master.GameState);
        Engine.Run(2f);
        Assert.False(Panel("ModelLevelGamePanel"));
        Assert.Null(ModelLevelManager.instance.result);
        Engine.Run(2.3f);
        Assert.Equal("Finish", ModelLevelManager.instance.result);
        Assert.Equal(1, ModelLevelManager.instance.star);
        Assert.True(Panel("LevelWinPanel"));
    }

    [Fact]
    public void Level_TimeOutFails_KillBossAtOnce()
    {
        TestScene.Player();
        LevelModelManager lm = Level(LevelType.CatchRide, 1, 1, 1);
        GameControl.Instance.StartGame();
        Engine.Run(1.1f);
        Assert.True(lm.isComplete);
        Assert.Equal(GameState.LevelComplete, Master.GameState);
        Engine.Run(3.1f);
        Assert.Equal("TimeOver", ModelLevelManager.instance.result);
        Assert.True(Panel("LevelFailPanel"));

        TestScene.Player();
        Level(LevelType.KillBoss, 1, 1, 1);
        GameControl.Instance.StartGame();
        Engine.Run(1.1f);
        Assert.Equal(GameState.Pause, Master.GameState);
        Assert.Equal("TimeOver", ModelLevelManager.instance.result);
        Assert.True(Panel("ModelLevelGamePanel"));
    }

    // One road with three target pickups in the lane; passing its end is the level's end.
    [Theory]
    [InlineData(3, "LevelWinPanel", 1)]
    [InlineData(4, "LevelFailPanel", 0)]
    public void Level_ScoreTypeJudgedAtLevelEnd(int oneStar, string panel, int star)
    {
        TestScene.Player();
        LevelModelManager lm = Level(LevelType.GetPickup, 10, 0, oneStar, 10, 20);
        GroundManager.AddNextMapDistance = 100;
        Road(1, 80, new Vector3(0, 1, 20), new Vector3(0, 1, 30), new Vector3(0, 1, 40));
        GroundManager gm = Track(1);
        Loaded(gm);
        Assert.Equal(1, lm.sceneMapCount);
        GameControl.Instance.StartGame();
        Engine.Run(2f); // 3 pickups, still on the road
        Assert.Equal(3f, lm.showNum);
        Assert.Equal(GameState.Running, Master.GameState);
        Engine.Run(2f); // past its end
        Assert.NotEqual(GameState.Running, Master.GameState);
        Engine.Run(5.5f);
        Assert.Equal("Finish", ModelLevelManager.instance.result);
        Assert.Equal(star, ModelLevelManager.instance.star);
        Assert.True(Panel(panel));
    }

    // A CatchNPC level on a scene of eight roads, loaded.
    static NPCManager CatchNPCLevel(float showDistance, Func<GameObject> npc)
    {
        TestScene.Player();
        Level(LevelType.CatchNPC, 1, 0, 1);
        GroundManager.AddNextMapDistance = 100;
        Road(1, 50);
        GroundManager gm = Track(1, 1, 1, 1, 1, 1, 1, 1);
        Child("Level1", gm.gameObject, Vector3.zero).AddComponent<LevelInfo>().prefab = npc == null ? null : npc();
        gm.GetComponentInChildren<LevelInfo>().npcShowDistance = showDistance;
        Loaded(gm);
        GameControl.Instance.StartGame();
        return NPCManager.Instance;
    }

    [Fact]
    public void Level_DeathReportsDistanceToNPC()
    {
        CatchNPCLevel(200, null);
        TestScene.Box("Dead", PlayerControl.Instance.trans.position + new Vector3(0, 1, 10), new Vector3(8, 4, 1), true).AddComponent<DeadTrigger>();
        Engine.Run(2.5f);
        Assert.Equal(GameState.Pause, Master.GameState);
        Assert.Equal("Dead", ModelLevelManager.instance.result);
        Assert.InRange(GameDataManager.getVali(G_DataType.CDQ_DISTANCE), 200 + 80 - 11, 200 + 80 - 8);
    }

    static GameObject Npc()
    {
        GameObject npc = new GameObject("NPC");
        npc.SetActive(false);
        npc.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        npc.AddComponent<Character>();
        npc.AddComponent<Running>();
        npc.AddComponent<NPCRoadChecker>().AIHideObsProbably = 100;
        npc.AddComponent<NPCControl>().currentSpeed = 10;
        return npc;
    }

    [Fact]
    public void NPCChase_AppearsDodgesAndIsCaught()
    {
        NPCManager npcs = CatchNPCLevel(70, Npc); // appears at RunDistance 10
        while (npcs.npcControl == null)
        {
            Assert.True(DynamicData.RunDistance < 10.5f);
            Engine.Step();
        }
        Assert.True(DynamicData.RunDistance > 10f);
        Transform n = npcs.npcControl.transform;
        Assert.InRange(n.position.z - PlayerControl.Instance.trans.position.z, 79f, 81f);
        Assert.Equal(1f, n.position.y, 2); // on the ground, 1 up

        GameObject obstacle = TestScene.Box("Rock", n.position + new Vector3(0, 0, 5), new Vector3(1, 4, 1), true, "Obstacle");
        obstacle.AddComponent<ObstacleComponent>().moveDir = SwipeDir.Right;
        Engine.Run(0.2f);
        Assert.Equal(1f, npcs.npcControl.character.trackId); // dodged to the right lane
        obstacle.SetActive(false);

        Engine.Run(7f);
        Assert.False(npcs.npcControl.IsCatch);
        Engine.Run(3f);
        Assert.True(npcs.npcControl.IsCatch);
        Assert.Equal(1, GameDataManager.getVali(G_DataType.LEVEL_KILLNUM_NUM));
        Assert.True(LevelModelManager.Instance.isComplete);
    }

    [Fact]
    public void NPCActivity_CatchWhenScorePassed()
    {
        TestScene.Player();
        ActivityManager activity = new GameObject("Activity").AddComponent<ActivityManager>();
        GameObject prefab = new GameObject("NPC_4");
        prefab.SetActive(false);
        Resources.Register("NPC/NPC_4", prefab);
        GameDataManager.setVal(G_DataType.NPC_ID, 103);
        GameDataManager.setVal(G_DataType.NPC_SCORE, 20);
        NPCManager npcs = new GameObject("NPCs").AddComponent<NPCManager>();
        npcs.Init();
        Assert.Equal(3, npcs.npcID);
        Assert.Same(prefab, npcs.NPCPrefab);
        while (DynamicData.RunScore <= 20)
        {
            Assert.Equal(-1, activity.catchNPCID);
            Engine.Step();
            npcs.ActivityLogic();
        }
        Assert.Equal(3, activity.catchNPCID);
    }

    [Fact]
    public void Follower_KeepsCurveDistanceClosesInAndHurts()
    {
        PlayerControl p = TestScene.Player();
        GameObject go = new GameObject("Follower");
        go.SetActive(false);
        go.transform.position = p.trans.position - new Vector3(0, 0, 10);
        go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        FollowNPCControl f = go.AddComponent<FollowNPCControl>();
        f.distanceCurve = new AnimationCurve(new Keyframe(0, -10));
        f.adjustSpeed = 5;
        f.accDistance = 10;
        go.SetActive(true);
        Func<float> gap = () => p.trans.position.z - go.transform.position.z;
        Engine.Run(1f);
        Assert.InRange(gap(), 9.5f, 10.5f);

        for (int i = 0; i < 2; i++)
        {
            GameObject zone = TestScene.Box("Closer", p.trans.position + new Vector3(0, 1, 2), new Vector3(8, 4, 1), true);
            zone.AddComponent<DecreaseNPCDistance>().distance = 3;
            Engine.Run(0.3f);
        }
        Engine.Run(6f);
        Assert.InRange(gap(), 4f, 5.5f); // -10 + 6

        p.characterState.StartAcc(0.5f); // speed-up: target accDistance
        Engine.Run(0.2f);
        Engine.Run(4f);
        Assert.True(gap() > 6f); // its end set the target to 0
        p.characterState.StartAcc(30f);
        for (int i = 0; i < 600 && p.character.healthy.HealthyValue == 100; i++)
            Engine.Step();
        Assert.Equal(90, p.character.healthy.HealthyValue); // touched: hurt by 10
        Assert.InRange(gap(), 0.8f, 1.2f);
    }

    [Fact]
    public void Rule_CompletionAtExactlyTarget()
    {
        TestScene.Player();
        LevelModelManager lm = Level(LevelType.KillMonster, 5, 0, 1);
        GameControl.Instance.StartGame();
        lm.SetTargetNum(2); // MonsterGeneratorManager
        GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
        Engine.Step();
        Assert.False(lm.isComplete);
        GameDataManager.addVal(G_DataType.LEVEL_KILLNUM_NUM, 1);
        Engine.Step();
        Assert.True(lm.isComplete);
    }

    [Fact]
    public void Rule_NoTimeLimitAtZero()
    {
        TestScene.Player();
        LevelModelManager lm = Level(LevelType.CatchRide, 1, 0, 1);
        GameControl.Instance.StartGame();
        Engine.Run(3f);
        Assert.False(lm.isComplete);
        Assert.Equal(GameState.Running, Master.GameState);
    }

    [Fact]
    public void Rule_PoolReusesAndMakesFreshCopies()
    {
        TestScene.Player();
        Road(2, 50);
        Track(2);
        AssetManager am = AssetManager.Instance;
        am.LoadAsset(delegate { });
        Engine.Run(0.5f);
        GameObject a = am.GetRoad(1, 2), b = am.GetRoad(1, 2);
        Assert.Null(a.transform.parent);
        Assert.Empty(am.dicArrys["Road_1_2"]);
        GameObject c = am.GetRoad(1, 2); // pool empty: a fresh copy
        Assert.Equal("Road_1_2", c.name);
        Assert.NotSame(a, c);
        Assert.NotSame(b, c);
        am.AddToRoadPool(a);
        Assert.Equal(10000f, a.transform.position.y);
        Assert.Same(a, am.GetRoad(1, 2));
    }
}
