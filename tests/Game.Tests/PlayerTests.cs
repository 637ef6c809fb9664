/*
 * Drives a player built by TestScene through simulated frames with scripted keys, touches and
 * trigger boxes, then checks its position, lane, jump and roll flags, game state and the animator
 * events it broadcasts. Anims subscribes to the global GameEventDispatcher before an action, so
 * later checks can index or count the recorded events in order. Key presses a key and advances
 * exactly one frame, so the effect of the input is visible as soon as it returns. Zone places a
 * box spanning the road at a given z and carrying a PlayerActionInput, and the running player
 * enters lane and roll modes by crossing it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    // Animator events the player sends from now on.
    static List<AnimatorEventType> Anims()
    {
        var list = new List<AnimatorEventType>();
        GameEventDispatcher.addListener(AnimatorEvent.Name, (s, e) => list.Add(((AnimatorEvent)e).eventType));
        return list;
    }

    /// <summary>
    /// Counts exact matches, which is how a check confirms that an action fired once even when its
    /// key was pressed twice.
    /// </summary>
    static int Count(List<AnimatorEventType> list, AnimatorEventType t) { return list.FindAll(x => x == t).Count; }

    /// <summary>
    /// Each call is its own frame, so three calls in a row are three separate presses seen on three
    /// frames.
    /// </summary>
    static void Key(KeyCode k) { Input.PressKey(k); Engine.Step(); }

    static void Zone(PlayerAction action, float z)
    {
        // The box is 10 wide and 1 deep, centred on x 0, so a player running forward in any lane
        // crosses it as it passes z.
        TestScene.Box(action + "Zone", new Vector3(0, 1, z), new Vector3(10, 4, 1), true).AddComponent<PlayerActionInput>().action = action;
    }

    [Fact]
    public void Run_MovesForwardAndCounts()
    {
        // Over one second the player should cover about 20 units, a forward speed near 20 per
        // second. With no coins taken, the run score equals the distance and y stays on the
        // ground.
        PlayerControl p = TestScene.Player();
        float z = p.trans.position.z;
        Engine.Run(1f);
        Assert.InRange(p.trans.position.z - z, 19f, 21f);
        Assert.InRange(DynamicData.RunDistance, 18f, 21f);
        Assert.Equal(DynamicData.RunDistance, DynamicData.RunScore);
        Assert.InRange(DynamicData.RunTime, 0.99f, 1.05f);
        Assert.InRange(p.trans.position.y, -0.01f, 0.01f);
    }

    [Fact]
    public void ChangeLane_KeysTouchAndMirror()
    {
        PlayerControl p = TestScene.Player();
        var anims = Anims();
        // D moves one lane right: trackId becomes 1 and x becomes roadWidth, so lanes lie
        // roadWidth apart with lane 0 at x 0.
        Key(KeyCode.D);
        Engine.Run(1f);
        Assert.Equal(1f, p.character.trackId);
        Assert.InRange(p.trans.position.x, p.roadWidth - 0.05f, p.roadWidth + 0.05f);
        Assert.Equal(AnimatorEventType.Turn_Right, anims[0]);
        Assert.True(p.playerModelCtrl.animator.GetBool("Turn_Right"));

        // A touch that begins at (400,500) and moves to (200,520) is a 200-pixel leftward swipe
        // with little vertical change. The Began and Moved phases each get their own frame, and
        // the lane goes back to 0.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(400, 500) });
        Engine.Step();
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(200, 520) });
        Engine.Step();
        Input.SetTouches();
        Assert.Equal(0f, p.character.trackId);
        Assert.Contains(AnimatorEventType.Turn_Left, anims);

        // The ChangeHorizen zone 3 units ahead is crossed within 0.5 s at about 20 per second.
        // After that, A moves the player to lane 1 instead of −1, so the horizontal controls are
        // swapped.
        Zone(PlayerAction.ChangeHorizen, p.trans.position.z + 3);
        Engine.Run(0.5f);
        Key(KeyCode.A);
        Assert.Equal(1f, p.character.trackId);
    }

    [Fact]
    public void Jump_OnceAndLandsOnce()
    {
        PlayerControl p = TestScene.Player();
        var anims = Anims();
        // W starts a jump at once. A second W 0.2 s into the air must not start another, so Jump
        // and Fall_To_Ground each appear exactly once.
        Key(KeyCode.W);
        Assert.True(p.character.isJump);
        Engine.Run(0.2f);
        Key(KeyCode.W);
        float top = 0;
        // 90 frames cover the rest of the arc. The highest y is compared with v²/(2g), the peak of
        // a ballistic jump launched at verticalSpeed under gravity, allowing 0.3 below for frame
        // sampling.
        for (int i = 0; i < 90; i++) { Engine.Step(); top = Mathf.Max(top, p.trans.position.y); }
        float peak = p.verticalSpeed * p.verticalSpeed / (2 * p.gravity);
        Assert.InRange(top, peak - 0.3f, peak + 0.1f);
        Assert.False(p.character.isJump);
        Assert.Equal(1, Count(anims, AnimatorEventType.Jump));
        Assert.Equal(1, Count(anims, AnimatorEventType.Fall_To_Ground));
        Assert.InRange(p.trans.position.y, -0.01f, 0.01f);
    }

    [Fact]
    public void Roll_AndRollTillStopZones()
    {
        PlayerControl p = TestScene.Player();
        var anims = Anims();
        // S starts a roll that ends within a second. A RollTillStop zone 5 ahead then puts the
        // player in RollLoop, and W during that roll neither ends it nor jumps. The StopRoll zone
        // 60 ahead is reached about three seconds after this point, and after it the roll runs out
        // so W jumps again.
        Key(KeyCode.S);
        Assert.True(p.character.isRoll);
        Assert.Equal(AnimatorEventType.Roll, anims[0]);
        Engine.Run(1f);
        Assert.False(p.character.isRoll);

        float z = p.trans.position.z;
        Zone(PlayerAction.RollTillStop, z + 5);
        Zone(PlayerAction.StopRoll, z + 60);
        Engine.Run(1f);
        Assert.Contains(AnimatorEventType.RollLoop, anims);
        Key(KeyCode.W);
        Engine.Run(1f);
        Assert.True(p.character.isRoll);
        Assert.False(p.character.isJump);
        Engine.Run(2f); // past StopRoll, then the roll runs out
        Assert.False(p.character.isRoll);
        Key(KeyCode.W);
        Assert.True(p.character.isJump);
    }

    [Fact]
    public void DeadTrigger_FreeReviveThenRevivePanel()
    {
        // The full scene is used here. Role 2 plus a stored cost of 1 sets up a single free
        // revive, and the hidden ResurrectPanel under UIManager is what a later paid death shows.
        PlayerControl p = TestScene.Scene();
        PlayerPrefs.SetInt("CurrentRole", 2); // the role with one free revive
        GameDataManager.setVal(G_DataType.EVT_CurrentResurrectionCoidCost, 1); // used in the last run
        GameObject panel = new GameObject("ResurrectPanel");
        panel.transform.parent = UIManager.instance.transform;
        panel.SetActive(false);
        var anims = Anims();
        int revived = 0;
        GameEventDispatcher.addListener(CharacterResurrectionEvent.Name, (s, e) => revived++);
        GameObject point = new GameObject("RevivePoint");
        point.transform.position = new Vector3(0, 0, 5);
        // The Dead box sits 20 ahead and spans every lane. Its revive point is at z 5.
        TestScene.Box("Dead", new Vector3(0, 1, 20), new Vector3(10, 4, 1), true).AddComponent<DeadTrigger>().rescurrectPoint = point.transform;
        TestScene.Start();
        // Moving to lane 1 first lets the checks show that reviving resets the lane to 0 and x to
        // 0.
        Key(KeyCode.D);
        Engine.Run(1.5f);
        Assert.Equal(GameState.Die, Master.GameState);
        Assert.True(p.character.healthy.isDie);
        Assert.Contains(AnimatorEventType.Dead, anims);
        // Health is lowered by hand so the later check shows reviving restores it to 100.
        Healthy.instance.HealthyValue = 40;

        // 0.8 s after death the game is still in Die. The loop then steps until it leaves that
        // state, so the checks don't depend on the exact revive delay.
        Engine.Run(0.8f);
        Assert.Equal(GameState.Die, Master.GameState);
        while (Master.GameState == GameState.Die) Engine.Step();
        Assert.Equal(GameState.Running, Master.GameState);
        Assert.Equal(1, revived);
        Assert.Equal(100, Healthy.instance.HealthyValue);
        Assert.Equal(0f, p.character.trackId);
        Assert.InRange(p.trans.position.x, -0.01f, 0.01f);
        // A z between 5 and 5.5 means the player was put at the revive point and has only just
        // started running again.
        Assert.InRange(p.trans.position.z, 5f, 5.5f);
        Assert.Equal("贝利亚免费复活一次！", UIManager.instance.alertTip);

        Engine.Run(2.5f); // runs into the trigger again, no free revive left
        // With the free revive spent, the game pauses, the revive panel is shown and no second
        // resurrection event is sent.
        Assert.Equal(GameState.Pause, Master.GameState);
        Assert.True(panel.activeSelf);
        Assert.Equal(1, revived);
    }

    [Fact]
    public void Death_After30RevivesShowsGameOver()
    {
        PlayerControl p = TestScene.Player();
        // With the stored cost already at 30, dying at the trigger 10 ahead, reached in about half
        // a second, goes straight to a pause with GameOverPanel shown.
        GameDataManager.setVal(G_DataType.EVT_CurrentResurrectionCoidCost, 30);
        GameObject over = new GameObject("GameOverPanel");
        over.transform.parent = UIManager.instance.transform;
        over.SetActive(false);
        TestScene.Box("Dead", new Vector3(0, 1, 10), new Vector3(10, 4, 1), true).AddComponent<DeadTrigger>().rescurrectPoint = p.trans;
        Engine.Run(2.2f);
        Assert.Equal(GameState.Pause, Master.GameState);
        Assert.True(over.activeSelf);
    }

    [Fact]
    public void Hurt_LowersHealthThenDies()
    {
        PlayerControl p = TestScene.Player();
        var anims = Anims();
        // A hit of 10 from full health leaves 90 and sends Hurt first. Later, with health set to
        // exactly 10, another hit of 10 brings it to zero, marks death and switches the game to
        // Die.
        GameEventDispatcher.dispatcherEvent(null, new CharacterGetHurtEvent(10, true));
        Assert.Equal(90, Healthy.instance.HealthyValue);
        Assert.Equal(AnimatorEventType.Hurt, anims[0]);
        Engine.Run(1.1f);
        Healthy.instance.HealthyValue = 10;
        GameEventDispatcher.dispatcherEvent(null, new CharacterGetHurtEvent(10, true));
        Assert.True(Healthy.instance.isDie);
        Assert.Equal(GameState.Die, Master.GameState);
        Assert.Contains(AnimatorEventType.Dead, anims);
    }

    [Fact]
    public void Spline_CurveRoadThenRunningInItsLane()
    {
        PlayerControl p = TestScene.Scene();
        var anims = Anims();
        // Builds a straight road of length 20 and then a curved road of length 50 whose End is
        // moved to x 10. Its Spline child has five nodes from the origin to (10,0,50) and a
        // SplineController lasting 2.5 s. While on the curve the player's state is its SplineRun
        // component; elsewhere it is running.
        WorldTests.Road(1, 20);
        GameObject road = WorldTests.Road(2, 50); // a curve road to x 10, its spline's nodes
        road.GetComponent<MapNode>().isCurve = true;
        road.transform.FindChild("End").localPosition = new Vector3(10, 0, 50);
        GameObject spline = new GameObject("Spline");
        spline.transform.parent = road.transform;
        foreach (Vector3 v in new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 30), new Vector3(10, 0, 40), new Vector3(10, 0, 50) })
        {
            GameObject node = new GameObject("n");
            node.transform.position = v;
            node.transform.parent = spline.transform;
        }
        spline.AddComponent<SplineController>().Duration = 2.5f;
        WorldTests.Track(1, 2, 1, 1);
        PlayerPrefs.SetInt("CurrentRole", 2); // one free revive
        // This box is only 2 wide at x 10, z 55, just past the curve's end, so only lane 0 hits
        // it. Role 2's free revive is spent there.
        TestScene.Box("Dead", new Vector3(10, 1, 55), new Vector3(2, 4, 1), true).AddComponent<DeadTrigger>(); // lane 0, on the curve
        TestScene.Start();
        Engine.Run(1.2f);
        Assert.Same(p.GetComponent<SplineRun>(), p.characterState);
        Engine.Run(1.5f); // into the trigger in lane 0
        Assert.Equal(GameState.Die, Master.GameState);
        while (Master.GameState == GameState.Die) Engine.Step();
        // Reviving puts the player at the start of the curve road, z 20, in the running state. One
        // step later the curve takes over again.
        Assert.Same(p.running, p.characterState); // revived at the curve road's start
        Assert.Equal(20f, p.trans.position.z, 3);
        Engine.Step();
        Assert.Same(p.GetComponent<SplineRun>(), p.characterState); // the curve again
        // A jump and a lane change during the curve leave the state as SplineRun and x near the
        // curve's 10, and the jump still fires once.
        Key(KeyCode.W);
        Key(KeyCode.D);
        Engine.Run(1f);
        Assert.Same(p.GetComponent<SplineRun>(), p.characterState);
        Assert.InRange(p.trans.position.x, 8f, 13f);
        Assert.Equal(1, Count(anims, AnimatorEventType.Jump));
        Assert.Equal(1, Count(anims, AnimatorEventType.Fall_To_Ground));
        Engine.Run(1.5f);
        Assert.Same(p.running, p.characterState);
        Engine.Run(1f);
        // Once off the curve the pending lane change is applied once. The exit x of 10 plus one
        // lane gives 12.5, so the player passes beside the narrow trigger and dies only the first
        // time.
        Assert.Equal(12.5f, p.trans.position.x, 1); // one lane right of the exit, once
        Assert.True(Master.GameState == GameState.Running && Count(anims, AnimatorEventType.Dead) == 1); // past the trigger in lane 1
    }

    [Fact]
    public void Lane_ClampedAtEdgeWithTurnBack()
    {
        PlayerControl p = TestScene.Player();
        var turns = new List<int>();
        GameEventDispatcher.addListener(AnimatorEvent.Name, (s, e) => turns.Add(((AnimatorEvent)e).param));
        // Starting in lane 0, three A presses end in lane −1. The animator param is 0 for the one
        // real move and 1 for each press made at the edge.
        Key(KeyCode.A);
        Key(KeyCode.A);
        Key(KeyCode.A);
        Assert.Equal(-1f, p.character.trackId);
        Assert.Equal(new[] { 0, 1, 1 }, turns.ToArray());
    }

    [Fact]
    public void AnalyzeSwipe_Direction()
    {
        PlayerControl p = TestScene.Player();
        PlayerInput input = p.playerInput;
        // (300,600)→(330,550) moves 50 down and 30 right, which reads as Down. (300,600)→(400,700)
        // moves 100 up and 100 right, a tie that resolves to Up. A 2-pixel move is too short and
        // gives None.
        Assert.Equal(SwipeDir.Down, input.AnalyzeSwipe(new Swipe { start = new Vector3(300, 600, 0), end = new Vector3(330, 550, 0) }));
        Assert.Equal(SwipeDir.Up, input.AnalyzeSwipe(new Swipe { start = new Vector3(300, 600, 0), end = new Vector3(400, 700, 0) }));
        Assert.Equal(SwipeDir.None, input.AnalyzeSwipe(new Swipe { start = new Vector3(300, 600, 0), end = new Vector3(302, 600, 0) }));
    }

    [Fact]
    public void Invincible_IgnoresDamage()
    {
        PlayerControl p = TestScene.Player();
        // The shield flag, the invincible flag and a 1 s SetInvincible timer each block a hit of
        // 10, so health is still 100. After 1.1 s in total the timer has worn off and the next hit
        // lowers health to 90.
        p.character.isShield = true;
        GameEventDispatcher.dispatcherEvent(null, new CharacterGetHurtEvent(10, true));
        p.character.isShield = false;
        p.character.isInvicinble = true;
        GameEventDispatcher.dispatcherEvent(null, new CharacterGetHurtEvent(10, true));
        p.character.isInvicinble = false;
        Healthy.instance.SetInvincible(1f);
        Engine.Run(0.9f);
        GameEventDispatcher.dispatcherEvent(null, new CharacterGetHurtEvent(10, true));
        Assert.Equal(100, Healthy.instance.HealthyValue);
        Engine.Run(0.2f); // worn off
        GameEventDispatcher.dispatcherEvent(null, new CharacterGetHurtEvent(10, true));
        Assert.Equal(90, Healthy.instance.HealthyValue);
    }

    [Fact]
    public void StartAcc_SendsAccEventsAndSpeedsUp()
    {
        PlayerControl p = TestScene.Player();
        var acc = new List<bool>();
        GameEventDispatcher.addListener(CharacterAccEvent.Name, (s, e) => acc.Add(((CharacterAccEvent)e).isAcc));
        // During a one-second StartAcc the state's speed must exceed 1.2 times currentSpeed. The
        // Acc events received are exactly true then false.
        p.characterState.StartAcc(1f);
        Engine.Run(0.9f);
        Assert.True(p.characterState.speed > p.currentSpeed * 1.2f);
        Engine.Run(0.2f);
        Assert.Equal(new[] { true, false }, acc.ToArray());
    }
}
