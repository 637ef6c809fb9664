using System;
using System.Collections.Generic;
using UnityEngine;

// The host's part: builds the game scene in code the way the Unity scene holds it, runs the engine loop
// with a few scripted key presses and prints what the game does. The game logic is all in src/.
// With the argument "level" the host also plays the menu's part: level mode and the chosen level.
public static class Program
{
    static GameObject Child(string name, GameObject parent, Vector3 localPos)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPos;
        return go;
    }

    static T Trigger<T>(string name, Vector3 pos, Vector3 size) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return go.AddComponent<T>();
    }

    static AnimationClip Clip(Animation anim, string name, float length)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }

    public static void Main(string[] args)
    {
        bool level = args.Length > 0 && args[0] == "level";
        PlayerPrefs.SetInt("Tutorial", 0); // a returning player: the tutorial is done

        // The menu's choice (level select): level mode, and the chosen level on ModelLevelManager, which
        // comes along from the menu. A pickup level: coins (spawn id 1) count, stars at 4, 8 and 12 coins.
        if (level)
        {
            Master.isLevelMode = true;
            ModelLevelManager menu = new GameObject("ModelLevelManager").AddComponent<ModelLevelManager>();
            menu.levelMessage = new ModelLevelMessage
            {
                levelID = 1, levelType = (int)LevelType.GetPickup, targetIds = new[] { 1 }, finishNum = 12,
                stars = new[] { 4, 8, 12 }, limitTime = 0
            };
        }

        // Prefabs the scripts load with Resources.Load (inactive, so only their clones run).
        GameObject model = new GameObject("Player_1");
        model.SetActive(false);
        model.AddComponent<Animator>();
        model.AddComponent<PlayerModelController>();
        Resources.Register("Players/Player_1", model);
        GameObject road = new GameObject("Road_1_1");
        road.SetActive(false);
        road.AddComponent<MapNode>();
        Child("Start", road, Vector3.zero);
        Child("End", road, new Vector3(0, 0, 100));
        GameObject floor = Child("Floor", road, new Vector3(0, -0.5f, 50));
        floor.layer = LayerMask.NameToLayer("Ground");
        floor.AddComponent<BoxCollider>().size = new Vector3(10, 1, 100);
        Resources.Register("Scene1/Road_1_1", road);

        // The GameControl object with the managers and the UI root with its panels (the loading panel is up).
        GameObject managers = new GameObject("GameControl");
        managers.AddComponent<TutorialManager>();
        managers.AddComponent<SkillManager>();
        managers.AddComponent<SpawnManager>();
        managers.AddComponent<AssetManager>();
        managers.AddComponent<MusicManager>();
        managers.AddComponent<LevelModelManager>();
        managers.AddComponent<GroundManager>().mapRandom = new MapRandom { roadIds = new[] { 1, 1, 1 } };
        managers.AddComponent<GameControl>();
        GameObject ui = new GameObject("UIRoot");
        ui.AddComponent<UIManager>();
        ui.AddComponent<LTUIInterface>();
        Child("LoadGameScenePanel", ui, Vector3.zero);
        foreach (string panel in new[] { "GameRunPanel", "ResurrectPanel", "GameOverPanel", "AlertTipPanel",
                                         "ModelLevelGamePanel", "LevelWinPanel", "LevelFailPanel" })
            Child(panel, ui, Vector3.zero).SetActive(false);

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        Camera mainCamera = cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();

        // The intro: its Animation and clip, the camera target with its own Animation, and the cut-scene
        // camera that looks at the target while the clip plays.
        GameObject cg = new GameObject("StartCG");
        StartCGCtrl intro = cg.AddComponent<StartCGCtrl>();
        intro.anim = cg.AddComponent<Animation>();
        intro.CGAnim = Clip(intro.anim, "StartCG", 2f);
        GameObject camTarget = Child("CamTarget", cg, new Vector3(0, 1, 10));
        intro.camTarget = camTarget.AddComponent<Animation>();
        intro.camTargetAnim = Clip(intro.camTarget, "CamTarget", 2f);
        GameObject startCam = Child("StartCamera", cg, new Vector3(0, 5, 20));
        intro.startCamera = startCam.AddComponent<Camera>();
        LookAtTarget look = startCam.AddComponent<LookAtTarget>();
        look.target = camTarget.transform;
        look.enabled = false;
        intro.startScene = new[] { Child("StartScene1", cg, Vector3.zero) };

        // The player with its components and child containers.
        GameObject player = new GameObject("Player");
        player.SetActive(false);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        player.AddComponent<PlayerControl>();
        player.AddComponent<PlayerInput>();
        PlayerAttackCtrl attack = player.AddComponent<PlayerAttackCtrl>();
        player.AddComponent<Character>();
        GameObject cleanEffect = new GameObject("CleanObstacle"); // the effect prefab the skill control holds
        cleanEffect.SetActive(false);
        player.AddComponent<SkillControl>().CleanObstaclePrefab = cleanEffect;
        player.AddComponent<Running>();
        player.AddComponent<SplineRun>();
        player.AddComponent<PlayerAnimCtrl>();
        GameObject weapon = Child("BulletEmitter", player, Vector3.zero);
        attack.bulletEmitter = weapon.AddComponent<BulletEmitter>();
        attack.bulletEmitter.firePoint = weapon.transform;
        GameObject container = Child("PlayerContainer", player, Vector3.zero);
        ShipsControl ships = container.AddComponent<ShipsControl>();
        container.AddComponent<Healthy>();
        ships.PlayerContainer = Child("Player", container, Vector3.zero);
        ships.PetContainer = Child("Pet", container, Vector3.zero);
        ships.DriverContainer = Child("Driver", container, Vector3.zero);
        player.SetActive(true);

        // Things on the track: coins in the middle lane, a magnet, coins in the left lane, an obstacle, and in
        // the endless run a dead zone (the level ends where its three roads end).
        for (int i = 0; i < 5; i++)
        {
            PickupSpawn coin = Trigger<PickupSpawn>("Coin", new Vector3(0, 0.5f, 45 + 2 * i), Vector3.one);
            coin.pickupDatas = new[] { new PickupData { num = 1 } };
        }
        PropSpawn magnet = Trigger<PropSpawn>("Magnet", new Vector3(0, 0.5f, 95), Vector3.one);
        magnet.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        magnet.propType = PropSpawnType.Magnet;
        magnet.duration = 10;
        for (int i = 0; i < 5; i++)
        {
            PickupSpawn coin = Trigger<PickupSpawn>("Coin", new Vector3(-2.5f, 0.5f, 115 + 2 * i), Vector3.one);
            coin.pickupDatas = new[] { new PickupData { num = 1 } };
        }
        ObstacleComponent rock = Trigger<ObstacleComponent>("Rock", new Vector3(0, 0.5f, 150), Vector3.one);
        rock.gameObject.layer = LayerMask.NameToLayer("Obstacle");
        rock.gameObject.AddComponent<SpawnBase>(); // obstacles are spawn objects (SpawnManager's 障碍物)
        rock.triggerResult = TriggerResult.碰撞击飞;
        if (!level)
            Trigger<DeadTrigger>("DeadZone", new Vector3(0, 0.5f, 200), new Vector3(10, 2, 1));

        // What the host watches: a line is printed whenever one of these changes.
        UIManager uiManager = UIManager.instance;
        var watched = new List<(string name, Func<bool> on)>
        {
            ("main camera on", () => mainCamera.enabled),
            ("intro clip StartCG playing", () => intro.anim.IsPlaying("StartCG")),
            ("intro camera looking at its target", () => startCam != null && look.enabled),
            ("intro camera blending into CameraFollow", () => startCam != null && startCam.transform.parent == cam.transform),
            ("intro camera in the scene", () => startCam != null),
            ("skills on", () => SkillManager.Instance.canUseSkill),
        };
        foreach (string panel in new[] { "LoadGameScenePanel", "GameRunPanel", "ResurrectPanel", "GameOverPanel",
                                         "ModelLevelGamePanel", "LevelWinPanel", "LevelFailPanel" })
        {
            GameObject go = uiManager.GetPanel(panel);
            watched.Add((panel + " shown", () => go.activeSelf));
        }
        bool[] seen = new bool[watched.Count];
        Console.WriteLine("time  key  lane      z  distance  score  coins  {0}state", level ? "level  " : "");
        for (int i = 0; i < watched.Count; i++)
            if (seen[i] = watched[i].on())
                Console.WriteLine(" 0.0       {0}: yes", watched[i].name);

        // The run: the engine loop at 60 frames a second, keys pressed on the way (timed from the run's start).
        var keys = new (float time, KeyCode key)[] { (0.5f, KeyCode.A), (1.3f, KeyCode.D), (2.9f, KeyCode.W), (4.3f, KeyCode.S) };
        int next = 0;
        float runStart = -1f, end = level ? 40f : 17f;
        GameState state = Master.GameState;
        for (int frame = 1; Time.time < end; frame++)
        {
            string pressed = "";
            if (runStart >= 0 && next < keys.Length && Time.time >= runStart + keys[next].time)
            {
                Input.PressKey(keys[next].key);
                pressed = keys[next++].key.ToString();
            }
            Engine.Step();
            if (runStart < 0 && Master.IsGameRun)
                runStart = Time.time;
            PlayerControl p = PlayerControl.Instance;
            if (frame % 30 == 0 || pressed != "" || Master.GameState != state)
                Console.WriteLine("{0,4:0.0}  {1,3}  {2,4}  {3,5:0.0}  {4,8:0.0}  {5,5:0}  {6,5}  {7}{8}{9}{10}",
                    Time.time, pressed, p.character.trackId, p.transform.position.z, DynamicData.RunDistance,
                    DynamicData.RunScore, PlayerPrefs.GetInt("PickUp_" + PickUpType.COIN_MOVE),
                    level ? string.Format("{0,5:0}  ", LevelModelManager.Instance.showNum) : "", Master.GameState,
                    p.character.isJump ? " jump" : "", p.character.isRoll ? " roll" : "");
            state = Master.GameState;
            for (int i = 0; i < watched.Count; i++)
                if (watched[i].on() != seen[i])
                {
                    seen[i] = !seen[i];
                    Console.WriteLine("{0,4:0.0}       {1}: {2}", Time.time, watched[i].name, seen[i] ? "yes" : "no");
                }
            if (level && ModelLevelManager.instance.result != null && end > Time.time + 1f)
                end = Time.time + 1f;
        }
        if (level)
            Console.WriteLine("level {0}: {1}, {2} stars (marks {3}) for {4:0} coins",
                ModelLevelManager.instance.levelMessage.levelID, ModelLevelManager.instance.result,
                ModelLevelManager.instance.star, string.Join("/", ModelLevelManager.instance.levelMessage.stars),
                LevelModelManager.Instance.showNum);
    }
}
