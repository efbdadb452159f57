/*
 * Drives the game's menus end to end through the Game and Player helpers: each test boots the
 * game, clicks or swipes at objects found by hierarchy path, advances frames, and asserts on
 * active state, text, prefs and captured log output. The push-ad test also starts a nested
 * HttpListener that serves files from a stubs/ad_server folder. It points the game at that
 * listener through the AD_HOST_MAP environment variable and clears the variable afterwards. Within
 * each test, later steps rely on the state left by earlier ones, so the order of clicks and frame
 * advances matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    /// <summary>
    /// Hierarchy path prefixes; child objects are addressed by appending "/" plus the child name.
    /// </summary>
    const string Settings = Game.UI + "/SettingPlane/NormalPlane";
    const string Languages = Game.UI + "/SettingPlane/languagePlane";
    const string Book = "UI_Canvas/UI/UIBookShop";

    [Fact]
    public void Settings_open_and_close_switch_music_and_change_the_language()
    {
        Game.Boot(english: false, setup: Game.Returning);
        // Opening settings from the start screen is expected to log an interstitial ad and show
        // both the settings plane and the map's top effect plane.
        string output = Game.Capture(() => Game.Click(Game.UI + "/StartScene/BtnGroup/Button (1)"));
        Assert.Contains("showing ad: interstitial", output);
        Assert.True(Game.Active(Settings));
        Assert.True(Game.Active("MapRoot/MapLineNode/EffectPlane/TopPlane"));

        var audio = GameController._instance.audioCtrl;
        // Music works as a toggle: the first click mutes (volume 0, Image (1) enabled, Image (2)
        // disabled), and the second click restores volume 1.
        Game.Click(Settings + "/Music");
        Assert.Equal(0f, audio.volume);
        Assert.True(Game.Get<Image>(Settings + "/Music/Image (1)").enabled);
        Assert.False(Game.Get<Image>(Settings + "/Music/Image (2)").enabled);
        Game.Click(Settings + "/Music");
        Assert.Equal(1f, audio.volume);

        Game.Click(Settings + "/Language");
        Assert.True(Game.Active(Languages));
        // Choosing CN is checked in three places: the saved pref, a settings label and the
        // start-screen score text, so a language switch must relabel UI that is already open.
        Game.Click(Languages + "/ToggleCN");
        Assert.Equal("CN", PlayerPrefs.GetString("language"));
        Assert.Equal("音乐", Game.Text(Settings + "/MusicLabel"));
        Assert.Equal("最高分: 0", Game.Text(Game.UI + "/StartScene/TotalScore"));
        // Both the language and settings planes are expected to close by themselves within 25
        // frames of a language pick.
        Game.Frames(25);
        Assert.False(Game.Active(Languages));
        Assert.False(Game.Active(Settings));

        // Settings must be reopened before switching back to EN, because the previous pick closed
        // it; this choice is checked on mGameData.language rather than PlayerPrefs.
        Game.Click(Game.UI + "/StartScene/BtnGroup/Button (1)");
        Game.Click(Settings + "/Language");
        Game.Click(Languages + "/ToggleEN");
        Assert.Equal("EN", mGameData.language);
        Game.Frames(25);
        Game.Click(Game.UI + "/StartScene/BtnGroup/Button (1)");
        Game.Click(Settings + "/Close");
        Game.Frames(25);
        Assert.False(Game.Active(Settings));
        Assert.True(Game.Active(Game.UI + "/StartScene"));

        // Settings must also open from the game-over tips, and doing so is expected to leave
        // Game.Lines at local position (0, 6, 0).
        Game.RunToGameOver();
        Game.Click(Game.UI + "/FailTips/BtnGroup/Button (1)");
        Assert.True(Game.Active(Settings));
        Assert.Equal(new Vector3(0, 6, 0), Game.Lines.transform.localPosition);
        Game.NoExceptions();
    }

    [Fact]
    public void The_book_shows_unlocked_stories_pages_by_swipes_and_closes_to_the_start_screen()
    {
        // Setting PlayerStoryIndex to StoryID_3 before boot unlocks the stories; the next test
        // omits it and expects an empty book.
        Game.Boot(english: false, setup: () => { Game.Returning(); PlayerPrefs.SetString("PlayerStoryIndex", "StoryID_3"); });
        string output = Game.Capture(() => Game.Click(Game.UI + "/StartScene/BtnGroup/Button (2)"));
        Assert.Contains("showing ad: interstitial", output);
        Assert.True(Game.Active(Book));
        Assert.False(Game.Active(Game.UI));
        Assert.Equal("The first spark", Game.Text(Book + "/Box/Title"));
        Assert.StartsWith("　　Two threads", Game.Text(Book + "/Box/Content"));
        // Page0 selected, Page1 shown and Page2 hidden means exactly two pages are available at
        // this index.
        Assert.True(Game.Get<Toggle>(Book + "/Pages/Page0").isOn);
        Assert.True(Game.Active(Book + "/Pages/Page1"));
        Assert.False(Game.Active(Book + "/Pages/Page2"));

        // A negative swipe moves forward, and a second one past the last page wraps to the first,
        // while a positive swipe on the first page stays put instead of wrapping backwards.
        Player.Swipe(Book, -200);
        Assert.Equal("Apart", Game.Text(Book + "/Box/Title"));
        Assert.True(Game.Get<Toggle>(Book + "/Pages/Page1").isOn);
        Player.Swipe(Book, -200);
        Assert.Equal("The first spark", Game.Text(Book + "/Box/Title"));
        Player.Swipe(Book, 200);
        Assert.Equal("The first spark", Game.Text(Book + "/Box/Title"));

        // Closing the book returns to the start screen, whose image must be fully opaque after 30
        // frames.
        Game.Click(Book + "/Button");
        Assert.False(Game.Active(Book));
        Assert.True(Game.Active(Game.UI + "/StartScene"));
        Game.Frames(30);
        Assert.Equal(1f, Game.Get<Image>(Game.UI + "/StartScene").color.a);
        Game.NoExceptions();
    }

    [Fact]
    public void The_book_shows_nothing_before_a_story_is_unlocked()
    {
        Game.Boot(english: false, setup: Game.Returning);
        Game.Click(Game.UI + "/StartScene/BtnGroup/Button (2)");
        // Swiping with no unlocked story must not throw, and it must leave the title empty and no
        // page toggles shown.
        Player.Swipe(Book, -200);
        Assert.Equal("", Game.Text(Book + "/Box/Title"));
        Assert.False(Game.Active(Book + "/Pages/Page0"));
        Game.NoExceptions();
    }

    [Fact]
    public void The_push_ad_list_and_images_come_from_the_ad_server_cycle_and_open_the_store()
    {
        using var server = new AdServer();
        // The variable is cleared in finally, so the last boot in this method runs without the
        // host mapping.
        Environment.SetEnvironmentVariable("AD_HOST_MAP", "ads.example=" + server.Url);
        try
        {
            Game.Boot(english: false, setup: Game.Returning);
            var image = Game.Get<Image>(Game.UI + "/PushADSImage");
            Game.Frames(3);
            // Requests arrive on the listener thread in no fixed order, so the paths are sorted
            // before comparing; the comparison also requires that each file be fetched exactly
            // once.
            Assert.Equal(new[] { "/ad_info", "/ad1.png", "/ad2.png" }, server.Paths.OrderBy(p => p));
            // After 3 frames the second image is the one displayed, and clicking it opens the
            // store page that belongs to it.
            var second = image.sprite.texture.bytes;
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Folder, "ad2.png")), second);
            Assert.Contains("[OpenURL] https://store.example/app/two", Game.Capture(() => Game.Click(Game.UI + "/PushADSImage")));
            // After 121 more frames the first image must be showing, and clicking it opens its own
            // page.
            Game.Frames(121);
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Folder, "ad1.png")), image.sprite.texture.bytes);
            Assert.Contains("[OpenURL] https://store.example/app/one", Game.Capture(() => Game.Click(Game.UI + "/PushADSImage")));
            Game.NoExceptions();

            // With the first image missing, the one shown still opens its own store page.
            using var partial = new AdServer("/ad1.png");
            // The second server answers /ad1.png with 404 even though the file exists.
            Environment.SetEnvironmentVariable("AD_HOST_MAP", "ads.example=" + partial.Url);
            Game.Boot(english: false, setup: Game.Returning);
            Game.Frames(3);
            Assert.Contains("[OpenURL] https://store.example/app/two", Game.Capture(() => Game.Click(Game.UI + "/PushADSImage")));
            Game.NoExceptions();
        }
        finally
        {
            Environment.SetEnvironmentVariable("AD_HOST_MAP", null);
        }

        // Without the mapping, boot plus 178 frames plus a click must open nothing, throw nothing
        // and log exactly one line starting with the error prefix.
        string output = Game.Capture(() => { Game.Boot(english: false, setup: Game.Returning); Game.Frames(178); Game.Click(Game.UI + "/PushADSImage"); });
        Assert.Single(output.Split('\n'), l => l.StartsWith("[Error] 网络请求失败"));
        Assert.DoesNotContain("[OpenURL]", output);
        Assert.DoesNotContain("[Exception]", output);
        // Four more frames must log another failure line, this one carrying the host-resolution
        // message.
        output = Game.Capture(() => Game.Frames(4));
        Assert.Contains("[Error] 网络请求失败 Cannot resolve destination host", output);
    }

    /// <summary>Serves the ad-server stand-in's folder on loopback.</summary>
    sealed class AdServer : IDisposable
    {
        /// <summary>
        /// Started in the constructor, read by Serve on a background thread, and stopped by
        /// Dispose.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public readonly string Folder;
        /// <summary>
        /// Written by the serving thread and read by the test thread, hence a concurrent
        /// collection; every request path is added, including those answered with 404.
        /// </summary>
        public readonly System.Collections.Concurrent.ConcurrentBag<string> Paths = new System.Collections.Concurrent.ConcurrentBag<string>();
        /// <summary>
        /// Request paths with a leading slash, e.g. "/ad1.png", that are answered with 404 even
        /// when the file exists.
        /// </summary>
        readonly string[] missing;

        public AdServer(params string[] missing)
        {
            this.missing = missing;
            // Walks up from the test binary's directory until a stubs/ad_server folder appears.
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "ad_server"))) dir = dir.Parent;
            Folder = Path.Combine(dir.FullName, "stubs", "ad_server");
            // Binding port 0 lets the OS pick a free loopback port; that port is released at once
            // and then used for the HttpListener prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // IsBackground keeps the blocking GetContext loop from holding the process open.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose stops the listener; returning ends the thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Paths.Add(context.Request.Url.AbsolutePath);
                // The URL path maps directly onto a file under Folder, e.g. /ad2.png to
                // stubs/ad_server/ad2.png.
                var file = Path.Combine(Folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file) && !missing.Contains(context.Request.Url.AbsolutePath))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else context.Response.StatusCode = 404;
                // Closing the response sends the body or the 404 and completes the game's request.
                context.Response.Close();
            }
        }

        public void Dispose() { listener.Stop(); }
    }

    [Fact]
    public void The_panel_stack_opens_by_type_closes_current_all_or_some_and_pre_opens()
    {
        const string Story = "UI_Canvas/UI/UIStoryShow";
        Game.Boot(english: false, setup: Game.Returning);
        var pm = PanelManager.instance;

        // Default OpenPanel hides Game.UI while the panel shows; CloseCurrentPanel reverses this.
        pm.OpenPanel<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop");
        Assert.False(Game.Active(Game.UI));
        Assert.True(Game.Active(Book));
        pm.CloseCurrentPanel();
        Assert.True(Game.Active(Game.UI));
        Assert.False(Game.Active(Book));

        pm.OpenPanel<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop");
        // Opening a second panel hides the first; CloseSomePanel then closes both and restores the
        // base UI.
        pm.OpenPanel<UIStoryShow>("UIStoryShow", "Prefab/UI/UIStoryShow");
        Assert.False(Game.Active(Book));
        pm.CloseSomePanel();
        Assert.True(Game.Active(Game.UI));
        Assert.False(Game.Active(Book) || Game.Active(Story));

        // Open_NotDisable leaves the base UI visible beneath the story panel.
        pm.OpenPanel<UIStoryShow>("UIStoryShow", "Prefab/UI/UIStoryShow", OpenPanelType.Open_NotDisable);
        Assert.True(Game.Active(Game.UI) && Game.Active(Story));
        pm.CloseCurrentPanel();
        Assert.True(Game.Active(Game.UI));
        Assert.False(Game.Active(Story));

        // Pre-opening with the final argument true must leave no UIBookShop object in the
        // hierarchy after one frame, with the base UI still showing.
        WindowSwitch.instance.PerOpenWindow<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop", OpenPanelType.Open_Mul, null, true);
        Game.Frames(1);
        Assert.Null(Game.Find(Book));
        Assert.True(Game.Active(Game.UI));

        // With Open_Single_WithFunction the base UI stays active; the first close hides the book,
        // and a second close must still leave the base UI active.
        pm.OpenPanel<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop", OpenPanelType.Open_Single_WithFunction);
        Assert.True(Game.Active(Game.UI) && Game.Active(Book));
        pm.CloseCurrentPanel();
        Assert.False(Game.Active(Book));
        pm.CloseCurrentPanel();
        Assert.True(Game.Active(Game.UI));

        // The remaining cases each start from a new boot and read PanelManager.instance again.
        Game.Boot(english: false, setup: Game.Returning);
        pm = PanelManager.instance;
        // Under Open_Single, closing the only panel leaves neither the base UI nor the book
        // active; CloseAllPanel below has the same outcome.
        pm.OpenPanel<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop", OpenPanelType.Open_Single);
        pm.CloseCurrentPanel();
        Assert.False(Game.Active(Game.UI) || Game.Active(Book));

        Game.Boot(english: false, setup: Game.Returning);
        pm = PanelManager.instance;
        pm.OpenPanel<UIBookShop>("UIBookShop", "Prefab/UI/UIBookShop");
        pm.CloseAllPanel();
        Assert.False(Game.Active(Game.UI) || Game.Active(Book));
        Game.NoExceptions();
    }
}
