/*
 * Tests startup and settings: the loading scene, the config tables, boot settings and music
 * chaining, the language picker and saved preferences, the ads and analytics bridge, and screen
 * adaptation. In-process tests boot through Game with PlayerPrefs redirected to a temp file, and
 * saved state is seeded in Boot's setup callback. That callback runs after the prefs are cleared
 * and before the scene launches. The persistence test instead starts Player.dll twice as child
 * processes that share one prefs file, driving each with a command script on standard input and
 * reading its printed dump.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void Loading_climbs_the_slider_then_starts_Main_after_the_fade()
    {
        Game.Reset();
        PlayerPrefs.DeleteAll();
        EngineHost.LoadScene("Loading");
        var slider = Game.Get<Slider>("Canvas/Slider");
        // The load reports its progress over frames; waiting on it must not freeze the frame loop.
        Assert.True(System.Threading.Tasks.Task.Run(() => Game.Frames(50)).Wait(20000), "the loading froze the frame loop");
        // After 50 frames the slider stands at half, and it reaches 1 within 60 more frames.
        // Twenty frames later the loading scene still exists behind a fade that is more than half
        // opaque. Main's GameController then appears within 20 frames and replaces it.
        Assert.Equal(0.5f, slider.value, 3);
        Game.Until(() => slider.value >= 1f, 60);
        Game.Frames(20);
        Assert.NotNull(Game.Find("LoadingScene"));
        Assert.True(Game.Get<Image>("Canvas/Fade").color.a > 0.5f);
        Game.Until(() => Game.Find("GameController") != null, 20);
        Assert.Null(Game.Find("LoadingScene"));
        Game.Frames(2);
        Assert.True(Game.Active(Game.UI + "/FirstLanguage"));
        Game.NoExceptions();
    }

    [Fact]
    public void Config_loads_every_table_and_starts_the_story_at_one()
    {
        Game.Boot(english: false);
        // Checks each table's size and sample entries. The group keys are compared in order.
        Assert.Equal(5, mGameData.AutoRandGroup[0].cycles.Count);
        Assert.Equal(17f, mGameData.AutoRandGroup[0].cycles[2].cycleLength);
        Assert.Equal(new[] { "难度0", "难度1", "难度2", "休息区3" }, mGameData.RandCycleGroup.Keys);
        Assert.Equal(2, mGameData.RandCycleGroup["难度0"][0].ballGroup.Count);
        Assert.Equal(3, mGameData.AllWeightList.Count);
        Assert.Equal("难度中", mGameData.AllWeightList[1].allWeight[1].Name);
        Assert.Equal("最高分", mGameData.lanuagelist[1][0]);
        Assert.Equal("Continue", mGameData.lanuagelist[0][7]);
        Assert.Equal(2, mGameData.Proverbs.Count);
        Assert.Contains('|', mGameData.Proverbs[1][0]);
        Assert.Equal(4, mGameData.StoryListEN.Count);
        Assert.StartsWith("The first spark|", mGameData.StoryListEN[0]);
        // RoundID is read as a string; for the second weight entry of StoryID_2 it is "2".
        Assert.Equal("2", mGameData.allStoryWeight["StoryID_2"][1].RoundID);
        Assert.Equal("StoryID_1", mGameData.CurrentStoryIndex);
        Assert.Equal("StoryID_1", PlayerPrefs.GetString("PlayerStoryIndex"));

        // A saved story index is kept on the next launch instead of being reset to StoryID_1.
        PlayerPrefs.SetString("PlayerStoryIndex", "StoryID_3");
        Game.Launch();
        Assert.Equal("StoryID_3", mGameData.CurrentStoryIndex);
        Game.NoExceptions();
    }

    [Fact]
    public void Boot_opens_the_start_screen_loads_the_best_score_and_chains_music()
    {
        Game.Boot(english: false, setup: () => PlayerPrefs.SetFloat("TotalScore ", 123));
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.NotNull(Game.Get<CommonFlowEventMonitor>("GameController"));
        Assert.Same(Game.Ui, Game.Get<UIStartGame>(Game.UI));
        // The best score saved before launch is loaded into mGameData.TotalScore.
        Assert.Equal(123f, mGameData.TotalScore);

        var controller = GameController._instance;
        var played = controller.audioCtrl.played;
        Assert.Single(played);
        // The first clip's length times 60 gives the frame it ends on. Four frames earlier only
        // one clip has played; at the end, the next entry of the three-clip audioClip array
        // follows. The index wraps with modulo 3, so the clip after index 2 is index 0.
        int frames = (int)Math.Round(played[0].length * 60);
        Game.Frames(frames - 4);
        Assert.Single(played);
        Game.Frames(4);
        Assert.Equal(2, played.Count);
        int first = Array.IndexOf(controller.audioClip, played[0]);
        Assert.Same(controller.audioClip[(first + 1) % 3], played[1]);
        Game.NoExceptions();
    }

    [Fact]
    public void First_launch_shows_the_language_picker_and_each_choice_sets_the_texts()
    {
        Game.Boot(english: false);
        Assert.True(Game.Active(Game.UI + "/FirstLanguage"));
        Assert.False(Game.Active(Game.UI + "/StartScene"));
        Assert.True(Game.Active("MapRoot/MapLineNode/EffectPlane/TopPlane"));

        // Choosing English switches every localized text and sprite to the English set, stores
        // isFirst 1 and saves EN as the language.
        Game.Click(Game.UI + "/FirstLanguage/English");
        Assert.False(Game.Active(Game.UI + "/FirstLanguage"));
        Assert.Equal("Best: 0", Game.Text(Game.UI + "/StartScene/TotalScore"));
        Assert.Equal("title_en", Game.Ui.Title.sprite.name);
        Assert.Equal("sign_near_en", Game.Map.Replace[0].sprite.name);
        Assert.Equal("Music", Game.Ui.langChangeText[0].text);
        Assert.Equal("Continue", Game.Text(Game.UI + "/FailTips/ButtonReLive/Text"));
        Assert.Equal(1, PlayerPrefs.GetInt("isFirst"));
        Assert.Equal("EN", PlayerPrefs.GetString("language"));

        // Boot clears the prefs again, so the picker is back for the Chinese choice.
        Game.Boot(english: false);
        Game.Click(Game.UI + "/FirstLanguage/Chinese");
        Assert.Equal("最高分: 0", Game.Text(Game.UI + "/StartScene/TotalScore"));
        Assert.Equal("title_cn", Game.Ui.Title.sprite.name);
        Assert.Equal("sign_far_cn", Game.Map.Replace[1].sprite.name);
        Assert.Equal("CN", PlayerPrefs.GetString("language"));
        Game.NoExceptions();
    }

    [Fact]
    public void A_later_launch_shows_the_saved_language_best_score_and_story_count()
    {
        // A saved language with isFirst 1 skips the picker, and this launch raises isFirst to 2.
        // The saved StoryID_3 shows as 2/4 on the stories button.
        Game.Boot(english: false, setup: () =>
        {
            PlayerPrefs.SetInt("isFirst", 1);
            PlayerPrefs.SetString("language", "CN");
            PlayerPrefs.SetFloat("TotalScore ", 250);
            PlayerPrefs.SetString("PlayerStoryIndex", "StoryID_3");
        });
        Assert.False(Game.Active(Game.UI + "/FirstLanguage"));
        Assert.True(Game.Active(Game.UI + "/StartScene"));
        Assert.Equal("最高分: 250", Game.Text(Game.UI + "/StartScene/TotalScore"));
        Assert.Equal("2/4", Game.Text(Game.UI + "/StartScene/BtnGroup/Button (2)/Text"));
        Assert.True(Game.Ui.toggles[0].isOn);
        Assert.Equal("title_cn", Game.Ui.Title.sprite.name);
        Assert.Equal(2, PlayerPrefs.GetInt("isFirst"));
        Game.NoExceptions();
    }

    [Fact]
    public void Ads_bridge_starts_analytics_from_the_host_keys_and_reaches_the_activity_in_a_first_session()
    {
        // In one captured session the player boots, reaches game over, uses the free revive and
        // plays until the paid revive shows. They click it, and the ad is then reported back as
        // "0". Analytics starts with the local key and channel, and banner and rewarded ads are
        // requested.
        string first = Game.Capture(() =>
        {
            Game.Boot();
            Game.RunToGameOver();
            Game.Click(Game.UI + "/FailTips/ButtonReLive (1)");
            Game.Until(() => Game.Active(Game.UI + "/FailTips/ButtonReLive"), 12000);
            Game.Click(Game.UI + "/FailTips/ButtonReLive");
            HostActivity.AdFinished("0");
        });
        Assert.Contains("[Umeng] start local-umeng-key local", first);
        Assert.Contains("[Umeng] log False", first);
        Assert.Contains("[Activity] showing ad: banner", first);
        Assert.Contains("[Activity] showing ad: rewarded", first);
        Assert.False(mGameData.HasStartGame);
        // Reporting "1" completes the rewarded ad: the run resumes and the fail panel is hidden,
        // whereas after "0" the run stayed ended.
        HostActivity.AdFinished("1");
        Assert.True(mGameData.HasStartGame);
        Assert.False(Game.Active(Game.UI + "/FailTips"));
        Game.NoExceptions();
    }

    [Fact]
    public void Best_score_and_story_survive_a_restart_of_the_player()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-save-" + Environment.ProcessId + ".json");
        File.Delete(prefs);
        // The first process picks English, starts a run and plays 9000 frames to game over, and
        // its dump supplies the record. The second process only waits and dumps, and it must show
        // that best score, story progress 2/4 and no language picker.
        string run1 = RunPlayer(prefs, "wait 160\nclick UI_Canvas/UI/UIStartGame/FirstLanguage/English\n" +
            "click UI_Canvas/UI/UIStartGame/StartScene/StartButton\nwait 9000\nshow\nquit\n");
        var record = Regex.Match(run1, @"NewReCord/CenterTitle: New record / (\d+)");
        Assert.True(record.Success, run1);

        string run2 = RunPlayer(prefs, "wait 160\nshow\n");
        Assert.Contains("StartScene/TotalScore: Best: " + record.Groups[1].Value, run2);
        Assert.Contains("StartScene/BtnGroup/Button (2)/Text: 2/4", run2);
        Assert.DoesNotContain("FirstLanguage", run2);
        File.Delete(prefs);
    }

    /// <summary>
    /// Runs Player.dll under dotnet with the shared prefs file and seed 7, and removes AD_HOST_MAP
    /// from its environment. It writes the whole script and closes input so the player sees its
    /// end. It reads all output before waiting, so a full output pipe cannot block the child, and
    /// it fails if the process has not exited within 60 seconds.
    /// </summary>
    static string RunPlayer(string prefs, string input)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["PLAYER_PREFS"] = prefs;
        start.Environment["SEED"] = "7";
        start.Environment.Remove("AD_HOST_MAP");
        using var process = Process.Start(start);
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000));
        return output;
    }

    [Fact]
    public void Screen_adaptation_classifies_resolutions_and_sets_the_scaler_and_cameras()
    {
        (int w, int h, ResolutionType type, bool phone, bool layout768)[] cases =
        {
            (1080, 1920, ResolutionType.Screen_Large, true, false),
            (640, 1136, ResolutionType.Screen_Small, true, true),
            (1536, 2048, ResolutionType.Screen_Large_Ipad, false, true),
            (768, 1024, ResolutionType.Screen_Small_Ipad, false, true),
            (1136, 640, ResolutionType.Screen_Small_Ipad, true, true),
            (2048, 1536, ResolutionType.Screen_Large_Ipad, false, true),
        };
        // Each resolution maps to a screen type and two layout flags. Both landscape sizes fall
        // into iPad classes, yet 1136x640 still reports the 1136x640 flag.
        foreach (var c in cases)
        {
            Screen.SetResolution(c.w, c.h, true);
            Assert.Equal(c.type, DeviceUtil.ScreenType());
            Assert.Equal(c.phone, DeviceUtil.UIResolutionType1136X640());
            Assert.Equal(c.layout768, DeviceUtil.UIResolutionType768());
        }

        Game.Boot();
        var scaler = Game.Get<CanvasScaler>("UI_Canvas");
        // At the 1080x1920 that Game.Reset sets, the scaler's reference x is 1920 and the first
        // camera's size is 10.
        Assert.Equal(1920f, scaler.referenceResolution.x);
        Assert.Equal(10f, Game.Map._Cameras[0].orthographicSize);

        // Reset sets 1080x1920 again, so 768x1024 is applied after it and before Main loads, where
        // the scaler becomes 2048 wide with a 0.5 match and the camera size 7.6.
        Game.Reset();
        Screen.SetResolution(768, 1024, true);
        EngineHost.LoadScene("Main");
        Game.Frames(2);
        scaler = Game.Get<CanvasScaler>("UI_Canvas");
        Assert.Equal(2048f, scaler.referenceResolution.x);
        Assert.Equal(0.5f, scaler.matchWidthOrHeight);
        Assert.Equal(7.6f, Game.Map._Cameras[0].orthographicSize);
        Game.NoExceptions();
    }
}
