/*
 * Plays whole runs through Game.Boot, Game.StartRun and frame stepping. The tests cover scoring
 * and line speed, the hold input that swings the second line, difficulty bands and the camera
 * tilt, rest cycles with the distance sign, game over, revive, restart, stories and their weights,
 * track layout, obstacle hits and the delayed-step scheduler. Because the seeded random draws
 * decide when things happen, waits use Game.Until with a frame limit instead of fixed counts.
 * State is checked through scene paths, mGameData and PlayerPrefs, and reflection reads or forces
 * private fields that have no public accessor.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
    /// <summary>
    /// This is the second line's transform, which the hold, revive and obstacle tests read or move.
    /// </summary>
    static Transform LineTwo { get { return Game.Lines.LineObj1; } }

    [Fact]
    public void A_run_counts_the_distance_swings_the_lines_spawns_balls_and_grows_the_trails()
    {
        Game.Boot();
        Game.StartRun();
        Game.Frames(60);
        Assert.True(mGameData.CurrentScore > 10);
        Assert.Equal(mGameData.CurrentScore.ToString(), Game.Text(Game.UI + "/CurrentScore"));
        // The speed is 0.4 before the higher bands that the difficulty test reaches at 400 and
        // 700.
        Assert.Equal(0.4f, Game.Lines.CurrentLineSpeed);

        // The hold hint slows time until the player holds; holding swings the second line up.
        Game.Until(() => Game.Lines.transform.position.x >= 20, 600);
        // Three frames after the line passes x 20, the hint has slowed time. A hold at (540,960),
        // the centre of the 1080x1920 screen set by Game.Reset, restores timeScale 1 and lifts the
        // second line more than 3 units. Releasing for 60 frames brings it back within 1 unit of
        // its idle height.
        Game.Frames(3);
        Assert.True(Time.timeScale < 1f);
        float idleY = LineTwo.localPosition.y;
        EngineHost.SetInput(true, new Vector2(540, 960));
        Game.Frames(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(LineTwo.localPosition.y > idleY + 3);
        EngineHost.SetInput(false, new Vector2(540, 960));
        Game.Frames(60);
        Assert.True(LineTwo.localPosition.y < idleY + 1);

        var balls = Game.Map.spawnBallNode;
        var pool = Game.Find("MapRoot/MapLineNode/FireFlyPool");
        var trail = Game.Find("MapRoot/MapLineNode/LineOne/Render").gameObject.GetComponent<TrailRenderer>();
        // Waiting until the trail time has grown to 0.7 lets the run last long enough that balls
        // have spawned, some have been freed, and fireflies exist.
        Game.Until(() => trail.time == 0.7f, 3000);
        Assert.NotEmpty(balls.BallPool);
        Assert.True(pool.childCount > 0);
        Assert.Contains(balls.BallPool, b => b.IsDestory);
        Assert.True(mGameData.HasStartGame);
        Game.NoExceptions();
    }

    [Fact]
    public void Difficulty_follows_the_score_bands_and_the_camera_tilts_at_700()
    {
        Game.Boot();
        Game.StartRun();
        Game.Frames(10);
        // Writing mTimeCount directly jumps ahead. At 400 the speed becomes 0.45 within 10 frames.
        // At 699.8 the render camera starts to tilt: its z angle falls between 300 and 359.99,
        // which is a tilt of up to 60 degrees below zero written in the 0 to 360 range. The speed
        // then reaches 0.5.
        Game.Lines.mTimeCount = 400;
        Game.Until(() => Game.Lines.CurrentLineSpeed == 0.45f, 10);
        var camera = Game.Find("MapRoot/MapLineNode/RenderCamera");
        Assert.Equal(0f, camera.localEulerAngles.z);
        Game.Lines.mTimeCount = 699.8f;
        Game.Frames(3);
        Assert.InRange(camera.localEulerAngles.z, 300f, 359.99f);
        Game.Until(() => Game.Lines.CurrentLineSpeed == 0.5f, 10);
    }

    [Fact]
    public void At_300_rest_cycles_come_with_a_distance_sign_and_passing_it_changes_the_colours()
    {
        Game.Boot();
        Game.StartRun();
        var sign = Game.Find("MapRoot/BestSign");
        // The distance sign stands at x 300 and reads 300. The rest cycle around it leaves no live
        // ball between x 265 and 330.
        Game.Until(() => sign.localPosition.x == 300f, 4000);
        Assert.Equal("300", Game.Text("MapRoot/BestSign/Canvas/Text"));
        Assert.DoesNotContain(Game.Map.spawnBallNode.BallPool, b => !b.IsDestory && b.transform.position.x > 265 && b.transform.position.x < 330);
        int colour = Game.Map.colorSpawn.ColorIndex;
        // The colour index changes only after the line has passed x 290.
        Game.Until(() => Game.Map.colorSpawn.ColorIndex != colour, 1500);
        Assert.True(Game.Lines.transform.position.x > 290);
        Assert.True(mGameData.HasStartGame);
        Game.NoExceptions();
    }

    [Fact]
    public void Game_over_sends_the_score_saves_the_record_and_shows_a_proverb()
    {
        Game.Boot();
        // The capture spans the whole run, so the output includes the analytics event sent at game
        // over.
        string output = Game.Capture(Game.RunToGameOver);
        float score = mGameData.CurrentScore;
        Assert.False(mGameData.HasStartGame);
        Assert.Contains("[Umeng] event Score_", output);
        // The record key ends in a space, and every read and write in these tests uses that same
        // key.
        Assert.Equal(score, PlayerPrefs.GetFloat("TotalScore "));
        // A first record shows "New record", then a newline, then the score.
        Assert.Equal("New record\n" + score, Game.Text(Game.UI + "/FailTips/NewReCord/CenterTitle"));
        // The two displayed proverb lines, joined with "|", must equal one entry of the first
        // proverb list, which is how the entries are stored.
        Assert.Contains(Game.Text(Game.UI + "/FailTips/Proverbs/Line1") + "|" + Game.Text(Game.UI + "/FailTips/Proverbs/Line2"), mGameData.Proverbs[0]);
        // On the first game over only the free revive button "(1)" shows; the paid revive and the
        // restart button stay hidden. isFirst becomes 2.
        Assert.True(Game.Active(Game.UI + "/FailTips/ButtonReLive (1)"));
        Assert.False(Game.Active(Game.UI + "/FailTips/ButtonReLive"));
        Assert.False(Game.Active(Game.UI + "/FailTips/BtnGroup/Button (0)"));
        Assert.Equal(2, PlayerPrefs.GetInt("isFirst"));
        Game.NoExceptions();
    }

    [Fact]
    public void Later_game_overs_count_the_revive_down_for_10_seconds_and_keep_the_better_record()
    {
        // A returning player has a saved best of 100000, so the normal record panel shows this
        // run's score and the higher saved record is kept.
        Game.Boot(english: false, setup: () => { Game.Returning(); PlayerPrefs.SetFloat("TotalScore ", 100000); });
        Game.RunToGameOver();
        Assert.True(Game.Active(Game.UI + "/FailTips/NormalRecord"));
        Assert.Equal(mGameData.CurrentScore.ToString(), Game.Text(Game.UI + "/FailTips/NormalRecord/Text"));
        Assert.Equal(100000f, PlayerPrefs.GetFloat("TotalScore "));
        var fill = Game.Get<Image>(Game.UI + "/FailTips/ButtonReLive/Image (1)");
        Assert.True(Game.Active(Game.UI + "/FailTips/ButtonReLive"));
        float start = fill.fillAmount;
        Game.Frames(300);
        // The revive fill drains over 10 seconds of scaled time, so 300 frames remove 300 ×
        // deltaTime / 10. The button must go within the remaining 600/timeScale − 300 frames plus
        // 2 of slack; at timeScale 1 that is 302 frames.
        Assert.Equal(start - 300 * Time.deltaTime / 10, fill.fillAmount, 3);
        Game.Until(() => !Game.Active(Game.UI + "/FailTips/ButtonReLive"), (int)(600 / Time.timeScale) - 300 + 2);
        Game.NoExceptions();
    }

    [Fact]
    public void The_first_revive_is_free_and_shields_the_line_for_a_while()
    {
        Game.Boot();
        Game.RunToGameOver();
        float score = mGameData.CurrentScore;
        var collider = LineTwo.Find("Render").gameObject.GetComponent<Collider2D>();
        // The free revive resumes the run, and the score keeps rising above its game-over value.
        // The second line's collider stays disabled as a shield and comes back within 2000 frames.
        Game.Click(Game.UI + "/FailTips/ButtonReLive (1)");
        Game.Frames(50);
        Assert.True(mGameData.HasStartGame);
        Assert.False(collider.enabled);
        Assert.True(mGameData.CurrentScore > score);
        Game.Until(() => collider.enabled, 2000);
        Game.NoExceptions();
    }

    [Fact]
    public void Restart_resets_the_map_and_shows_the_start_screen_with_an_ad()
    {
        // Seed 4 fixes the random draws so that this run ends with fireflies still in flight, as
        // the next assertion requires.
        Game.Boot(english: false, setup: Game.Returning, seed: 4);
        Game.StartRun();
        Game.Until(() => !mGameData.HasStartGame, 12000);
        Game.Frames(32);
        // A quick restart finds fireflies still flying to the lines; they are parked with the rest.
        var fireflies = Game.Find("MapRoot/MapLineNode/FireFlyPool").gameObject.GetComponentsInChildren<FireFlyObj>();
        Assert.Contains(fireflies, f => !f.IsAssemble);
        // The restart button shows one full-screen ad of either kind and parks every firefly. It
        // also shows the start screen, returns the lines to local (0,6,0) and frees every pooled
        // ball.
        string output = Game.Capture(() => Game.Click(Game.UI + "/FailTips/BtnGroup/Button (0)"));
        Assert.All(fireflies, f => Assert.True(f.IsAssemble));
        Assert.Matches(@"showing ad: (interstitial|rewarded)", output);
        Assert.True(Game.Active(Game.UI + "/StartScene"));
        Assert.Equal(new Vector3(0, 6, 0), Game.Lines.transform.localPosition);
        Assert.All(Game.Map.spawnBallNode.BallPool, b => Assert.True(b.IsDestory));
        // After 61 frames the fail panel has finished hiding. Thirty frames into the new run the
        // score is 1 to 20, which shows the old score was reset.
        Game.Frames(61);
        Assert.False(Game.Active(Game.UI + "/FailTips"));
        Game.StartRun();
        Game.Frames(30);
        Assert.InRange(mGameData.CurrentScore, 1, 20);
        Game.NoExceptions();
    }

    [Fact]
    public void The_first_story_shows_at_97_and_the_next_at_the_chosen_sign()
    {
        Game.Boot();
        string output = Game.Capture(() =>
        {
            Game.StartRun();
            Game.Until(() => Game.Active("UI_Canvas/UI/UIStoryShow"), 1500);
        });
        Assert.Contains("[Umeng] event Story_1", output);
        // The first story fires at distance 97, so the line's x is expected within one unit of 71
        // (97 − 6 − 20).
        Assert.InRange(Game.Lines.transform.position.x, 97 - 6 - 20 - 1, 97 - 6 - 20 + 1);
        Assert.Equal("The first spark", Game.Text("UI_Canvas/UI/UIStoryShow/Text"));
        // Showing story 1 moves the saved index to StoryID_2 straight away.
        Assert.Equal("StoryID_2", PlayerPrefs.GetString("PlayerStoryIndex"));
        var text = Game.Get<Text>("UI_Canvas/UI/UIStoryShow/Text");
        // The text fades in to full alpha within 300 frames. The panel then hides within 400 more
        // frames, with alpha back at 0.
        Game.Until(() => text.color.a == 1f, 300);
        Game.Until(() => !Game.Active("UI_Canvas/UI/UIStoryShow"), 400);
        Assert.Equal(0f, text.color.a);

        // The next story, "Apart", shows at the sign, which stands at 300, and the saved index
        // moves on to StoryID_3.
        Game.Until(() => Game.Active("UI_Canvas/UI/UIStoryShow"), 4000);
        Assert.Equal("Apart", Game.Text("UI_Canvas/UI/UIStoryShow/Text"));
        Assert.Equal(300f, Game.Find("MapRoot/BestSign").localPosition.x);
        Assert.Equal("StoryID_3", PlayerPrefs.GetString("PlayerStoryIndex"));
        Game.NoExceptions();
    }

    [Fact]
    public void The_story_sign_is_drawn_by_the_story_weights()
    {
        Game.Boot();
        // CurrentStoryShowRound is private, so reflection reads and sets it.
        var field = typeof(MapRoot).GetField("CurrentStoryShowRound", BindingFlags.NonPublic | BindingFlags.Instance);
        mGameData.CurrentStoryIndex = "StoryID_2";
        int first = 0;
        for (int i = 0; i < 300; i++)
        {
            // Each draw picks the sign's round from the current story's weights. For StoryID_2,
            // round "1" must come up 170 to 230 times out of 300, about two in three.
            Game.Map.RandStoryChip();
            if ((string)field.GetValue(Game.Map) == "1") first++;
        }
        Assert.InRange(first, 170, 230);
        // For StoryID_9 the draw leaves the round that was forced to "5" unchanged.
        mGameData.CurrentStoryIndex = "StoryID_9";
        field.SetValue(Game.Map, "5");
        Game.Map.RandStoryChip();
        Assert.Equal("5", field.GetValue(Game.Map));
    }

    [Fact]
    public void ResetGame_lays_the_track_from_the_configured_cycles_with_obstacles_on_its_high_points()
    {
        Game.Boot();
        var waves = Game.Find("MapRoot/RollMapObj");
        var track = waves.GetChild(0).gameObject.GetComponent<WaveGenerator>();
        // Booting lays the first wave from the configured cycles. It starts at (-12.8, 2.3) and
        // passes through (0,0.5) and (37,0.5). The second wave carries the same points, and the
        // line renderer draws every one of them.
        Assert.Equal((-12.8f, 2.3f), (track.Points[0].x, track.Points[0].y));
        Assert.Contains(track.Points, p => p.x == 0 && p.y == 0.5f);
        Assert.Contains(track.Points, p => p.x == 37 && p.y == 0.5f);
        Assert.Equal(track.Points, waves.GetChild(1).gameObject.GetComponent<WaveGenerator>().Points);
        Assert.Equal(track.Points.Length, waves.GetChild(0).gameObject.GetComponent<LineRenderer>().positionCount);
        // The first ColliderItem under ColliderNode is skipped. Every other obstacle sits at a
        // track point's x and 0.5 below its y, and only on points at least 2 high.
        var items = Game.Find("MapRoot/ColliderNode").gameObject.GetComponentsInChildren<ColliderItem>().Skip(1).ToList();
        Assert.NotEmpty(items);
        Assert.All(items, item => Assert.Contains(track.Points, p => p.x == item.transform.position.x && p.y - 0.5f == item.transform.position.y && p.y >= 2));

        Game.StartRun();
        // Once the run starts, the wave's first point moves past x 0 but stays behind the display
        // point.
        Game.Until(() => track.Points[0].x > 0, 3000);
        Assert.True(track.Points[0].x < Game.Lines.DisPlayPos.position.x);
        Game.NoExceptions();
    }

    [Fact]
    public void Touching_an_obstacle_shows_two_ripples_and_ends_the_run()
    {
        Game.Boot();
        Game.StartRun();
        Game.Frames(30);
        var item = Game.Find("MapRoot/ColliderNode/ColliderItem");
        // A copy of the obstacle placed 3 units ahead of the second line does not end the run.
        // Moving the copy onto the line ends the run within one frame and starts two ripples; both
        // ripples are gone 61 frames later.
        var copy = Object.Instantiate(item, LineTwo.position + new Vector3(3, 0, 0), Quaternion.identity);
        copy.parent = item.parent;
        Game.Frames(2);
        Assert.True(mGameData.HasStartGame);
        copy.position = LineTwo.position;
        Game.Frames(1);
        Assert.False(mGameData.HasStartGame);
        // The ripple list is private, so reflection reads it.
        var waves = (IList)typeof(WaterWaveEffect).GetField("waves", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Map.waveEffect);
        Assert.Equal(2, waves.Count);
        Game.Frames(61);
        Assert.Empty(waves);
        Game.NoExceptions();
    }

    [Fact]
    public void Delayed_steps_fire_once_at_their_time()
    {
        Game.Boot();
        Game.StartRun();
        // The start screen stays up for 35 frames after the start click and is hidden by frame 37.
        Game.Frames(35);
        Assert.True(Game.Active(Game.UI + "/StartScene"));
        Game.Frames(2);
        Assert.False(Game.Active(Game.UI + "/StartScene"));

        var order = new System.Collections.Generic.List<string>();
        var scheduler = new CProj.LogicScheduler();
        // The scheduler measures delays from the loop time given to OnLogicLoop, here 10.
        scheduler.OnLogicLoop(10);
        scheduler.Schedule(() => order.Add("b"), 0.5f);
        scheduler.Schedule(() => { order.Add("a"); scheduler.Schedule(() => order.Add("now"), 0); }, 0.1f);
        scheduler.Schedule(() => order.Add("c"), 0.5f, string.Empty);
        // The 0.1 step is not yet due at time 15 but runs at 16. The step it schedules with delay
        // 0 runs in the same pass. By 41 both 0.5 steps have run in the order they were scheduled,
        // including the one given an empty string.
        scheduler.OnLogicLoop(15);
        Assert.Empty(order);
        scheduler.OnLogicLoop(16);
        Assert.Equal(new[] { "a", "now" }, order);
        scheduler.OnLogicLoop(40);
        scheduler.OnLogicLoop(41);
        Assert.Equal(new[] { "a", "now", "b", "c" }, order);
    }
}
