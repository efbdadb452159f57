using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player's scenes afresh for each test and drives them as the player does.</summary>
static class Game
{
    public const string UI = "UI_Canvas/UI/UIStartGame";
    public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");
    static bool registered;

    /// <summary>Clears the saved progress, lets setup write some, then launches the scene Main.</summary>
    public static void Boot(bool english = true, Action setup = null, int seed = 1)
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", PrefsFile);
        PlayerPrefs.DeleteAll();
        setup?.Invoke();
        Launch(english, seed);
    }

    /// <summary>A new program start on the saved progress: fresh engine and static state, scene Main.</summary>
    public static void Launch(bool english = false, int seed = 1)
    {
        Reset(seed);
        EngineHost.LoadScene("Main");
        EngineHost.Run(2);
        if (english) Click(UI + "/FirstLanguage/English");
    }

    public static void Reset(int seed = 1)
    {
        if (!registered) Scenes.Register();
        registered = true;
        EngineHost.Reset();
        UnityEngine.Random.InitState(seed);
        Screen.SetResolution(1080, 1920, true);
        mGameData.HasStartGame = false;
        mGameData.TotalScore = mGameData.CurrentScore = 0;
        mGameData.language = "EN";
    }

    /// <summary>A returning player: language chosen, one game over seen, story 1 unlocked.</summary>
    public static void Returning()
    {
        PlayerPrefs.SetInt("isFirst", 2);
        PlayerPrefs.SetString("language", "EN");
        PlayerPrefs.SetString("PlayerStoryIndex", "StoryID_1");
    }

    public static Transform Find(string path) { return Player.Find(path); }
    public static bool Active(string path) { var t = Find(path); return t != null && t.gameObject.activeInHierarchy; }
    public static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    public static T Get<T>(string path) { return Find(path).gameObject.GetComponent<T>(); }

    public static void Click(string path)
    {
        Assert.True(Active(path), path + " is not active");
        Player.Click(path);
    }

    public static void Frames(int n) { EngineHost.Run(n); }

    /// <summary>Runs frames until the condition holds; fails after max frames.</summary>
    public static int Until(Func<bool> condition, int max)
    {
        for (int i = 0; i < max; i++)
        {
            if (condition()) return i;
            EngineHost.Step();
        }
        Assert.True(condition(), "condition not reached in " + max + " frames");
        return max;
    }

    public static MapRoot Map { get { return GameController._instance.mapRoot; } }
    public static UIStartGame Ui { get { return GameController._instance.ui; } }
    public static MapLineNode Lines { get { return Map.MapLineNode; } }

    public static void StartRun() { Click(UI + "/StartScene/StartButton"); }

    /// <summary>Starts a run and leaves it alone until the fail panel shows.</summary>
    public static void RunToGameOver()
    {
        StartRun();
        Until(() => Active(UI + "/FailTips"), 12000);
        Frames(31);
    }

    /// <summary>What the program prints while the action runs.</summary>
    public static string Capture(Action action)
    {
        var before = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(before); }
        return writer.ToString();
    }

    public static void NoExceptions() { Assert.Empty(EngineHost.Exceptions.Select(e => e.ToString())); }
}
