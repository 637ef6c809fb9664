using System.Collections;
using System.Reflection;
using UnityEngine;

// The game scene the tests share, built in code the way the Unity scene holds it.
public static class TestScene
{
    // Engine.Reset sends no OnDestroy, so listeners of the last scene are dropped here too.
    public static void Reset()
    {
        Engine.Reset();
        ((IDictionary)typeof(GameEventDispatcher).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Master.SetState(GameState.None);
        Master.gameMode = GameMode.NormalRun;
        Master.isLevelMode = false;
        DynamicData.RunDistance = DynamicData.RunScore = DynamicData.RunTime = DynamicData.UsePropTime = 0;
        GroundManager.AddNextMapDistance = 150f;
    }

    public static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger, string layer = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // The scene, started: running, the intro over.
    public static PlayerControl Player()
    {
        Scene();
        return Start();
    }

    // The scene's intro: its Animation with a short clip, the cut-scene camera looking at it.
    public static StartCGCtrl Intro()
    {
        StartCGCtrl cg = new GameObject("StartCG").AddComponent<StartCGCtrl>();
        cg.CGAnim = cg.camTargetAnim = new AnimationClip { name = "CG", length = 0.5f };
        cg.anim = cg.camTarget = cg.gameObject.AddComponent<Animation>(); // one clip for both
        cg.anim.AddClip(cg.CGAnim, "CG");
        GameObject sc = Child("StartCamera", cg.gameObject);
        sc.transform.position = Camera.main.transform.position; // it ends where the follow camera is
        cg.startCamera = sc.AddComponent<Camera>();
        LookAtTarget look = sc.AddComponent<LookAtTarget>();
        look.enabled = false;
        look.target = cg.transform;
        return cg;
    }

    // The game's own start on a scene from Scene(): GameControl.Start builds the player, lays the roads of the
    // scene's GroundManager (a plain road when the test lays none) and plays the intro, which starts the run;
    // returns when the intro is over.
    public static PlayerControl Start()
    {
        if (GroundManager.Instance == null)
        {
            GameObject road = new GameObject("Road_1_1");
            road.SetActive(false);
            Child("Start", road);
            Child("End", road).transform.localPosition = new Vector3(0, 0, 100);
            road.AddComponent<MapNode>();
            Resources.Register("Scene1/Road_1_1", road);
            new GameObject("Grounds").AddComponent<AssetManager>().gameObject.AddComponent<GroundManager>().mapRandom = new MapRandom { roadIds = new[] { 1 } };
        }
        if (StartCGCtrl.Instance == null)
            Intro();
        GameControl.Instance.enabled = true;
        for (int i = 0; i < 600 && StartCGCtrl.Instance.startCamera != null; i++)
            Engine.Step();
        return PlayerControl.Instance;
    }

    // Resets, then builds managers, camera, ground and player and steps one frame; GameControl waits
    // (Start() lets it run). Tutorial done.
    public static PlayerControl Scene()
    {
        Reset();
        PlayerPrefs.SetInt("Tutorial", 0);
        GameObject model = new GameObject("Player_1");
        model.SetActive(false);
        model.AddComponent<Animator>();
        model.AddComponent<PlayerModelController>();
        foreach (string path in new[] { "Players/Player_1", "Players/Player_2", "Players/Player_3_2" })
            Resources.Register(path, model);

        GameObject managers = new GameObject("GameControl");
        managers.AddComponent<GameControl>().enabled = false; // Instance only; the test runs its start
        managers.AddComponent<TutorialManager>();
        managers.AddComponent<SkillManager>();
        managers.AddComponent<SpawnManager>();
        managers.AddComponent<UIManager>();
        managers.AddComponent<LTUIInterface>();

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 3, -6);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();

        Box("Ground", new Vector3(0, -0.5f, 500), new Vector3(30, 1, 1200), false, "Ground");

        GameObject go = new GameObject("Player");
        go.SetActive(false);
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        CharacterController cc = go.AddComponent<CharacterController>();
        cc.center = new Vector3(0, 1, 0);
        PlayerControl player = go.AddComponent<PlayerControl>();
        go.AddComponent<PlayerInput>();
        PlayerAttackCtrl attack = go.AddComponent<PlayerAttackCtrl>();
        go.AddComponent<Character>();
        go.AddComponent<SkillControl>();
        go.AddComponent<Running>();
        go.AddComponent<SplineRun>();
        go.AddComponent<PlayerAnimCtrl>();
        GameObject weapon = Child("BulletEmitter", go);
        attack.bulletEmitter = weapon.AddComponent<BulletEmitter>();
        attack.bulletEmitter.firePoint = weapon.transform;
        GameObject container = Child("PlayerContainer", go);
        container.AddComponent<ShipsControl>();
        container.AddComponent<Healthy>();
        ShipsControl ships = container.GetComponent<ShipsControl>();
        ships.PlayerContainer = Child("Player", container);
        ships.PetContainer = Child("Pet", container);
        ships.DriverContainer = Child("Driver", container);
        go.SetActive(true);

        Engine.Step();
        return player;
    }
}
