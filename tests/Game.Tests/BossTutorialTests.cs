/*
 * Builds small scenes with TestScene, drives them frame by frame with Step and Run, fakes taps and
 * key presses through Input, and asserts on game state after set amounts of time. Boss lays out
 * the robot boss stage and keeps a GameRunPanel recorder in the static hands field. Throw advances
 * that stage to its first attack, and Tap aims the main camera at a world point and presses at the
 * screen centre. Some tests change shared statics such as Time.timeScale, PlayerPrefs and
 * GroundManager.AddNextMapDistance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static UnityEngine.Engine;
using static Xunit.Assert;
using S = RobotBossCtrl.RobotBossState;

// The robot boss and its tap enemies, the tutorial, quality, curve view, sky and slow motion.
public class BossTutorialTests
{
    // A UI panel recording its messages.
    public class Rec : MonoBehaviour
    {
        /// <summary>
        /// Each handler appends a tag with the tip text, hand number or target name folded in, so a
        /// test can compare the exact order of UI calls the panel received.
        /// </summary>
        public List<string> got = new List<string>();
        void ShowGesture() { got.Add("gesture"); }
        void HideGesture() { got.Add("hide"); }
        void ShowTip(string s) { got.Add("tip " + s); }
        void HideTip() { got.Add("hidetip"); }
        void TapClickItem(int hand) { got.Add("hand" + hand); }
        void ShowClickTarget(GameObject g) { got.Add("tap " + g.name); }
    }

    static Rec Panel(string name)
    {
        var t = new GameObject(name).transform;
        t.parent = UIManager.instance.transform;
        return t.gameObject.AddComponent<Rec>();
    }

    /// <summary>
    /// Both speed values are zeroed, so the boat holds its place and objects laid ahead of it keep
    /// their distance.
    /// </summary>
    static PlayerControl Still()
    {
        var p = TestScene.Player();
        p.currentSpeed = p.characterState.speed = 0;
        return p;
    }

    // A one-frame tap (mouse or touch), the camera turned to the point.
    static void Tap(Vector3 world, bool touch = false)
    {
        Camera.main.transform.LookAt(world);
        // The screen centre is (320, 568) on the stub's 640 by 1136 screen. Since the camera was
        // just turned to the point, the centre ray passes through it.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        if (touch) Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
        else Input.SetMouseButton(0, true);
        Step();
        // The mouse button is released after the single Step, so a mouse tap lasts one frame.
        Input.SetMouseButton(0, false);
    }

    static Rec hands;

    // The stage 40 ahead: BossCtrl, the tappable boss, three hands.
    static RobotBossCtrl Boss(string action = "3_2_3")
    {
        Still();
        hands = Panel("GameRunPanel");
        var ctrl = new GameObject("Stage").AddComponent<BossCtrl>();
        // There is one action per space-separated token; CooldownClamp passes two.
        ctrl.actions = action.Split(' ');
        var boss = TestScene.Box("Boss", new Vector3(0, 4, 40), Vector3.one * 4, false, "Item");
        boss.transform.parent = ctrl.transform;
        boss.AddComponent<Animator>().Play("idle");
        var b = boss.AddComponent<RobotBossCtrl>();
        var child = TestScene.Box("Child", Vector3.zero, Vector3.one * 2, false, "Item");
        // This inactive child is the one template: ChildPrefabs, ChildBombPrefabs and MisslePrefab
        // all point at it, so children made from any of them carry ChildRobotCtrl.
        child.SetActive(false);
        child.AddComponent<ChildRobotCtrl>();
        b.ChildPrefabs = b.ChildBombPrefabs = new[] { b.MisslePrefab = child };
        b.missleBornTr = boss.transform;
        b.throwChildParticle = new GameObject("Throw");
        b.beHurtParticle = new GameObject("Hurt");
        b.childPoses = new Transform[3];
        for (int i = 0; i < 3; i++)
            (b.childPoses[i] = new GameObject("Hand").transform).position = new Vector3(i * 3 - 3, 1, 38);
        Step();
        return b;
    }

    // First attack; the middle hand emptied, AttackRight throws the right child.
    static GameObject Throw(RobotBossCtrl boss)
    {
        // 2.1 s is past the first attack, whose trigger Boss_Attacks shows turning on between 1.1
        // s and 2.1 s.
        Run(2.1f);
        Object.Destroy(boss.childRobots[1]);
        boss.childRobots[1] = null;
        var right = boss.childRobots[2];
        boss.SendMessage("AttackRight");
        return right;
    }

    /// <summary>
    /// Children appear between 0.9 s and 1.1 s, and the attack trigger is on by 2.1 s with an
    /// attackID from 1 to 4 (InRange is inclusive). Once Phase2Duration is 0, the next id must be 3
    /// or 4.
    /// </summary>
    [Fact]
    public void Boss_Attacks()
    {
        var boss = Boss();
        var anim = boss.GetComponent<Animator>();
        Run(0.9f);
        Null(boss.childRobots[0]);
        Run(0.2f); // half the cooldown
        DoesNotContain(null, boss.childRobots);
        False(anim.GetBool("attackTrigger"));
        Run(1f);
        True(anim.GetBool("attackTrigger"));
        InRange(anim.GetInteger("attackID"), 1, 4);
        boss.Phase2Duration = 0;
        Run(2f);
        InRange(anim.GetInteger("attackID"), 3, 4);
        boss.SendMessage("AttackLeft");
        True(boss.enemyNum == 1 && boss.state == S.MoveToPlayer);
        boss.SendMessage("AttackMissle");
        Equal(4, Object.FindObjectsOfType(typeof(ChildRobotCtrl)).Length);
    }

    /// <summary>
    /// After a throw, the time scale drops into 0.1 to 0.5 while the child closes more than 3
    /// units, then sits at exactly 0.01 in WaitTap. A touch tap on the thrown child destroys it and
    /// puts time scale back to 1.
    /// </summary>
    [Fact]
    public void TapWindow_TapKillsChild()
    {
        var boss = Boss();
        var right = Throw(boss);
        float z = right.transform.position.z;
        Run(1f);
        InRange(Time.timeScale, 0.1f, 0.5f);
        True(right.transform.position.z < z - 3); // toward the player
        Run(0.5f);
        True(Time.timeScale == 0.01f && boss.state == S.WaitTap);
        Tap(boss.childRobots[0].transform.position); // a child still in a hand, not counted
        True(boss.enemyNum == 1 && boss.state == S.WaitTap);
        Tap(right.transform.position, true);
        // A destroyed object compares equal to null, as with UnityEngine.Object.
        True(right == null && Time.timeScale == 1);
        Equal(new[] { "hand1" }, hands.got);
        Step();
        Equal(S.Attack, boss.state);
        boss.SendMessage("AttackMissle");
        // Single throws unless exactly one ChildRobotCtrl sits at the boss position, which picks
        // out the missile just launched; Vector3 == allows a squared distance under 1e-10.
        var missile = (Component)Single(Object.FindObjectsOfType(typeof(ChildRobotCtrl)), c => ((Component)c).transform.position == boss.transform.position);
        Run(1.6f);
        Tap(missile.transform.position);
        Step();
        True(missile == null && boss.enemyNum == 0 && boss.state == S.Attack);
    }

    /// <summary>
    /// With Health 2, the first tap kill sends the boss to Recover. A finger held on it for three
    /// frames costs one health, sets hurtTrigger and spawns one Hurt particle; a tap then kills it,
    /// and within 3.6 s it is disabled and inactive.
    /// </summary>
    [Fact]
    public void Boss_HurtAndKill()
    {
        var boss = Boss("1_2_5");
        boss.Health = 2;
        var right = Throw(boss);
        Run(1.6f);
        Tap(right.transform.position);
        Step();
        Equal(S.Recover, boss.state); // 1 of 1 attacks done
        for (int i = 0; i < 3; i++) // a finger put on the boss and held there
        {
            Camera.main.transform.LookAt(boss.transform.position);
            Input.SetTouches(new Touch { phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary });
            Step();
        }
        True(boss.Health == 1 && boss.GetComponent<Animator>().GetBool("hurtTrigger"));
        // Instantiate names a copy after its source with (Clone) appended, so this is the single
        // copy of beHurtParticle.
        Single(Object.FindObjectsOfType(typeof(GameObject)), o => o.name == "Hurt(Clone)");
        Tap(boss.transform.position);
        Equal(S.Die, boss.state);
        Run(3.6f);
        False(boss.enabled || boss.gameObject.activeSelf);
    }

    // An inactive enemy with clips and a child.
    static T Enemy<T>(float z) where T : MonoBehaviour
    {
        var go = TestScene.Box("Enemy", new Vector3(3, 1, z), Vector3.one * 2, false);
        go.SetActive(false);
        var ani = go.AddComponent<Animation>();
        foreach (string n in new[] { "JumpFromWater", "AwaitLocal", "AwaitJump", "DeadFly" }) ani.AddClip(new AnimationClip { name = n, length = 0.5f }, n);
        new GameObject("Body").transform.parent = go.transform;
        T t = go.AddComponent<T>();
        // TapAttack and TapAttackLocal each have public fields named ani and child; reflection
        // fills them so one helper serves both types.
        typeof(T).GetField("ani").SetValue(t, ani);
        typeof(T).GetField("child").SetValue(t, go.transform.GetChild(0));
        return t;
    }

    // A tap plays DeadFly; the child arcs away for 2 s.
    static void Fling(Component e)
    {
        Tap(e.transform.position);
        True(e.GetComponent<Animation>().IsPlaying("DeadFly"));
        var child = e.transform.GetChild(0);
        var start = child.position;
        Run(2.1f);
        // Arguments are evaluated left to right, so the old start is read before start is
        // reassigned. The child must have moved more than 5 units in 2.1 s, and start now holds
        // its position at that time.
        True(Vector3.Distance(start, start = child.position) > 5);
        Run(0.5f);
        // Assert.Equal goes through Vector3.Equals, which compares exactly, so the child must not
        // move at all in the next 0.5 s.
        Equal(start, child.position);
    }

    /// <summary>
    /// With gap 10, the enemy at z 30 does not jump. Moved to z 8, it plays JumpFromWater without
    /// the cross. 0.55 s later, just past the 0.5 s clip, it shows the cross and plays AwaitLocal.
    /// </summary>
    [Fact]
    public void TapAttack_JumpThenFling()
    {
        Still();
        var t = Enemy<TapAttack>(30);
        t.JumpFromWater = t.ani["JumpFromWater"].clip;
        t.gap = 10;
        t.gameObject.SetActive(true);
        Step();
        False(t.ani.IsPlaying("JumpFromWater"));
        t.transform.position = new Vector3(3, 1, 8);
        Step();
        True(t.ani.IsPlaying("JumpFromWater") && !t.showCross);
        Run(0.55f);
        True(t.showCross && t.ani.IsPlaying("AwaitLocal"));
        float score = DynamicData.RunScore;
        Fling(t);
        Tap(t.transform.position); // flown once: no more points
        Equal(score + 50, DynamicData.RunScore);
    }

    [Fact]
    public void TapAttackLocal_FarFling()
    {
        Still();
        var t = Enemy<TapAttackLocal>(300);
        t.gameObject.SetActive(true);
        Step();
        True(t.ani.IsPlaying("AwaitJump"));
        Fling(t);
    }

    static T Zone<T>(PlayerControl p) where T : MonoBehaviour
    {
        return TestScene.Box("Zone", p.trans.position + Vector3.up, Vector3.one, true).AddComponent<T>();
    }

    /// <summary>
    /// A first-time tutorial run. Three roads are registered as tutorial prefabs, and road 1
    /// carries an enemy and a TutorialShow zone aimed at it. The test checks the prompts, track
    /// changes and a tip, then checks that TutorialEnd clears the flag and opens the level panel.
    /// </summary>
    [Fact]
    public void Tutorial_PromptsTipAndEnd()
    {
        var p = TestScene.Scene();
        PlayerPrefs.SetInt("Tutorial", 1); // a first-time run
        var ui = Panel("TutorialPanel");
        Panel("ModelLevelGamePanel").gameObject.SetActive(false);
        for (int i = 1; i <= 3; i++)
            Resources.Register("Tutorial/Tutorial_" + i, WorldTests.Road(i, 50));
        var e = Enemy<TapAttackLocal>(40); // on tutorial road 1, laid at the start, after a tap prompt
        var road = e.transform.parent = ((GameObject)Resources.Load("Tutorial/Tutorial_1")).transform;
        e.gameObject.SetActive(true);
        var zone = TestScene.Box("Zone", new Vector3(0, 2.5f, 10), new Vector3(8, 4, 1), true);
        zone.transform.parent = road;
        zone.AddComponent<TutorialShow>().clickTarget = e.gameObject;
        // Console output is captured for the tutorial run, restored, and must not contain the word
        // Exception.
        System.IO.TextWriter stdout = System.Console.Out, log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        TestScene.Start();
        Run(1f); // the camera past the prompt's zone
        Tap(p.trans.position + new Vector3(-3, 0, 20)); // the water
        Equal(new[] { "gesture", "tap Enemy" }, ui.got);
        // The live enemy is looked up by type instead of using e, which belongs to the registered
        // road.
        Fling(Object.FindObjectOfType<TapAttackLocal>());
        System.Console.SetOut(stdout);
        DoesNotContain("Exception", log.ToString());

        var show = Zone<TutorialShow>(p);
        Run(0.5f);
        show.transform.position = p.trans.position + Vector3.up; // once per enable
        Input.PressKey(KeyCode.D);
        Run(0.5f);
        Equal(0f, p.character.trackId); // dropped
        Input.PressKey(KeyCode.A);
        Step();
        Equal(-1f, p.character.trackId);
        Zone<TutorialShowTip>(p).textString = "hi";
        Run(2.1f);
        Equal(new[] { "gesture", "tap Enemy", "hide", "gesture", "hide", "tip hi", "hidetip" }, ui.got); // the tap cleared its prompt
        Equal(0f, DynamicData.RunDistance); // not during the tutorial

        Master.isLevelMode = true;
        new GameObject("Level").AddComponent<LevelModelManager>().enabled = false;
        Zone<TutorialEnd>(p);
        Run(0.5f);
        False(TutorialManager.Instance.IsTutorial || ui.gameObject.activeSelf);
        Equal(0, PlayerPrefs.GetInt("Tutorial"));
        True(UIManager.instance.GetPanel("ModelLevelGamePanel").activeSelf && DynamicData.RunDistance > 0);
    }

    /// <summary>
    /// QualityManager runs four times. 512 MB gives level 0, the named device model with 2048 MB
    /// also gives 0, 1000 MB gives 2, and the default 2048 MB PC gives 3. Only the first two swap
    /// to Unlit/Texture and set isLow.
    /// </summary>
    [Fact]
    public void Quality_ByMemoryOrDevice()
    {
        TestScene.Reset();
        int[] mem = { 512, 2048, 1000, 2048 }, level = { 0, 0, 2, 3 };
        for (int i = 0; i < 4; i++) // ends on the defaults
        {
            SystemInfo.systemMemorySize = mem[i];
            SystemInfo.deviceModel = i == 1 ? "vivo X1S" : "PC";
            Material m = new Material(Shader.Find("Custom/Curve"));
            new GameObject("Quality").AddComponent<QualityManager>().materials = new[] { m };
            Step();
            Equal(level[i], QualitySettings.currentLevel);
            Equal(i < 2 ? "Unlit/Texture" : "Custom/Curve", m.shader.name);
            Equal(i < 2, QualityManager.isLow);
        }
        Equal(20000f, GroundManager.AddNextMapDistance);
        // AddNextMapDistance is static and shared with other tests, so after the 20000 left by the
        // last run is checked, it is set to 150.
        GroundManager.AddNextMapDistance = 150f;
    }

    [Fact]
    public void Curve_OffsetDistanceFog()
    {
        TestScene.Reset();
        var m = new Material(Shader.Find("Standard"));
        var go = new GameObject("Curve");
        go.SetActive(false);
        var c = go.AddComponent<CurveViewManager>();
        c.materials = new[] { m };
        // With range, damp and distance all 1, the test expects _QOffset.x after one second to be
        // sin(59/60) to three decimal places.
        c.range = c.damp = c.distance = 1;
        // The assignment sets showFog and passes true, so the flag is in place before the object
        // becomes active.
        go.SetActive(c.showFog = true);
        Equal("Custom/Curve", m.shader.name);
        Run(1f);
        Equal(Mathf.Sin(59 / 60f), m.GetVector("_QOffset").x, 3); // last frame's
        Equal(new[] { 1f, 100f, 20f }, new[] { m.GetFloat("_Dist"), m.GetFloat("_FogFar"), m.GetFloat("_FogNear") });
        c.Reset();
        Equal(0f, m.GetVector("_QOffset").x);
        go.SetActive(c.showFog = false);
        go.SetActive(true);
        Equal("Unlit/Texture", m.shader.name);
    }

    /// <summary>
    /// The sky must follow the boat to within 0.5 units. A ChangeSkyboxMat zone with iParam 2
    /// (SceneID also 2) must give the second entries: the blue tint and texture index 1.
    /// </summary>
    [Fact]
    public void Sky_FollowTintTexture()
    {
        var p = TestScene.Player();
        var sky = new GameObject("Sky").AddComponent<SkyboxCtrl>();
        var set = sky.gameObject.AddComponent<SkyBoxSet>();
        var mat = sky.mat = set.mat = new Material(Shader.Find("Sky"));
        sky.matColors = new[] { new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255) };
        set.skyBoxs = new[] { new Texture2D(), new Texture2D() };
        (set.groundsManager = sky.gameObject.AddComponent<GroundManager>()).SceneID = 2;
        var zone = Zone<PlayerActionInput>(p);
        zone.action = PlayerAction.ChangeSkyboxMat;
        zone.iParam = 2;
        Run(0.5f);
        True(Vector3.Distance(p.trans.position, sky.transform.position) < 0.5f);
        True(mat.GetColor("_TintColor").Equals(Color.blue) && mat.mainTexture == set.skyBoxs[1]);
    }

    [Fact]
    public void SlowMotion_DownUpAndReset()
    {
        var p = Still();
        var fx = Camera.main.gameObject.AddComponent<CameraEffects>();
        var zone = Zone<StartFalloff>(p);
        zone.transform.position += new Vector3(0, -1, 5); // on the floor, ahead: nothing until the boat is in it
        Run(0.5f);
        Equal(1f, Time.timeScale);
        // After both moves the zone sits exactly on the boat: one unit up, then (0, -1, 5), then
        // back 5 along z.
        zone.transform.position -= Vector3.forward * 5;
        Zone<StartFalloff>(p); // a second zone, entered with it
        float min = 1;
        // min is taken after each of 300 Steps; two zones together must not take it below 0.49.
        for (int i = 0; i < 300; i++, min = Mathf.Min(min, Time.timeScale)) Step();
        InRange(min, 0.49f, 0.51f);
        Equal(1f, Time.timeScale, 4);

        Object.Destroy(zone.gameObject);
        fx.StartSpeedEffect(10);
        Run(2f);
        True(Camera.main.fov > 70);
        Time.timeScale = 0.5f;
        Zone<StartFalloff>(p).isFalloff = false;
        Run(4f);
        True(Time.timeScale == 1 && Camera.main.fov < 60.5f);
    }

    /// <summary>
    /// With two actions and RecoverSpeed 0.5, attackCD read after each attack must run 1.5, 1, 0.8,
    /// 0.8, so it stops shrinking at 0.8.
    /// </summary>
    [Fact]
    public void CooldownClamp()
    {
        var boss = Boss("3_2_0.5 3_1.5_3");
        boss.RecoverSpeed = 0.5f;
        var cds = new List<float>();
        while (cds.Count < 4)
        {
            // The wait is read from attackCD on each pass, so it follows the shrinking cooldown.
            Run(boss.attackCD + 0.05f); // one attack
            cds.Add(boss.attackCD);
        }
        Equal(new[] { 1.5f, 1f, 0.8f, 0.8f }, cds);
        boss.GetComponent<Animator>().Play("attack");
        boss.SendMessage("AttackRight"); // the window times out, the boss recovers
        Run(5.2f);
        True(boss.state == S.Attack && boss.attackCD == 1.5f); // the second action's
    }

    /// <summary>
    /// The right hand is moved to z 6 by the boat, so its thrown child reaches the boat on its own
    /// within 1.6 s and leaves the count. The left child must be tapped; hand2 is the only panel
    /// message.
    /// </summary>
    [Fact]
    public void TapWindowEnemyCount()
    {
        var boss = Boss();
        boss.childPoses[2].position = new Vector3(3, 1, 6); // the right hand near the boat
        var right = Throw(boss);
        var left = boss.childRobots[0];
        boss.SendMessage("AttackLeft");
        Equal(2, boss.enemyNum);
        Run(1.6f);
        True(right == null && boss.enemyNum == 1 && boss.state == S.WaitTap); // reached the boat
        Tap(left.transform.position);
        Step();
        Equal(new[] { "hand2" }, hands.got);
        True(boss.enemyNum == 0 && boss.state == S.Attack && Time.timeScale == 1); // none left: closed
    }
}
