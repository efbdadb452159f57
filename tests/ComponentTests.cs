/*
 * Tests the game's components one at a time: the event monitor's listener bookkeeping, effects
 * that hide themselves, the animator helper's play states, collider display, firefly pooling,
 * camera command buffers, ball spawning and the analytics milestone picker. Each test first
 * rebuilds state with Game.Boot or Game.Reset, because mGameData and the engine host are static
 * and shared. Time advances only through Game.Frames and Game.Until, so every assertion is tied to
 * a frame count. Most tests end with Game.NoExceptions, which checks that no frame logged an
 * exception.
 */
using System.Collections.Generic;
using System.Linq;
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void The_event_monitor_adds_once_replaces_dispatches_invokes_and_removes()
    {
        Game.Boot(english: false);
        var monitor = GameController._instance.eventManager;
        var calls = new List<string>();
        ListenerDel<CEventObj> first = (key, e) => calls.Add("first " + key + " " + e.PlayerID);
        ListenerDel<CEventObj> second = (key, e) => calls.Add("second");

        // The same delegate is added twice under one key, yet the dispatch below records "first"
        // only once. Listeners run in the order they were added.
        monitor.AddDBEventListener("score", first);
        monitor.AddDBEventListener("score", first);
        monitor.AddDBEventListener("score", second);
        monitor.DispatchDBEvent("score", new CEventObj { PlayerID = 7 });
        Assert.Equal(new[] { "first score 7", "second" }, calls);

        calls.Clear();
        // After the key variant adds second, the invoke records a single "second" and no "first".
        // Dispatching with a null key or an unregistered key calls nothing.
        monitor.AddDBKeyEventListener("score", second);
        monitor.InvokeDBEvent("score", new CEventObj());
        monitor.DispatchDBEvent(null, new CEventObj());
        monitor.DispatchDBEvent("other", new CEventObj());
        Assert.Equal(new[] { "second" }, calls);

        // Removing first still leaves the key registered, because second remains. Removing the
        // last listener makes HasDBEventListent return false.
        monitor.RemoveDBEventListener("score", first);
        Assert.True(monitor.HasDBEventListent("score"));
        monitor.RemoveDBEventListener("score", second);
        Assert.False(monitor.HasDBEventListent("score"));
        Game.NoExceptions();
    }

    /// <summary>
    /// Builds an object whose Animator holds one 0.5-length clip. The clip has an animation event
    /// at its very end that calls the named method, and the components below react to that end
    /// event.
    /// </summary>
    static GameObject Clip(string name, string function)
    {
        var go = new GameObject(name);
        var clip = new AnimationClip { name = name, length = 0.5f };
        clip.AddEvent(new AnimationEvent { functionName = function, time = 0.5f });
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        return go;
    }

    [Fact]
    public void Effects_hide_themselves_report_their_animation_and_carry_fireflies()
    {
        Game.Reset();
        var auto = new GameObject("auto");
        auto.AddComponent<AutoHide>();
        // AutoHide must leave the object active after 235 frames and have deactivated it by frame
        // 245.
        Game.Frames(235);
        Assert.True(auto.activeSelf);
        Game.Frames(10);
        Assert.False(auto.activeSelf);

        var effect = Clip("effect", "OnAnimatonFinish");
        effect.AddComponent<Animator_Effect_hide>();
        // Animator_Effect_hide deactivates the object when the clip's end event fires: the object
        // is still active at frame 28 and inactive by frame 32. After reactivation it hides again
        // within 32 frames, so the timing restarts on each activation.
        Game.Frames(28);
        Assert.True(effect.activeSelf);
        Game.Frames(4);
        Assert.False(effect.activeSelf);
        effect.SetActive(true);
        Game.Frames(32);
        Assert.False(effect.activeSelf);

        var helperObject = Clip("helper", "OnAnimationClipFinish");
        var helper = helperObject.AddComponent<AnimatorHelper>();
        bool finished = false;
        helper.OnAnimationFinish = () => finished = true;
        // The helper reports Stop before any play and PlayForward after AnimationPlay. It calls
        // OnAnimationFinish when the end event arrives, reports PlayBack after AnimationPlayBack,
        // and AnimatorStopALL returns it to Stop.
        Assert.Equal(mAnimationStatue.Stop, helper.PlayingMode());
        helper.AnimationPlay("helper");
        Assert.Equal(mAnimationStatue.PlayForward, helper.PlayingMode());
        Game.Frames(32);
        Assert.True(finished);
        helper.AnimationPlayBack();
        Assert.Equal(mAnimationStatue.PlayBack, helper.PlayingMode());
        helper.AnimatorStopALL();
        Assert.Equal(mAnimationStatue.Stop, helper.PlayingMode());

        var target = new GameObject("target");
        var item = new GameObject("item");
        item.transform.position = new Vector3(5, 0, 0);
        var collider = item.AddComponent<ColliderItem>();
        // At first the item is 5 units from the target, and Display stays false. With the target
        // moved to 5.1 the gap is 0.1, and Display turns on. Calling init again clears it.
        collider.init(target.transform);
        Game.Frames(1);
        Assert.False(collider.Display);
        target.transform.position = new Vector3(5.1f, 0, 0);
        Game.Frames(1);
        Assert.True(collider.Display);
        collider.init(target.transform);
        Assert.False(collider.Display);
        Game.NoExceptions();

        Game.Boot();
        var pool = Game.Find("MapRoot/MapLineNode/FireFlyPool");
        // Within 300 frames a firefly sent to the first line assembles there, triggers that line's
        // burst effect and rests at local y 25. The second call reuses the parked firefly, so the
        // pool still holds one child.
        Game.Map.fireFlyObjPool.CreateFireFlys(new Vector2(6, 1), Game.Lines.LineObj0);
        var fly = pool.GetChild(0).gameObject.GetComponent<FireFlyObj>();
        Assert.False(fly.IsAssemble);
        Game.Until(() => fly.IsAssemble, 300);
        Assert.True(Game.Active("MapRoot/MapLineNode/LineOne/effects_feilizi_boom"));
        Assert.Equal(25f, fly.transform.localPosition.y);
        Game.Map.fireFlyObjPool.CreateFireFlys(new Vector2(6, 1), Game.Lines.LineObj1);
        Assert.Equal(1, pool.childCount);
        Game.NoExceptions();
    }

    [Fact]
    public void Rendering_helpers_set_up_and_remove_buffers_blit_label_and_time()
    {
        Game.Reset();
        var cameraObject = new GameObject("camera") { tag = "MainCamera" };
        var camera = cameraObject.AddComponent<Camera>();
        var target = new GameObject("target");
        target.AddComponent<Renderer>().sharedMaterial = new Material();
        var screen = new GameObject("screen");
        screen.SetActive(false);
        var shared = new Material();
        screen.AddComponent<Renderer>().sharedMaterial = shared;
        // The screen is kept inactive while CameraAlpha is added and given its target, so the
        // component's enable step runs only after targetObject is set. Enabling adds one command
        // buffer that draws the target into a render texture, and the shared material uses that
        // texture. Disabling removes and empties the buffer and unsets the texture.
        screen.AddComponent<CameraAlpha>().targetObject = target;
        screen.SetActive(true);
        var buffer = camera.GetCommandBuffers(CameraEvent.BeforeForwardOpaque).Single();
        Assert.Equal(new[] { "SetRenderTarget", "ClearRenderTarget", "DrawRenderer" }, buffer.commands);
        Assert.IsType<RenderTexture>(shared.mainTexture);
        screen.SetActive(false);
        Assert.Empty(camera.GetCommandBuffers(CameraEvent.BeforeForwardOpaque));
        Assert.Empty(buffer.commands);
        Assert.False(shared.mainTexture);

        // On the next frame TestCamera draws into the camera's target texture with its own
        // material. The component named test writes two GUI labels: the first ends in 1, and the
        // number after the full-width colon in the second must be 45 to three decimals.
        var effect = cameraObject.AddComponent<TestCamera>();
        effect.mat = new Material();
        camera.targetTexture = new RenderTexture();
        cameraObject.AddComponent<test>();
        Game.Frames(1);
        Assert.Same(effect.mat, camera.targetTexture.drawnWith);
        Assert.Equal("向量a，b的点积为：1", GUILayout.labels[0]);
        Assert.Equal(45f, float.Parse(GUILayout.labels[1].Split('：')[1]), 3);

        // Log prints one warning line with the given name and the elapsed count. The pattern
        // accepts decimal and exponent forms because the elapsed value can be tiny.
        string output = Game.Capture(() => new CProj.TimerCounter("load").Log());
        Assert.Matches(@"^\[Warning\] Invoke:load 耗时:[0-9.E-]+毫秒", output);
        Game.NoExceptions();
    }

    [Fact]
    public void Balls_burst_behind_the_first_line_free_at_the_display_point_and_moving_ones_glide()
    {
        Game.Boot();
        var spawn = Game.Map.spawnBallNode;
        var display = new GameObject("display").transform;
        var line1 = new GameObject("line1").transform;
        var line2 = new GameObject("line2").transform;
        display.position = new Vector3(-100, 0, 0);
        var group = new List<SpriteBall>
        {
            new SpriteBall { ballStart_X = 10, ballStart_Y = 0, ballEnd_X = 10, ballEnd_Y = 0, Radius = 2 },
            new SpriteBall { ballStart_X = 20, ballStart_Y = -3, ballEnd_X = 20, ballEnd_Y = 0, Radius = 4 },
        };
        // Spawn shifts each ball 100 along x and 6 up. The static ball at (10,0) lands at (110,6),
        // and the moving ball starts from (20,-3) at (120,3). A radius of 2 gives a scale of 0.5.
        spawn.Spawn(group, 100, line1, new[] { display, line1, line2 });
        var ball = spawn.BallPool.Last();
        var moving = spawn.MovingBallPool.Last();
        Assert.Equal(new Vector3(110, 6, 0), ball.transform.position);
        Assert.Equal(0.5f, ball.transform.localScale.x);
        Assert.Equal(new Vector3(120, 3, 0), moving.transform.position);

        var body = ball.transform.Find("NormalBall");
        // With the first line at 112.8 the body stays at 110. At 113 it bursts: it moves to 114,
        // plays NormalBall_up, releases two fireflies and shows its glow, but the ball is not yet
        // freed.
        line1.position = new Vector3(112.8f, 0, 0);
        Game.Frames(30);
        Assert.Equal(110f, body.position.x);
        line1.position = new Vector3(113f, 0, 0);
        Game.Frames(28);
        Assert.Equal(114f, body.position.x, 2);
        Assert.Equal("NormalBall_up", body.gameObject.GetComponent<Animation>().playing);
        Assert.Equal(2, Game.Find("MapRoot/MapLineNode/FireFlyPool").childCount);
        Assert.True(Game.Active("MapRoot/SpawnBallNode/NormalBall/NormalBall/effects_guangdian"));
        Assert.False(ball.IsDestory);

        line1.position = new Vector3(120f, 0, 0);
        Game.Frames(61);
        // Once the line passes it, the moving ball has glided to its end point (20,0) plus the
        // same offset, which is (120,6).
        Assert.Equal(new Vector3(120, 6, 0), moving.transform.position);

        // With the display point at 115, the static ball at 110 is behind it and freed, while the
        // moving ball at 120 is not.
        display.position = new Vector3(115, 0, 0);
        Game.Frames(1);
        Assert.True(ball.IsDestory);
        Assert.False(moving.IsDestory);

        int[] pools = { spawn.BallPool.Count, spawn.MovingBallPool.Count };
        // HideAllBall parks the moving ball at (15,15) and marks it destroyed. The pool counts
        // were recorded just before this call, so the respawn below can be compared against them.
        spawn.HideAllBall();
        Assert.Equal(new Vector3(15, 15, 0), moving.transform.position);
        Assert.True(moving.IsDestory);
        // Reused balls stay in their pools once.
        spawn.Spawn(group, 0, line1, new[] { display, line1, line2 });
        Assert.Equal(pools, new[] { spawn.BallPool.Count, spawn.MovingBallPool.Count });
        // With offset 0, the reused static ball comes back live at (10,6).
        Assert.Equal(new Vector3(10, 6, 0), ball.transform.position);
        Assert.False(ball.IsDestory);
        Game.NoExceptions();
    }

    [Fact]
    public void Game_over_reports_only_the_highest_score_milestone_reached()
    {
        Game.Boot();
        // Each score maps to the highest milestone at or below it, with Score_50 as the floor and
        // Score_5000 as the top. For example, 730 gives Score_700 and 4999 gives Score_4500.
        var cases = new Dictionary<float, string>
        {
            [0] = "Score_50", [99] = "Score_50", [100] = "Score_100", [730] = "Score_700",
            [4999] = "Score_4500", [5000] = "Score_5000", [80000] = "Score_5000",
        };
        foreach (var c in cases)
        {
            string output = Game.Capture(() => Game.Ui.SendEvent2Umeng(c.Key));
            // The trimmed output must equal one line, so each call sends exactly one event.
            Assert.Equal("[Umeng] event " + c.Value, output.Trim());
        }
    }
}
