using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Bullets, obstacles, monsters, tower defence, screen skills and level zones (issue 6).
public class CombatTests
{
    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static int Count(string name)
    {
        int n = 0;
        foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) if (g.name == name) n++;
        return n;
    }

    static Vector3 P(float x, float y, float z) { return PlayerControl.Instance.trans.position + new Vector3(x, y, z); }

    static GameObject Body(GameObject root, Vector3 pos)
    {
        root.transform.position = pos;
        GameObject body = TestScene.Box("Body", pos + new Vector3(0, 0.5f, 0), new Vector3(2, 3, 1), true, "Obstacle");
        body.transform.parent = root.transform;
        return root;
    }

    static ObstacleComponent Obstacle(Vector3 pos) { return Body(new GameObject("Obstacle"), pos).AddComponent<ObstacleComponent>(); }

    static MonsterControl Monster(Vector3 pos, float health)
    {
        MonsterControl m = Body(new GameObject("Monster"), pos).AddComponent<MonsterControl>();
        m.health = health;
        m.SendMessage("OnEnable");
        return m;
    }

    static GameObject BulletPrefab(BulletOwner owner, float damage)
    {
        GameObject go = Prefab("Bullet");
        Bullet b = go.AddComponent<Bullet>();
        b.owner = owner;
        b.damage = damage;
        b.exploreEffect = Prefab("Boom");
        return go;
    }

    // A player in Defense mode (standing still) with a MonsterManager.
    static PlayerControl Stand(out MonsterManager mm)
    {
        PlayerControl p = TestScene.Player();
        Master.gameMode = GameMode.Defense;
        mm = SpawnManager.Instance.gameObject.AddComponent<MonsterManager>();
        return p;
    }

    [Fact]
    public void PlayerBullet_CritKillsMonsterThenReusedAndPooledAfterRange()
    {
        MonsterManager mm;
        PlayerControl p = Stand(out mm);
        p.isUseAttribute = true;
        p.playerAttribute.attackForce = 2; p.playerAttribute.criticalRate = 1; p.playerAttribute.criticalDamage = 3;
        MonsterControl m = Monster(P(0, 0, 10), 6); // only a crit (6) kills it at once
        BulletEmitter e = p.attackCtrl.bulletEmitter;
        e.bulletPrefab = BulletPrefab(BulletOwner.玩家, 1);
        e.firePoint.localPosition = Vector3.up;
        e.EnableEmitter(1);
        Engine.Run(0.75f);
        Assert.Equal(1, mm.monsterKilledNum);
        Assert.Equal(1, GameDataManager.getVali(G_DataType.KILL_NUM));
        Assert.False(m.gameObject.activeSelf);
        Assert.Equal(1, Count("Boom(Clone)"));
        Transform bullet = SpawnManager.Instance.transform.FindChild("Bullet(Clone)");
        Assert.False(bullet.gameObject.activeSelf);
        Engine.Run(0.3f); // the next shot reuses the pooled bullet
        Assert.True(bullet.gameObject.activeSelf);
        Assert.Equal(1, Count("Bullet(Clone)"));
        Assert.Equal(0, Count("Boom(Clone)"));
        e.DisableEmitter();
        Engine.Run(0.5f);
        Assert.True(bullet.gameObject.activeSelf);
        Engine.Run(0.2f); // nothing hit: back after range 30
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void HomingMissile_SteersToMonsterElseStraight()
    {
        MonsterManager mm;
        Stand(out mm);
        MonsterControl m = Monster(P(-4, 0, 20), 1);
        mm.AddMonsterInGround(m.monsterTrans);
        GameObject prefab = BulletPrefab(BulletOwner.玩家, 1);
        prefab.GetComponent<Bullet>().type = BulletType.跟踪导弹;
        GameObject missile = (GameObject)Object.Instantiate(prefab, P(3, 0, 0), Quaternion.identity);
        Engine.Run(1f);
        Assert.False(missile);
        Assert.Equal(1, mm.monsterKilledNum);
        Assert.Equal(1, Count("Boom(Clone)"));

        missile = (GameObject)Object.Instantiate(prefab, P(3, 0, 0), Quaternion.identity);
        Engine.Run(0.3f);
        Vector3 d = missile.transform.position - P(3, 0, 0);
        Assert.InRange(d.z, 14f, 16f);
        Assert.Equal(0f, d.x, 3);
    }

    [Fact]
    public void RamObstacle_OneHitEventShakeAndEffect_NoneWhileRolling()
    {
        PlayerControl p = TestScene.Player();
        p.DestyorObsEffectPrefab = Prefab("ObsFx");
        int hits = 0;
        GameEventDispatcher.addListener(CharacterHitEvent.Name, (s, e) => hits++);
        Obstacle(P(0, 0, 12)).triggerResult = TriggerResult.碰撞击飞;
        Engine.Run(0.5f);
        Assert.Equal(1, hits);
        Assert.InRange(p.attackCtrl.AttackAnimID, 1, 2);
        Assert.Equal(1, Count("ObsFx(Clone)"));
        Assert.Same(Camera.main.transform, Camera.main.transform.FindChild("ObsFx(Clone)").parent);
        Assert.NotEqual(P(0, 3, -6), Camera.main.transform.position); // shaking
        p.character.isRollLoop = true;
        Obstacle(P(0, 0, 10)).triggerResult = TriggerResult.碰撞击飞;
        Engine.Run(1f);
        Assert.Equal(1, hits);
    }

    [Fact]
    public void TapCut_DestroysObstacleOnceNotOnEngineDestroy()
    {
        MonsterManager mm;
        PlayerControl p = Stand(out mm);
        p.playerInput.inputMode = InputMode.CutTarget;
        var dead = new List<ObstacleComponent>();
        GameEventDispatcher.addListener(MonsterDieEvent.Name, (s, e) => dead.Add(((MonsterDieEvent)e).obstacleComp));
        Input.mousePosition = new Vector3(Screen.width * 0.8f, Screen.height * 0.5f, 0);
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        ObstacleComponent o = Obstacle(r.GetPoint(8) - new Vector3(0, 0.5f, 0));
        Object.Destroy(Obstacle(P(0, 0, 30)).gameObject); // the engine's OnDestroy is no kill
        Input.SetMouseButton(0, true);
        Engine.Run(0.2f);
        Input.SetMouseButton(0, false);
        Assert.Equal(new[] { o }, dead.ToArray());
        Assert.False(o.gameObject.activeSelf);
        Assert.Same(SpawnManager.Instance.transform, o.transform.parent);
        Assert.Equal(1, mm.monsterKilledNum);
    }

    [Fact]
    public void TowerDefence_TriggerBattleWavesKillsAndEnd()
    {
        PlayerControl p = TestScene.Player();
        MonsterManager mm = SpawnManager.Instance.gameObject.AddComponent<MonsterManager>();
        PlayerAnimationEventReceiver paer = p.playerModelCtrl.gameObject.AddComponent<PlayerAnimationEventReceiver>();
        p.attackCtrl.bulletEmitter.bulletPrefab = BulletPrefab(BulletOwner.玩家, 1);
        GameObject mp = Body(Prefab("Monster"), Vector3.zero);
        mp.AddComponent<SpawnBase>().spawnID = 2;
        mp.AddComponent<MonsterControl>().health = 1;
        SpawnManager.Instance.monsters = new[] { mp.GetComponent<SpawnBase>() };

        GameObject tower = new GameObject("Tower");
        DefenseTowerCtrl dtc = tower.AddComponent<DefenseTowerCtrl>();
        dtc.render = tower.AddComponent<MeshRenderer>();
        GameObject zone = TestScene.Box("Defense", P(0, 1, 3), new Vector3(10, 4, 1), true);
        zone.SetActive(false);
        DefenseTrigger dt = zone.AddComponent<DefenseTrigger>();
        dt.defenseTower = dtc; dt.towerHealth = 5;
        MonsterGeneratorManager mgm = zone.AddComponent<MonsterGeneratorManager>();
        mgm.monsterTarget = tower.transform;
        Transform spawn = new GameObject("Spawn").transform;
        mgm.generatorConfigs = new MonsterGneratorConfig[2];
        for (int i = 0; i < 2; i++)
            mgm.generatorConfigs[i] = new MonsterGneratorConfig { interval = 1, generators = new[] { new MonsterGenerator { spawnID = 2, maxNum = 2, interval = 0.5f, spawnPoint = spawn } } };
        zone.SetActive(true);

        Engine.Run(0.3f);
        Assert.False(p.EnableInput);
        Assert.False(SkillManager.Instance.canUseSkill);
        Assert.Same(mgm, p.attackCtrl.monsterGenManager);
        Assert.Equal(5f, dtc.Health);
        tower.transform.position = P(0, 0, 2);
        spawn.position = P(0, 0, 40);
        paer.StartBattle(); // the crouch animation's event
        Assert.Equal(GameMode.Defense, Master.gameMode);
        Assert.Equal(GameState.Pause, Master.GameState); // the summon button before wave 1
        Assert.Equal(1f, dtc.render.material.GetFloat("_FillAmount"));
        Assert.True(dtc.IsActive);
        Assert.True(SkillManager.Instance.canUseSkill);
        Master.SetState(GameState.Running);
        float z = p.trans.position.z;
        Engine.Run(4f);
        Assert.Equal(1, mgm.waveID);
        Engine.Run(6f);
        Assert.Equal(p.trans.position.z, z);
        Assert.Equal(4, mm.monsterKilledNum);
        Assert.Equal(4, GameDataManager.getVali(G_DataType.KILL_NUM));
        Assert.Equal(2, mgm.waveID);
        Assert.False(mgm.isEnable);
        Assert.True(dtc.IsActive);
    }

    [Fact]
    public void ScreenSkills_BombMissileShield()
    {
        MonsterManager mm;
        PlayerControl p = Stand(out mm);
        PlayerAttackCtrl a = p.attackCtrl;
        MusicManager music = SpawnManager.Instance.gameObject.AddComponent<MusicManager>();
        music.bombClip = new AudioClip { name = "bomb" }; music.bombBoomClip = new AudioClip { name = "bombBoom" }; music.missileBoomClip = new AudioClip { name = "missileBoom" };
        List<AudioClip> played = music.GetComponent<AudioSource>().played;
        Vector3 centre = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);

        a.superBombPrefab = Prefab("BombFx");
        ObstacleComponent near = Obstacle(P(3, 0, 5)), far = Obstacle(P(0, 0, 500));
        a.UseSuperBomb();
        Engine.Step();
        Vector3 fx = Camera.main.transform.FindChild("ObsFx") == null ? Vector3.zero : Vector3.zero;
        foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) if (g.name == "BombFx(Clone)") fx = g.transform.position;
        Assert.Equal(0f, fx.y, 3); // on the ground under the player, not on the player
        Engine.Run(0.6f);
        Assert.False(near.gameObject.activeSelf || far.gameObject.activeSelf);
        Assert.Equal(2, mm.monsterKilledNum);

        GameObject mp = Prefab("Missile");
        DefenseMissile dm = mp.AddComponent<DefenseMissile>();
        dm.speed = 20;
        dm.bombParticle = Prefab("MissileFx");
        dm.bombParticle.AddComponent<ExplosionSound>();
        a.missilePrefab = mp;
        ObstacleComponent target = Obstacle(P(2, 0, 8));
        a.UseMissile(centre);
        Assert.Equal(1, Count("Missile(Clone)"));
        Engine.Run(0.8f);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(0, Count("Missile(Clone)"));
        Assert.Equal(1, Count("MissileFx(Clone)"));
        Assert.Equal(new[] { "bombBoom", "missileBoom", "bomb" }, played.ConvertAll(c => c.name));

        a.shieldObject = new GameObject("Shield");
        a.UseSuperShield();
        Engine.Run(9.9f);
        Assert.True(a.isShield && a.shieldObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(a.isShield || a.shieldObject.activeSelf);
    }

    [Fact]
    public void Hostage_RangedMonsterShootsItDeathThenReviveRefills()
    {
        PlayerControl p = TestScene.Player();
        Master.gameMode = GameMode.Defense;
        PlayerPrefs.SetInt("CurrentRole", 2); // one free revive
        GameObject h = TestScene.Box("Hostage", P(3, 1, 6), new Vector3(1, 2, 1), true, "Player");
        h.SetActive(false);
        Transform bar = new GameObject("Bar").transform;
        bar.parent = h.transform;
        bar.localScale = new Vector3(2, 0.2f, 1);
        HostageControl hc = h.AddComponent<HostageControl>();
        hc.hpBar = bar; hc.health = 2;
        h.SetActive(true);

        MonsterControl m = Monster(P(3, 0, 12), 5);
        m.attackType = MonsterAttakType.远程;
        m.attackRange = 8;
        m.target = h.transform;
        GameObject gun = new GameObject("Gun");
        gun.transform.parent = m.transform;
        gun.transform.localPosition = Vector3.up;
        m.emitter = gun.AddComponent<BulletEmitter>();
        m.emitter.firePoint = gun.transform;
        m.emitter.bulletPrefab = BulletPrefab(BulletOwner.怪物, 1);
        Engine.Run(0.8f);
        Assert.Equal(1f, hc.health);
        Assert.InRange(bar.localScale.x, 1f, 1.9f);
        Engine.Run(0.5f);
        Assert.Equal(GameState.Die, Master.GameState);
        while (Master.GameState == GameState.Die) Engine.Step(); // the death flow: a free revive
        Engine.Step();
        Assert.Equal(GameState.Running, Master.GameState);
        Assert.Equal(2f, hc.health);
        Assert.Equal(2f, bar.localScale.x, 3);
    }

    [Fact]
    public void Zones_SkillsPetDirectionObjectsFogSkyNpcOncePerEnable()
    {
        PlayerControl p = TestScene.Player();
        GameObject pet = new GameObject("TestPetPanel");
        pet.transform.parent = UIManager.instance.transform;
        pet.SetActive(false);
        CameraFollow.Instance.fogs = new[] { Prefab("Fog") };
        SkyboxCtrl sky = new GameObject("Sky").AddComponent<SkyboxCtrl>();
        sky.mat = new Material((Shader)null);
        sky.matColors = new Color32[] { new Color32(1, 2, 3, 255), new Color32(9, 9, 9, 255) };
        GameObject road = Prefab("Road_1_1");
        road.AddComponent<MapNode>();
        new GameObject("Start").transform.parent = road.transform;
        new GameObject("End").transform.parent = road.transform;
        road.transform.FindChild("End").localPosition = new Vector3(0, 0, 500);
        Resources.Register("Scene1/Road_1_1", road);
        GameObject grounds = new GameObject("Grounds");
        grounds.AddComponent<AssetManager>();
        GroundManager gm = grounds.AddComponent<GroundManager>();
        gm.mapRandom = new MapRandom { roadIds = new[] { 1 } };
        gm.Init(delegate { });
        Engine.Run(0.2f);

        GameObject crate = Prefab("Crate");
        crate.AddComponent<BoxCollider>();
        TestScene.Box("Despawn", P(6, 1, 0), new Vector3(2, 2, 2), true).AddComponent<ColliderDestroyGameObject>().prefab = crate;
        Object.Instantiate(crate, P(6, 1, 0), Quaternion.identity); // "Crate(Clone)" stays
        float dec = 0;
        GameEventDispatcher.addListener(DecreaseNPCDistanceEvent.Name, (s, e) => dec += ((DecreaseNPCDistanceEvent)e).descreaseDis);
        PlayerAction[] actions = { PlayerAction.ForbidSkill, PlayerAction.TestPet, PlayerAction.ShowFog, PlayerAction.ChangeSkyboxMat, PlayerAction.CreateGameObject, PlayerAction.DecreaseNPCDistance };
        PlayerActionInput last = null;
        for (int i = 0; i < actions.Length; i++)
        {
            last = TestScene.Box("Zone", P(0, 1, 3 + 2 * i), new Vector3(4, 4, 0.5f), true).AddComponent<PlayerActionInput>();
            last.action = actions[i]; last.iParam = 2; last.prefab = crate; last.objTrans = grounds.transform;
        }
        grounds.transform.position = P(6, 1, 0);
        TestScene.Box("Rock", P(0, 1, 13), Vector3.one, false); // not the player: no effect
        Engine.Run(1f);
        Assert.False(SkillManager.Instance.canUseSkill);
        Assert.True(pet.activeSelf);
        Assert.True(CameraFollow.Instance.fogs[0].activeSelf);
        Assert.Equal(new Color(9 / 255f, 9 / 255f, 9 / 255f, 1), sky.mat.GetColor("_TintColor"));
        Assert.Equal(0, Count("Crate"));
        Assert.Equal(1, Count("Crate(Clone)"));
        Assert.Equal(5f, dec);
        Collider pc = p.GetComponent<Collider>();
        last.SendMessage("OnTriggerEnter", pc);
        Assert.Equal(5f, dec);
        last.gameObject.SetActive(false); last.gameObject.SetActive(true);
        last.SendMessage("OnTriggerEnter", pc);
        Assert.Equal(10f, dec);

        TestScene.Box("Zone", P(0, 1, 3), new Vector3(4, 4, 0.5f), true).AddComponent<PlayerActionInput>().action = PlayerAction.CanUseSkill;
        TestScene.Box("Zone", P(0, 1, 5), new Vector3(4, 4, 0.5f), true).AddComponent<PlayerActionInput>().action = PlayerAction.ChangeMoveDirect;
        Engine.Run(0.5f);
        Assert.True(SkillManager.Instance.canUseSkill);
        Assert.True(p.character.isRunBack);
        Assert.True(p.trans.forward.z < -0.99f);
    }

    [Fact]
    public void AnimationHooks_CloakBeatParticleAndQuietExplosion()
    {
        PlayerControl p = TestScene.Player();
        GameObject model = p.playerModelCtrl.gameObject;
        PlayerAnimationEventReceiver paer = model.AddComponent<PlayerAnimationEventReceiver>();
        new GameObject("pifeng").transform.parent = model.transform;
        p.attackCtrl.beatParticle = Prefab("Beat");
        paer.HideCloak();
        paer.CreateBeatParticle();
        Engine.Step();
        Assert.Null(model.transform.FindChild("pifeng"));
        Assert.Equal(Vector3.zero, model.transform.FindChild("Beat(Clone)").localPosition);
        Engine.Run(2f);
        Assert.Null(model.transform.FindChild("Beat(Clone)"));
        QualityManager.isLow = true;
        paer.CreateBeatParticle();
        QualityManager.isLow = false;
        Assert.Equal(0, Count("Beat(Clone)"));

        MusicManager music = SpawnManager.Instance.gameObject.AddComponent<MusicManager>();
        music.bombClip = new AudioClip { name = "bomb" };
        music.IsMusicOn = false;
        new GameObject("Boom").AddComponent<ExplosionSound>();
        Assert.Empty(music.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void Rules_WaveEndsByRemovedCountAndTowerFill()
    {
        MonsterManager mm;
        Stand(out mm);
        MonsterGeneratorManager mgm = new GameObject("Gen").AddComponent<MonsterGeneratorManager>();
        mgm.showSummonBtnWaveID = -1;
        mgm.generatorConfigs = new[] { new MonsterGneratorConfig { interval = 0, generators = new[] { new MonsterGenerator { maxNum = 3 }, null } } };
        mgm.Init();
        mm.monsterRemovedNum = 2;
        Engine.Step(); Engine.Step();
        Assert.True(mgm.isEnable);
        mm.monsterRemovedNum = 3;
        Engine.Step();
        Assert.False(mgm.isEnable);

        GameObject tower = new GameObject("Tower");
        DefenseTowerCtrl dtc = tower.AddComponent<DefenseTowerCtrl>();
        dtc.render = tower.AddComponent<MeshRenderer>();
        dtc.Init();
        MonsterControl m = Monster(P(0, 0, 10), 1); // melee, 1 damage per second in range
        m.target = tower.transform;
        tower.transform.position = P(0, 0, 12);
        Engine.Run(2.1f);
        Engine.Run(3f);
        Assert.InRange(dtc.render.material.GetFloat("_FillAmount"), 0.2f, 0.6f);
        m.gameObject.SetActive(false);
        Engine.Run(3f);
        Assert.Equal(0.6f, dtc.render.material.GetFloat("_FillAmount"), 2);
        dtc.OnHurt(3);
        Engine.Run(5f);
        Assert.False(dtc.IsActive);
        Assert.Equal(0f, dtc.render.material.GetFloat("_FillAmount"), 2);
    }

    [Fact]
    public void Rules_AwardChanceBounds()
    {
        MonsterManager mm;
        Stand(out mm);
        mm.awards = new[] { Prefab("Award") };
        MonsterControl m = Monster(P(0, 0, 10), 1);
        MonsterDieEvent e = new MonsterDieEvent();
        e.monsterCtrl = m;
        float[] rates = { 0f, 0.1f, 1.01f };
        int[] got = new int[3];
        for (int r = 0; r < 3; r++)
        {
            mm.awardRate = rates[r];
            for (int i = 0; i < 1000; i++) GameEventDispatcher.dispatcherEvent(m, e);
            got[r] = Count("Award(Clone)") - (r == 0 ? 0 : got[r - 1] + (r > 1 ? got[r - 2] : 0));
        }
        Assert.Equal(0, got[0]);
        Assert.InRange(got[1], 60, 140); // 10 rolls of 101 pass
        Assert.Equal(1000, got[2]);
        Assert.Equal(3000, mm.monsterKilledNum);
    }
}
