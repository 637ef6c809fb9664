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

    // Resets, then builds managers, camera, ground and player; Start/Init have run and the model is
    // loaded (ShipsControl.Init, the part of GameControl.Start that concerns the player). Tutorial done.
    public static PlayerControl Player()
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

        Master.SetState(GameState.Running);
        Engine.Step();
        player.playerContainer.Init(null);
        return player;
    }
}
