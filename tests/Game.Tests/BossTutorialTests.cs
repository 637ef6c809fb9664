using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = RobotBossCtrl.RobotBossState;

// Robot boss and tap enemies (issue 7); tutorial, quality, curve and fog, sky, slow motion (issue 9).
public class BossTutorialTests
{
    // A panel under UIManager that records the messages it gets.
    public class Rec : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void ShowGesture(Gesture g) { got.Add("gesture"); }
        void HideGesture() { got.Add("hide"); }
        void ShowTip(string s) { got.Add("tip " + s); }
        void HideTip() { got.Add("hidetip"); }
        void TapClickItem(int hand) { got.Add("hand" + hand); }
    }

    static Rec Panel(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = UIManager.instance.transform;
        return go.AddComponent<Rec>();
    }

    static PlayerControl Still()
    {
        PlayerControl p = TestScene.Player();
        p.currentSpeed = p.characterState.speed = 0;
        return p;
    }

    // One frame of a tap (mouse, or a touch) on the screen point of a world position.
    static void Tap(Vector3 world, bool touch = false)
    {
        Camera cam = Camera.main;
        Vector3 p = cam.transform.InverseTransformPoint(world);
        float a = cam.fieldOfView * 0.5f * Mathf.Deg2Rad, t = Mathf.Sin(a) / Mathf.Cos(a), w = Screen.width, h = Screen.height;
        Input.mousePosition = new Vector3((p.x / p.z / (t * w / h) + 1) * w / 2, (p.y / p.z / t + 1) * h / 2, 0);
        if (touch) Input.SetTouches(new Touch { position = Input.mousePosition, phase = TouchPhase.Stationary });
        else Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
    }

    static GameObject Prefab(string name, string layer = null)
    {
        GameObject go = layer == null ? new GameObject(name) : TestScene.Box(name, Vector3.zero, Vector3.one * 2, false, layer);
        go.SetActive(false);
        return go;
    }

    static int Count(string name)
    {
        return System.Array.FindAll(Object.FindObjectsOfType(typeof(GameObject)), o => o.name == name).Length;
    }

    // The boss stage 40 ahead of a still player: BossCtrl on the stage, the tappable boss with three hands.
    static RobotBossCtrl Boss(string action = "3_2_3", int health = 30)
    {
        Still();
        Panel("GameRunPanel");
        GameObject stage = new GameObject("Stage");
        BossCtrl ctrl = stage.AddComponent<BossCtrl>();
        ctrl.actions = new[] { action };
        ctrl.Phase2health = health;
        GameObject boss = TestScene.Box("Boss", new Vector3(0, 4, 40), Vector3.one * 4, false, "Item");
        boss.transform.parent = stage.transform;
        boss.AddComponent<Animator>().Play("idle");
        RobotBossCtrl rbc = boss.AddComponent<RobotBossCtrl>();
        rbc.ChildPrefabs = rbc.ChildBombPrefabs = new[] { Prefab("Child", "Item") };
        rbc.ChildPrefabs[0].AddComponent<ChildRobotCtrl>();
        rbc.MisslePrefab = rbc.ChildPrefabs[0];
        rbc.missleBornTr = boss.transform;
        rbc.throwChildParticle = Prefab("Throw");
        rbc.beHurtParticle = Prefab("Hurt");
        rbc.childPoses = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            rbc.childPoses[i] = new GameObject("Hand" + i).transform;
            rbc.childPoses[i].position = new Vector3(i * 3 - 3, 1, 38);
        }
        Engine.Step();
        return rbc;
    }

    // Runs to the first attack; with the middle hand empty the AttackRight event throws the right child.
    static GameObject Throw(RobotBossCtrl boss)
    {
        Engine.Run(2.1f);
        Object.Destroy(boss.childRobots[1]);
        boss.childRobots[1] = null;
        GameObject right = boss.childRobots[2];
        boss.AttackRight();
        return right;
    }

    [Fact]
    public void Boss_MakesChildrenAtHalfCooldownAttacksAtFullAndThrows()
    {
        RobotBossCtrl boss = Boss();
        Animator anim = boss.GetComponent<Animator>();
        Engine.Run(0.9f);
        Assert.Null(boss.childRobots[0]);
        Engine.Run(0.2f);
        Assert.All(boss.childRobots, c => Assert.True(c != null));
        Assert.False(anim.GetBool("attackTrigger"));
        Engine.Run(1f);
        Assert.True(anim.GetBool("attackTrigger"));
        Assert.InRange(anim.GetInteger("attackID"), 1, 4);
        Assert.Equal(1.95f, boss.attackCD, 4);
        boss.Phase2Duration = 0; // later phase: attacks 3..4
        Engine.Run(2f);
        Assert.InRange(anim.GetInteger("attackID"), 3, 4);

        GameObject[] hands = (GameObject[])boss.childRobots.Clone();
        boss.AttackLeft();
        GameObject thrown = hands[System.Array.FindIndex(boss.childRobots, c => c == null)];
        Assert.Equal(1, boss.enemyNum);
        Assert.Equal(S.MoveToPlayer, boss.state);
        float z = thrown.transform.position.z;
        Engine.Run(0.2f);
        Assert.True(thrown.transform.position.z < z - 1); // flies toward the player
        boss.AttackMissle();
        Assert.Equal(4, Object.FindObjectsOfType(typeof(ChildRobotCtrl)).Length);
    }

    [Fact]
    public void TapWindow_SlowsTimeAndATapKillsTheChildAndCoolsTheHand()
    {
        RobotBossCtrl boss = Boss();
        GameObject right = Throw(boss);
        Engine.Run(1f);
        Assert.InRange(Time.timeScale, 0.1f, 0.5f);
        Engine.Run(0.5f);
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(S.WaitTap, boss.state);
        Tap(right.transform.position, true);
        Assert.True(right == null);
        Assert.Equal(new[] { "hand1" }, UIManager.instance.GetPanel("GameRunPanel").GetComponent<Rec>().got);
        Assert.Equal(1f, Time.timeScale);
        Engine.Step();
        Assert.Equal(S.Attack, boss.state);
    }

    [Fact]
    public void Boss_RecoversAfterItsAttacksTapsHurtItAndItsDeathCountsTheKill()
    {
        RobotBossCtrl boss = Boss("1_2_5", 2);
        Animator anim = boss.GetComponent<Animator>();
        GameObject right = Throw(boss);
        Engine.Run(1.6f);
        Tap(right.transform.position);
        Engine.Step();
        Assert.Equal(S.Recover, boss.state); // 1 of 1 attacks done
        Tap(boss.transform.position);
        Assert.Equal(1, boss.Health);
        Assert.True(anim.GetBool("hurtTrigger"));
        Assert.Equal(1, Count("Hurt(Clone)"));

        Master.isLevelMode = true;
        LevelModelManager level = new GameObject("Level").AddComponent<LevelModelManager>();
        level.type = LevelType.KillBoss;
        level.enabled = false;
        Tap(boss.transform.position);
        Assert.Equal(S.Die, boss.state);
        Engine.Run(2.4f);
        Assert.True(boss.enabled);
        Assert.Equal(0, GameDataManager.getVali(G_DataType.LEVEL_KILLNUM_NUM));
        Engine.Run(0.2f);
        Assert.False(boss.enabled);
        Assert.False(boss.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.Equal(1, GameDataManager.getVali(G_DataType.LEVEL_KILLNUM_NUM));
    }

    // An enemy with its clips and a child that flies; inactive until its fields are set.
    static GameObject Enemy<T>(Vector3 pos, params string[] clips) where T : MonoBehaviour
    {
        GameObject go = TestScene.Box("Enemy", pos, Vector3.one * 2, false);
        go.SetActive(false);
        Animation ani = go.AddComponent<Animation>();
        foreach (string n in clips) ani.AddClip(new AnimationClip { name = n, length = 0.5f }, n);
        Transform child = new GameObject("Body").transform;
        child.parent = go.transform;
        typeof(T).GetField("ani").SetValue(go.AddComponent<T>(), ani);
        typeof(T).GetField("child").SetValue(go.GetComponent<T>(), child);
        return go;
    }

    static void Flies(Transform child)
    {
        Vector3 start = child.position;
        Engine.Run(1f);
        Assert.True(Vector3.Distance(start, child.position) > 5);
        Engine.Run(1.1f);
        start = child.position;
        Engine.Run(0.5f);
        Assert.Equal(start, child.position); // the arc ends after 2 s
    }

    [Fact]
    public void TapAttack_JumpsWithinGapThenATapFlingsIt()
    {
        Still();
        GameObject go = Enemy<TapAttack>(new Vector3(3, 1, 30), "JumpFromWater", "AwaitLocal", "DeadFly");
        TapAttack t = go.GetComponent<TapAttack>();
        t.JumpFromWater = t.ani["JumpFromWater"].clip;
        t.gap = 10;
        go.SetActive(true);
        Engine.Step();
        Assert.False(t.ani.IsPlaying("JumpFromWater"));
        go.transform.position = new Vector3(3, 1, 8);
        Engine.Step();
        Assert.True(t.ani.IsPlaying("JumpFromWater"));
        Assert.False(t.showCross);
        Engine.Run(0.55f);
        Assert.True(t.showCross);
        Assert.True(t.ani.IsPlaying("AwaitLocal"));
        Tap(go.transform.position);
        Assert.True(t.ani.IsPlaying("DeadFly"));
        Assert.Equal(50f, DynamicData.RunScore);
        Flies(t.child);
    }

    [Fact]
    public void TapAttackLocal_AFarTapFlingsItAndIsTheTutorialsCorrectInput()
    {
        Still();
        PlayerPrefs.SetInt("Tutorial", 1);
        Rec ui = Panel("TutorialPanel");
        TutorialManager.Instance.ShowTutorial(Gesture.LEFTUP, null);
        GameObject go = Enemy<TapAttackLocal>(new Vector3(3, 1, 300), "AwaitJump", "DeadFly");
        go.SetActive(true);
        Engine.Step();
        Assert.True(go.GetComponent<Animation>().IsPlaying("AwaitJump"));
        Tap(go.transform.position);
        Assert.True(go.GetComponent<Animation>().IsPlaying("DeadFly"));
        Assert.Equal(new[] { "gesture", "hide" }, ui.got);
        Flies(go.transform.GetChild(0));
    }

    static T Zone<T>(PlayerControl p) where T : MonoBehaviour
    {
        return TestScene.Box(typeof(T).Name, p.trans.position + Vector3.up, Vector3.one, true).AddComponent<T>();
    }

    [Fact]
    public void Tutorial_PromptTakesOnlyItsSwipeTipTimesOutAndTheEndStartsTheLevel()
    {
        PlayerControl p = TestScene.Player();
        PlayerPrefs.SetInt("Tutorial", 1);
        Rec ui = Panel("TutorialPanel");
        Panel("ModelLevelGamePanel").gameObject.SetActive(false);
        TutorialShow show = Zone<TutorialShow>(p);
        Engine.Run(0.5f);
        show.transform.position = p.trans.position + Vector3.up; // once per enable
        Engine.Run(0.5f);
        Assert.Equal(new[] { "gesture" }, ui.got);
        Input.PressKey(KeyCode.D);
        Engine.Run(0.5f);
        Assert.Equal(0f, p.character.trackId); // not the prompt's swipe: dropped
        Input.PressKey(KeyCode.A);
        Engine.Step();
        Assert.Equal(-1f, p.character.trackId);
        Zone<TutorialShowTip>(p).textString = "hi";
        Engine.Step();
        Assert.Equal(new[] { "gesture", "hide", "tip hi" }, ui.got);
        Engine.Run(2.1f);
        Assert.Equal("hidetip", ui.got[3]);
        Assert.Equal(0f, DynamicData.RunDistance);

        Master.isLevelMode = true;
        new GameObject("Level").AddComponent<LevelModelManager>().enabled = false;
        Zone<TutorialEnd>(p);
        Engine.Run(0.5f);
        Assert.False(TutorialManager.Instance.IsTutorial);
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
        Assert.False(ui.gameObject.activeSelf);
        Assert.True(UIManager.instance.GetPanel("ModelLevelGamePanel").activeSelf);
        Assert.True(DynamicData.RunDistance > 0);
    }

    [Fact]
    public void Quality_PicksTheLevelByMemoryOrDevice()
    {
        TestScene.Reset();
        int[] mem = { 512, 2048, 1000, 2048 }, level = { 0, 0, 2, 3 };
        try
        {
            for (int i = 0; i < 4; i++)
            {
                SystemInfo.systemMemorySize = mem[i];
                SystemInfo.deviceModel = i == 1 ? "vivo X1S" : "PC";
                QualityManager.isLow = false;
                Material m = new Material(Shader.Find("Custom/Curve"));
                new GameObject("Quality").AddComponent<QualityManager>().materials = new[] { m };
                Engine.Step();
                Assert.Equal(level[i], QualitySettings.currentLevel);
                Assert.Equal(i < 2, QualityManager.isLow);
                Assert.Equal(i < 2 ? "Unlit/Texture" : "Custom/Curve", m.shader.name);
            }
            Assert.Equal(20000f, GroundManager.AddNextMapDistance);
        }
        finally
        {
            SystemInfo.systemMemorySize = 2048;
            SystemInfo.deviceModel = "PC";
            QualityManager.isLow = false;
            GroundManager.AddNextMapDistance = 150f;
            QualitySettings.SetQualityLevel(3);
        }
    }

    [Fact]
    public void Curve_SwaysTheOffsetAndFeedsDistanceAndFog()
    {
        TestScene.Reset();
        Material m = new Material(Shader.Find("Standard"));
        GameObject go = new GameObject("Curve");
        go.SetActive(false);
        CurveViewManager c = go.AddComponent<CurveViewManager>();
        c.materials = new[] { m };
        c.range = 2;
        c.damp = 1;
        c.distance = 50;
        c.showFog = true;
        go.SetActive(true);
        Assert.Equal("Custom/Curve", m.shader.name);
        Engine.Run(1f);
        Assert.Equal(2 * Mathf.Sin(59 / 60f), m.GetVector("_QOffset").x, 3); // the previous frame's value
        Assert.Equal(50f, m.GetFloat("_Dist"));
        Assert.Equal(100f, m.GetFloat("_FogFar"));
        Assert.Equal(20f, m.GetFloat("_FogNear"));
        c.Reset();
        Assert.Equal(0f, m.GetVector("_QOffset").x);
        c.showFog = false;
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal("Unlit/Texture", m.shader.name);
    }

    [Fact]
    public void Sky_FollowsThePlayerTintsByZoneIndexAndTexturesByScene()
    {
        PlayerControl p = TestScene.Player();
        Material mat = new Material(Shader.Find("Sky"));
        GameObject sky = new GameObject("Sky");
        SkyboxCtrl ctrl = sky.AddComponent<SkyboxCtrl>();
        ctrl.mat = mat;
        ctrl.matColors = new[] { new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255) };
        SkyBoxSet set = sky.AddComponent<SkyBoxSet>();
        set.mat = mat;
        set.skyBoxs = new[] { new Texture2D(), new Texture2D() };
        set.groundsManager = new GameObject("Grounds").AddComponent<GroundManager>();
        set.groundsManager.SceneID = 2;
        PlayerActionInput zone = TestScene.Box("Zone", p.trans.position + Vector3.forward * 3, Vector3.one * 2, true).AddComponent<PlayerActionInput>();
        zone.action = PlayerAction.ChangeSkyboxMat;
        zone.iParam = 2;
        Engine.Run(0.5f);
        Assert.True(Vector3.Distance(p.trans.position, sky.transform.position) < 0.5f);
        Assert.Equal(new Color(0, 0, 1, 1), mat.GetColor("_TintColor"));
        Assert.Same(set.skyBoxs[1], mat.mainTexture);
    }

    [Fact]
    public void SlowMotion_HalvesTimeAndRestoresItAndAResetZoneStopsTheEffect()
    {
        PlayerControl p = Still();
        CameraEffects fx = Camera.main.gameObject.AddComponent<CameraEffects>();
        Zone<StartFalloff>(p);
        float min = 1;
        for (int i = 0; i < 300; i++)
        {
            Engine.Step();
            min = Mathf.Min(min, Time.timeScale);
        }
        Assert.InRange(min, 0.49f, 0.51f);
        Assert.Equal(1f, Time.timeScale, 4);

        fx.StartSpeedEffect(10);
        Engine.Run(2f);
        Assert.True(Camera.main.fov > 70);
        Time.timeScale = 0.5f;
        Zone<StartFalloff>(p).isFalloff = false;
        Engine.Run(4f);
        Assert.Equal(1f, Time.timeScale);
        Assert.InRange(Camera.main.fov, 60f, 60.5f);
    }

    [Fact]
    public void Rule_CooldownShrinksByRecoverSpeedWithinMinAndMax()
    {
        RobotBossCtrl boss = Boss();
        boss.RecoverSpeed = 0.5f;
        Animator anim = boss.GetComponent<Animator>();
        List<float> cds = new List<float>();
        for (int i = 0; i < 600 && cds.Count < 4; i++)
        {
            Engine.Step();
            if (anim.GetBool("attackTrigger"))
            {
                cds.Add(boss.attackCD);
                anim.ResetTrigger("attackTrigger");
            }
        }
        Assert.Equal(new[] { 1.5f, 1f, 0.8f, 0.8f }, cds);
    }

    [Fact]
    public void Rule_BossActionParsesAttacksCooldownAndRecoverTime()
    {
        BossAction a = new BossAction("3_1.5_2");
        Assert.Equal(3, a.attackNum);
        Assert.Equal(1.5f, a.attackCD);
        Assert.Equal(2f, a.recoverTime);
    }

    [Fact]
    public void Rule_TapWindowHoldsWhileEnemiesAreLeftThenTimesOut()
    {
        RobotBossCtrl boss = Boss();
        GameObject right = Throw(boss);
        GameObject left = boss.childRobots[0];
        boss.AttackLeft();
        Assert.Equal(2, boss.enemyNum);
        Engine.Run(1.6f);
        Tap(left.transform.position);
        Assert.Equal(1, boss.enemyNum);
        Assert.Equal(new[] { "hand2" }, UIManager.instance.GetPanel("GameRunPanel").GetComponent<Rec>().got);
        Engine.Step();
        Assert.Equal(S.WaitTap, boss.state);
        Assert.Equal(0.01f, Time.timeScale);
        Engine.Run(3f); // PlayerAttackTime real seconds
        Assert.Equal(S.Attack, boss.state);
        Assert.Equal(1f, Time.timeScale);
    }
}
