/*
 * Exercises combat in a simulated Unity scene: player and monster bullets, homing missiles,
 * ramming and cutting obstacles, tower-defence waves, screen-wide skills, hostage damage, trigger
 * zones, animation events and the tower's fill shader. Static helpers build inactive templates,
 * obstacle and monster bodies whose box lives on a child, and towers with a renderer, placed
 * relative to the player. Each test sets up the player first (through Stand or TestScene.Player),
 * then advances simulated time with Engine.Run or Engine.Step and asserts on pools, counters,
 * events and scene state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Left inactive so the template itself takes no part in the scene; Monster switches its own
    /// instance on explicitly.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Unity's FindObjectsOfType skips inactive objects, so inactive templates and pooled,
    /// deactivated copies are not counted; copies are searched as "Name(Clone)".
    /// </summary>
    static List<GameObject> All(string name) { return Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == name).ToList(); }

    /// <summary>
    /// The parent is assigned before localPosition so the offset is relative to it; with a null
    /// parent the local position is the world position.
    /// </summary>
    static Transform Child(string name, Transform parent, Vector3 local)
    {
        Transform t = new GameObject(name).transform;
        t.parent = parent; t.localPosition = local;
        return t;
    }

    /// <summary>
    /// Reads the player's position at call time, so it needs the player to exist, and later calls
    /// follow the player as it moves; P(0, 0, 10) is ten units ahead along z.
    /// </summary>
    static Vector3 P(float x, float y, float z) { return PlayerControl.Instance.trans.position + new Vector3(x, y, z); }

    // Bombs message the collider's parent.
    static GameObject Body(GameObject root, Vector3 pos)
    {
        root.transform.position = pos;
        // The box is centred half a unit above pos and parented after creation, so it keeps that
        // world position under the root.
        TestScene.Box("Body", pos + Vector3.up * 0.5f, new Vector3(2, 3, 1), true, "Obstacle").transform.parent = root.transform;
        return root;
    }

    static ObstacleComponent Obstacle(Vector3 pos) { return Body(new GameObject("Obstacle"), pos).AddComponent<ObstacleComponent>(); }

    static MonsterControl Monster(Vector3 pos, float health)
    {
        // The root is still inactive while health is set, so the monster's components see the
        // value when the object is switched on.
        var m = Body(Prefab("Monster"), pos).AddComponent<MonsterControl>();
        m.health = health;
        m.gameObject.SetActive(true);
        return m;
    }

    static GameObject Bullet(BulletOwner owner)
    {
        var b = Prefab("Bullet").AddComponent<Bullet>();
        b.owner = owner;
        // The explosion template is what the tests count as "Boom(Clone)" to detect a hit.
        b.exploreEffect = Prefab("Boom");
        return b.gameObject;
    }

    static DefenseTowerCtrl Tower()
    {
        var t = new GameObject("Tower").AddComponent<DefenseTowerCtrl>();
        t.render = t.gameObject.AddComponent<MeshRenderer>();
        return t;
    }

    /// <summary>
    /// Reads the shader property from the renderer assigned in Tower.
    /// </summary>
    static float Fill(DefenseTowerCtrl t) { return t.render.material.GetFloat("_FillAmount"); }

    static MonsterManager Stand()
    {
        TestScene.Player();
        Master.gameMode = GameMode.Defense;
        // The manager sits on the SpawnManager object, which is also where the tests expect pooled
        // objects to be parented.
        return SpawnManager.Instance.gameObject.AddComponent<MonsterManager>();
    }

    [Fact]
    public void PlayerBullet_CritKillReusePool()
    {
        MonsterManager mm = Stand();
        PlayerControl p = PlayerControl.Instance;
        // criticalRate 1 makes every shot a crit; a plain hit of 2 would leave the monster alive,
        // while 2 × 3 matches its 6 health.
        p.isUseAttribute = true; p.playerAttribute.attackForce = 2; p.playerAttribute.criticalRate = 1; p.playerAttribute.criticalDamage = 3;
        MonsterControl m = Monster(P(0, 0, 10), 6); // only a crit (6) kills at once
        BulletEmitter e = p.attackCtrl.bulletEmitter;
        e.bulletPrefab = Bullet(BulletOwner.玩家); e.firePoint.localPosition = Vector3.up;
        e.EnableEmitter(1);
        Engine.Run(0.75f);
        Assert.True(mm.monsterKilledNum == 1 && !m.gameObject.activeSelf && All("Boom(Clone)").Count == 1);
        // FindChild also reaches inactive children, so the spent, pooled bullet is found under
        // SpawnManager.
        GameObject bullet = SpawnManager.Instance.transform.FindChild("Bullet(Clone)").gameObject;
        Assert.False(bullet.activeSelf);
        Engine.Run(0.3f); // the next shot reuses it
        Assert.Single(All("Bullet(Clone)"));
        e.DisableEmitter(); Engine.Run(0.5f);
        Assert.True(bullet.activeSelf);
        Engine.Run(0.2f); // no hit: back after range 30
        Assert.False(bullet.activeSelf);
    }

    [Fact]
    public void HomingMissile()
    {
        MonsterManager mm = Stand();
        // The monster is registered with the manager so the missile can pick it; it sits at x = -4
        // while the missile starts at x = 3, so a straight flight would miss.
        mm.AddMonsterInGround(Monster(P(-4, 0, 20), 1).monsterTrans);
        GameObject prefab = Bullet(BulletOwner.玩家);
        prefab.GetComponent<Bullet>().type = BulletType.跟踪导弹;
        var missile = (GameObject)Object.Instantiate(prefab, P(3, 0, 0), Quaternion.identity);
        Engine.Run(1f);
        Assert.True(!missile.activeSelf && mm.monsterKilledNum == 1); // pooled
        // The same pooled instance is reset and reactivated by hand to test flight with no target.
        missile.transform.position = P(3, 0, 0); missile.transform.rotation = Quaternion.identity;
        missile.SetActive(true);
        Engine.Run(0.3f); // none left: straight on
        Vector3 d = missile.transform.position - P(3, 0, 0);
        // About 15 units in 0.3 s, roughly 50 units a second, with x unchanged because nothing
        // steers it.
        Assert.True(d.z > 14 && d.z < 16 && d.x == 0);
    }

    [Fact]
    public void RamObstacle_OneHitPerObstacle()
    {
        PlayerControl p = TestScene.Player();
        p.DestyorObsEffectPrefab = Prefab("ObsFx");
        int hits = 0;
        // Counts every CharacterHitEvent; the obstacle 12 units ahead should produce exactly one.
        GameEventDispatcher.addListener(CharacterHitEvent.Name, (s, e) => hits++);
        Obstacle(P(0, 0, 12)).triggerResult = TriggerResult.碰撞击飞;
        Engine.Run(0.5f);
        Assert.Equal(1, hits);
        Assert.InRange(p.attackCtrl.AttackAnimID, 1, 2);
        Assert.NotNull(Camera.main.transform.FindChild("ObsFx(Clone)"));
        // The camera's resting offset is P(0, 3, -6), so any other position means the shake is
        // running.
        Assert.NotEqual(P(0, 3, -6), Camera.main.transform.position); // shaking
        Engine.Run(1f);
        // Another second of play must not add a hit from the same obstacle.
        Assert.Equal(1, hits);
    }

    [Fact]
    public void TapCut_KillsObstacle()
    {
        Stand();
        PlayerControl.Instance.playerInput.inputMode = InputMode.CutTarget;
        var dead = new List<ObstacleComponent>();
        GameEventDispatcher.addListener(MonsterDieEvent.Name, (s, e) => dead.Add(((MonsterDieEvent)e).obstacleComp));
        Input.mousePosition = new Vector3(Screen.width * 0.8f, Screen.height * 0.5f, 0);
        // The box is placed 8 units along the tap ray and lowered half a unit to cancel Body's
        // raise, so its centre lies on the ray.
        ObstacleComponent o = Obstacle(Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(8) - Vector3.up * 0.5f);
        // A second obstacle is created and destroyed so the dead list must hold only the tapped
        // one.
        Object.Destroy(Obstacle(P(0, 0, 30)).gameObject);
        Input.SetMouseButton(0, true); Engine.Run(0.2f);
        Assert.Equal(new[] { o }, dead.ToArray());
        Assert.Same(SpawnManager.Instance.transform, o.transform.parent); // pooled
    }

    [Fact]
    public void TowerDefence_Waves()
    {
        PlayerControl p = TestScene.Player(); // on the roads
        MonsterManager mm = SpawnManager.Instance.gameObject.AddComponent<MonsterManager>();
        BulletEmitter e = p.attackCtrl.bulletEmitter;
        e.bulletPrefab = Bullet(BulletOwner.玩家);
        e.bulletPrefab.GetComponent<Bullet>().type = BulletType.跟踪导弹;
        GameObject mp = Body(Prefab("Monster"), Vector3.zero);
        mp.AddComponent<MonsterControl>().health = 1;
        SpawnManager.Instance.monsters = new[] { mp.AddComponent<SpawnBase>() };
        mm.awards = new[] { Prefab("Award") }; mm.awardRate = 1.01f; // every kill drops one
        DefenseTowerCtrl dtc = Tower();
        // Kept inactive while its components are configured so they see the fields when the zone
        // is switched on.
        GameObject zone = TestScene.Box("Defense", P(0, 1, 3), new Vector3(10, 4, 1), true); zone.SetActive(false);
        zone.AddComponent<DefenseTrigger>().defenseTower = dtc;
        var mgm = zone.AddComponent<MonsterGeneratorManager>();
        mgm.monsterTarget = dtc.transform;
        Transform spawn = new GameObject("Spawn").transform;
        // Two waves, each of one generator making up to 2 monsters half a second apart: 4 monsters
        // per defence, giving 4 awards after the first and 8 kills after the second.
        mgm.generatorConfigs = new MonsterGneratorConfig[2];
        for (int i = 0; i < 2; i++)
            mgm.generatorConfigs[i] = new MonsterGneratorConfig { interval = 1, generators = new[] { new MonsterGenerator { spawnID = 1, maxNum = 2, interval = 0.5f, spawnPoint = spawn } } };
        zone.SetActive(true);
        Engine.Run(0.3f);
        // Entering the zone locks input and skills until the battle starts.
        Assert.False(p.EnableInput || SkillManager.Instance.canUseSkill);
        GameObject model = p.playerModelCtrl.gameObject;
        model.AddComponent<PlayerAnimationEventReceiver>();
        model.SendMessage("StartBattle"); // the crouch's event
        Assert.Equal(GameState.Pause, Master.GameState); // summon button before wave 1
        Assert.True(dtc.IsActive && SkillManager.Instance.canUseSkill);
        dtc.transform.position = P(0, 0, 2);
        spawn.position = P(0, 0, 40);
        GameObject ship = Prefab("Ship");
        ship.AddComponent<BulletEmitter>().fireInterval = 100f;
        Resources.Register("Players/Driver/Driver_0", ship); // the zone's driverID
        GameEventDispatcher.dispatcherEvent(null, new UsePetSkillEvent(SkillType.RIDE_AIRSHIP, 0)); // the summon button
        Engine.Run(1.7f); // boarded: running
        Assert.True(Master.IsGameRun);
        Engine.Run(5f);
        Assert.Equal(1, mgm.waveID); // 2 removed: wave 2
        Engine.Run(6f);
        Assert.Equal(4, All("Award(Clone)").Count);
        Assert.True(mgm.waveID == 2 && !mgm.isEnable);
        // After the last wave the player turns back, the mode returns to NormalRun and the emitter
        // changes type.
        Assert.True(p.character.isRunBack && Master.gameMode == GameMode.NormalRun && e.type == BulletEmitterType.自由方向弹幕);
        float z = p.trans.position.z;
        Engine.Run(0.5f);
        Assert.True(p.trans.position.z < z - 5); // turned back, running

        // Toggling the zone off and on after moving it behind the player sets up a second defence
        // along the way back.
        zone.SetActive(false); zone.transform.position = P(0, 1, -3); zone.SetActive(true); // the next defence
        Engine.Run(0.3f);
        model.SendMessage("StartBattle");
        dtc.transform.position = P(0, 0, -2);
        spawn.position = P(0, 0, -40);
        GameEventDispatcher.dispatcherEvent(null, new UsePetSkillEvent(SkillType.RIDE_AIRSHIP, 0));
        Engine.Run(1.7f);
        Assert.True(model && model.transform.parent == p.attackCtrl.shipBulletEmitter.transform); // the hero on the second ship
        Engine.Run(0.8f);
        Assert.Null(mm.GetNearestMonster()); // wave 1 waits out its interval again
        Engine.Run(10.2f);
        Assert.True(mgm.waveID == 2 && mm.monsterKilledNum == 8);
        // The emitter's private bullet list is read through reflection.
        var bullets = (List<GameObject>)typeof(BulletEmitter).GetField("bullets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(e);
        Assert.True(bullets.Count > 0 && bullets.TrueForAll(b => b)); // the missiles that hit are pooled, not destroyed
    }

    [Fact]
    public void ScreenSkills_BombAndMissile()
    {
        MonsterManager mm = Stand();
        PlayerAttackCtrl a = PlayerControl.Instance.attackCtrl;
        var music = SpawnManager.Instance.gameObject.AddComponent<MusicManager>();
        // Clip names let the played order be checked at the end.
        music.bombClip = new AudioClip { name = "bomb" }; music.bombBoomClip = new AudioClip { name = "bombBoom" };
        music.missileBoomClip = new AudioClip { name = "missile" };
        a.superBombPrefab = Prefab("BombFx");
        ObstacleComponent near = Obstacle(P(3, 0, 5)), far = Obstacle(P(0, 0, 500));
        a.UseSuperBomb();
        Engine.Step();
        Assert.Equal(0f, All("BombFx(Clone)")[0].transform.position.y, 3); // the ground, not the boat
        Engine.Run(0.6f);
        // Both obstacles go, including the one 500 units away.
        Assert.False(near.gameObject.activeSelf || far.gameObject.activeSelf);

        var dm = Prefab("Missile").AddComponent<DefenseMissile>();
        dm.speed = 20; dm.bombParticle = Prefab("MissileFx");
        dm.bombParticle.AddComponent<ExplosionSound>(); // the bomb sound on waking
        a.missilePrefab = dm.gameObject;
        ObstacleComponent target = Obstacle(P(2, 0, 8));
        // The missile is aimed at the screen centre.
        a.UseMissile(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
        Engine.Run(0.8f);
        Assert.False(target.gameObject.activeSelf);
        Assert.Empty(All("Missile(Clone)"));
        // Three kills: the two bombed obstacles and the missile's target.
        Assert.Equal(3, mm.monsterKilledNum);
        Assert.Equal(new[] { "bombBoom", "bomb", "missile" }, music.GetComponent<AudioSource>().played.ConvertAll(c => c.name));
    }

    [Fact]
    public void Hostage_ShotDeadThenRefilled()
    {
        Stand();
        PlayerPrefs.SetInt("CurrentRole", 2); // one free revive
        // Kept inactive until the bar and health are assigned.
        GameObject h = TestScene.Box("Hostage", P(3, 1, 6), new Vector3(1, 2, 1), true, "Player"); h.SetActive(false);
        Transform bar = Child("Bar", h.transform, Vector3.zero);
        // Bar width 2 matches full health 2, so the width follows health.
        bar.localScale = new Vector3(2, 0.2f, 1);
        var hc = h.AddComponent<HostageControl>();
        hc.hpBar = bar; hc.health = 2; h.SetActive(true);
        MonsterControl m = Monster(P(3, 0, 12), 5);
        // The hostage is about 6 units away, inside the attack range of 8.
        m.attackType = MonsterAttakType.远程; m.attackRange = 8; m.target = h.transform;
        Transform gun = Child("Gun", m.transform, Vector3.up);
        m.emitter = gun.gameObject.AddComponent<BulletEmitter>();
        m.emitter.firePoint = gun; m.emitter.bulletPrefab = Bullet(BulletOwner.怪物);
        Engine.Run(0.8f);
        // One bullet takes health from 2 to 1 and the bar shrinks from width 2.
        Assert.True(hc.health == 1 && bar.localScale.x < 1.9f);
        Engine.Run(0.5f);
        Assert.Equal(GameState.Die, Master.GameState);
        while (Master.GameState == GameState.Die) Engine.Step(); // death flow, free revive
        Engine.Step();
        Assert.Equal(2f, hc.health);
        Assert.Equal(2f, bar.localScale.x, 3);
    }

    static PlayerActionInput Zone(PlayerAction action, float z)
    {
        // A thin 4 × 4 trigger wall centred one unit up, z units ahead.
        var zone = TestScene.Box("Zone", P(0, 1, z), new Vector3(4, 4, 0.5f), true).AddComponent<PlayerActionInput>();
        zone.action = action;
        return zone;
    }

    [Fact]
    public void Zones_OncePerEnablePlayerOnly()
    {
        PlayerControl p = TestScene.Player();
        GameObject pet = Child("TestPetPanel", UIManager.instance.transform, Vector3.zero).gameObject; pet.SetActive(false);
        CameraFollow.Instance.fogs = new[] { Prefab("Fog") };
        GameObject crate = Prefab("Crate"); crate.AddComponent<BoxCollider>(); crate.AddComponent<Rigidbody>();
        // No parent, so the position given is the world position.
        Transform spot = Child("Spot", null, P(6, 1, 0));
        float dec = 0;
        GameEventDispatcher.addListener(DecreaseNPCDistanceEvent.Name, (s, e) => dec += ((DecreaseNPCDistanceEvent)e).descreaseDis);
        PlayerAction[] actions = { PlayerAction.ForbidSkill, PlayerAction.TestPet, PlayerAction.ShowFog, PlayerAction.CreateGameObject, PlayerAction.DecreaseNPCDistance };
        PlayerActionInput last = null;
        for (int i = 0; i < actions.Length; i++)
        {
            // The five zones stand at z = 3, 5, 7, 9 and 11; the last one reduces NPC distance.
            last = Zone(actions[i], 3 + 2 * i);
            last.prefab = crate; last.objTrans = spot;
        }
        // The rock lies inside the last zone's 4-wide box at x = 1.5 but is not the player, so dec
        // stays at 5.
        TestScene.Box("Rock", P(1.5f, 1, 11), Vector3.one, false).AddComponent<Rigidbody>(); // not the player: ignored
        Engine.Run(1f);
        Assert.False(SkillManager.Instance.canUseSkill);
        Assert.True(pet.activeSelf && CameraFollow.Instance.fogs[0].activeSelf);
        Assert.Equal(5f, dec);
        last.SendMessage("OnTriggerEnter", p.collider); // once per enable
        last.gameObject.SetActive(false); last.gameObject.SetActive(true);
        last.SendMessage("OnTriggerEnter", p.collider);
        // dec stays 5 after the repeated entry, then rises to 10 once the zone is re-enabled.
        Assert.Equal(10f, dec);

        // The inactive template is skipped, so this is the copy the zone created.
        GameObject made = All("Crate")[0];
        made.transform.position = P(12, 1, 0);
        TestScene.Box("Despawn", P(12, 1, 0), new Vector3(2, 2, 2), true).AddComponent<ColliderDestroyGameObject>().prefab = crate;
        Engine.Run(0.05f);
        // Unity's bool conversion of a destroyed object is false.
        Assert.False(made);

        // A CanUseSkill zone turns skills back on after the ForbidSkill zone.
        Zone(PlayerAction.CanUseSkill, 3);
        Engine.Run(0.5f);
        Assert.True(SkillManager.Instance.canUseSkill);
    }

    [Fact]
    public void AnimationHooks()
    {
        PlayerControl p = TestScene.Player();
        Transform model = p.playerModelCtrl.transform;
        model.gameObject.AddComponent<PlayerAnimationEventReceiver>();
        Child("pifeng", model, Vector3.zero);
        p.attackCtrl.beatParticle = Prefab("Beat");
        model.gameObject.SendMessage("HideCloak"); // the clips' animation events, on the model
        model.gameObject.SendMessage("CreateBeatParticle");
        Engine.Step();
        Assert.Null(model.FindChild("pifeng"));
        // The particle is created under the model at its local origin, then removed within two
        // seconds.
        Assert.Equal(Vector3.zero, model.FindChild("Beat(Clone)").localPosition);
        Engine.Run(2f);
        Assert.Null(model.FindChild("Beat(Clone)"));
        // With low quality no particle is made; the flag is reset immediately so later code sees
        // the default.
        QualityManager.isLow = true; model.gameObject.SendMessage("CreateBeatParticle"); QualityManager.isLow = false;
        Assert.Empty(All("Beat(Clone)"));
    }

    [Fact]
    public void TowerFill_AwardChance()
    {
        MonsterManager mm = Stand();
        DefenseTowerCtrl dtc = Tower();
        dtc.Init();
        MonsterControl m = Monster(P(0, 0, 10), 1); // melee, a hit a second
        m.target = dtc.transform;
        dtc.transform.position = P(0, 0, 12);
        Engine.Run(2.1f); // two hits: 3 of 5 left
        m.gameObject.SetActive(false);
        Engine.Run(3f);
        // Two hits of the five leave 3 of 5, a fill of 0.6.
        Assert.Equal(0.6f, Fill(dtc), 2);
        // The remaining 3 empties the tower and it deactivates.
        dtc.OnHurt(3);
        Engine.Run(5f);
        Assert.False(dtc.IsActive);
        Assert.Equal(0f, Fill(dtc), 2);

        mm.awards = new[] { Prefab("Award") }; // awardRate 0.1: 10 rolls of 101 pass
        // 2000 kills at about 10 in 101 expect roughly 198 awards; the range allows random spread.
        for (int i = 0; i < 2000; i++) GameEventDispatcher.dispatcherEvent(mm, new MonsterDieEvent { monsterCtrl = m });
        Assert.InRange(All("Award(Clone)").Count, 130, 270);
    }
}
