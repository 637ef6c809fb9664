using System;
using UnityEngine;

// The host's part: builds the game scene in code the way the Unity scene holds it, runs the engine loop
// with a few scripted key presses and prints what the game does. The game logic is all in src/.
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

    public static void Main()
    {
        PlayerPrefs.SetInt("Tutorial", 0); // a returning player: the tutorial is done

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

        // The GameControl object with the managers and the UI root with its panels.
        GameObject managers = new GameObject("GameControl");
        managers.AddComponent<TutorialManager>();
        managers.AddComponent<SkillManager>();
        managers.AddComponent<SpawnManager>();
        managers.AddComponent<AssetManager>();
        managers.AddComponent<MusicManager>();
        managers.AddComponent<GroundManager>().mapRandom = new MapRandom { roadIds = new[] { 1, 1, 1 } };
        managers.AddComponent<GameControl>();
        GameObject ui = new GameObject("UIRoot");
        ui.AddComponent<UIManager>();
        ui.AddComponent<LTUIInterface>();
        foreach (string panel in new[] { "GameRunPanel", "ResurrectPanel", "GameOverPanel", "AlertTipPanel" })
            Child(panel, ui, Vector3.zero).SetActive(false);

        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();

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
        player.AddComponent<SkillControl>();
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

        // Things on the track: coins in the middle lane, a magnet, coins in the left lane, an obstacle, a dead zone.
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
        rock.triggerResult = TriggerResult.碰撞击飞;
        Trigger<DeadTrigger>("DeadZone", new Vector3(0, 0.5f, 200), new Vector3(10, 2, 1));

        // The run: the engine loop at 60 frames a second, keys pressed on the way.
        var keys = new (float time, KeyCode key)[] { (1.6f, KeyCode.A), (2.4f, KeyCode.D), (4.0f, KeyCode.W), (5.4f, KeyCode.S) };
        int next = 0;
        Console.WriteLine("time  key  lane      z  distance  score  coins  state");
        for (int frame = 1; frame <= 60 * 14; frame++)
        {
            string pressed = "";
            if (next < keys.Length && Time.time >= keys[next].time)
            {
                Input.PressKey(keys[next].key);
                pressed = keys[next++].key.ToString();
            }
            Engine.Step();
            PlayerControl p = PlayerControl.Instance;
            if (frame % 30 == 0 || pressed != "")
                Console.WriteLine("{0,4:0.0}  {1,3}  {2,4}  {3,5:0.0}  {4,8:0.0}  {5,5:0}  {6,5}  {7}{8}{9}",
                    Time.time, pressed, p.character.trackId, p.transform.position.z, DynamicData.RunDistance,
                    DynamicData.RunScore, PlayerPrefs.GetInt("PickUp_" + PickUpType.COIN_MOVE), Master.GameState,
                    p.character.isJump ? " jump" : "", p.character.isRoll ? " roll" : "");
        }
        Console.WriteLine("panels: ResurrectPanel {0}, GameOverPanel {1}",
            UIManager.instance.GetPanel("ResurrectPanel").activeSelf, UIManager.instance.GetPanel("GameOverPanel").activeSelf);
    }
}
