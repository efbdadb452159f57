// The player: starts the scene Loading and runs frames, taking typed commands from standard input,
// one a line (see README). Settings: PLAYER_PREFS (prefs file), SCREEN (width x height, 1080x1920 by default), SEED
// (random seed) and AD_HOST_MAP (the ad host mapped to a local server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text commands read one per line from standard input, ending at end of input
/// or on quit. Start must run first: it applies the screen and seed settings, registers the scenes
/// and prefabs, and loads the first scene. Run then turns each command into engine calls: waiting,
/// a centred press, clicking a button or toggle, a horizontal drag, an ad result, or a dump of the
/// screen. Find resolves slash paths from the scene roots for Click and Swipe. Show walks the same
/// hierarchies through Collect, using the path format that Find accepts.
/// </summary>
public static class Player
{
    public static void Main()
    {
        Start();
        string line;
        // ReadLine returns null at end of input, which ends the loop just as a quit command does.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line)) return;
        }
    }

    /// <summary>Applies the settings, registers the scenes and prefabs and loads the scene Loading.</summary>
    public static void Start()
    {
        // SCREEN is split at 'x', so "720x1280" gives width 720 and height 1280. A value that
        // int.Parse cannot read throws here, outside Run's error handling.
        var screen = (Environment.GetEnvironmentVariable("SCREEN") ?? "1080x1920").Split('x');
        Screen.SetResolution(int.Parse(screen[0]), int.Parse(screen[1]), true);
        var seed = Environment.GetEnvironmentVariable("SEED");
        // With SEED set, every run draws the same random sequence. Without it, the generator's
        // state is left alone.
        if (seed != null) UnityEngine.Random.InitState(int.Parse(seed));
        // Registration has to come before LoadScene so that the name "Loading" resolves to its
        // builder.
        Scenes.Register();
        EngineHost.LoadScene("Loading");
    }

    /// <summary>Runs one command; false after quit.</summary>
    public static bool Run(string line)
    {
        // The line splits into at most two words, the command and the rest. For example, "swipe
        // MapRoot/A B -300" gives "swipe" and "MapRoot/A B -300". A blank line gives no words and
        // is ignored.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "wait": EngineHost.Run(int.Parse(arg)); break;
                case "hold":
                    // The press goes down and comes up at the screen centre, (540, 960) at the
                    // default 1080x1920, with the given count passed to EngineHost.Run in between.
                    EngineHost.SetInput(true, new Vector2(Screen.width / 2f, Screen.height / 2f));
                    EngineHost.Run(int.Parse(arg));
                    EngineHost.SetInput(false, new Vector2(Screen.width / 2f, Screen.height / 2f));
                    break;
                case "click": Click(arg); break;
                case "swipe":
                    // The amount follows the last space, so the path itself may contain spaces.
                    // Without any space, cut is -1 and Substring throws
                    // ArgumentOutOfRangeException, which the catch below reports.
                    int cut = arg.LastIndexOf(' ');
                    // The invariant culture reads "-12.5" the same way whatever the machine's
                    // locale.
                    Swipe(arg.Substring(0, cut), float.Parse(arg.Substring(cut + 1), CultureInfo.InvariantCulture));
                    break;
                case "reward": HostActivity.AdFinished(arg); break;
                case "show": Console.Write(Show()); break;
                // Returning false is what stops Main's loop.
                case "quit": EngineHost.Quit(); return false;
                default: Console.WriteLine("error: unknown command " + words[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            // Only format and argument errors become "error:" lines. Any other exception leaves
            // Run and ends Main.
            Console.WriteLine("error: " + e.Message);
        }
        return true;
    }

    /// <summary>An object by its path from a scene root, e.g. MapRoot/BestSign.</summary>
    public static Transform Find(string path)
    {
        // Only the first slash splits, so "MapRoot/LineOne/Render" looks up root "MapRoot" and
        // hands "LineOne/Render" to Transform.Find.
        var parts = path.Split('/', 2);
        // Among roots with the same name the first wins. With no match, root is null and Find
        // returns null.
        var root = EngineHost.Roots.FirstOrDefault(r => r.gameObject.name == parts[0]);
        return root == null || parts.Length == 1 ? root : root.Find(parts[1]);
    }

    /// <summary>
    /// Presses the object at path as a user tap would, if that object is active in the hierarchy.
    /// </summary>
    public static void Click(string path)
    {
        var target = Find(path);
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            Console.WriteLine("error: no active button at " + path);
            return;
        }
        var button = target.gameObject.GetComponent<Button>();
        var toggle = target.gameObject.GetComponent<Toggle>();
        try
        {
            // A Button takes precedence over a Toggle on the same object. A toggle in a group is
            // only ever set on, matching how a grouped toggle behaves on tap; an ungrouped one
            // flips. Exceptions from listeners are printed, and the player carries on.
            if (button != null) button.onClick.Invoke();
            else if (toggle != null) toggle.isOn = toggle.group != null || !toggle.isOn;
            else Console.WriteLine("error: no active button at " + path);
        }
        catch (Exception e)
        {
            Console.WriteLine("[Exception] " + e);
        }
    }

    /// <summary>
    /// Emulates a horizontal drag of dx pixels starting from the screen centre. The component found
    /// must also implement IBeginDragHandler and IDragHandler for the casts below.
    /// </summary>
    public static void Swipe(string path, float dx)
    {
        var target = Find(path);
        var handler = target == null || !target.gameObject.activeInHierarchy ? null : target.gameObject.GetComponent<IEndDragHandler>();
        if (handler == null)
        {
            Console.WriteLine("error: nothing to swipe at " + path);
            return;
        }
        // At 1080 wide with dx -300, the drag runs from (540, 960) to (240, 960).
        var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var to = from + new Vector2(dx, 0);
        ((IBeginDragHandler)handler).OnBeginDrag(new PointerEventData { position = from });
        ((IDragHandler)handler).OnDrag(new PointerEventData { position = to });
        // OnDrag and OnEndDrag both receive the end position, so the whole move arrives as one
        // step.
        handler.OnEndDrag(new PointerEventData { position = to });
    }

    /// <summary>The screen: each active Text, Slider, Toggle and Image sprite, then the GUI labels.</summary>
    public static string Show()
    {
        var lines = new List<string>();
        // ToList takes a snapshot of the root list, and the traversal runs over that copy.
        foreach (var root in EngineHost.Roots.ToList()) Collect(root, root.gameObject.name, lines);
        lines.AddRange(GUILayout.labels.Select(l => "label: " + l));
        // Every line, including the last, ends with a newline; an empty screen gives "".
        return string.Join("", lines.Select(l => l + "\n"));
    }

    /// <summary>
    /// Depth-first, each object before its children, with paths built as parent/child so they can
    /// be passed back to Find.
    /// </summary>
    static void Collect(Transform t, string path, List<string> lines)
    {
        // An inactive object hides its whole subtree, so nothing below it is listed.
        if (!t.gameObject.activeInHierarchy) return;
        foreach (var c in t.gameObject.GetComponents<Component>())
        {
            // The else-if chain gives each component at most one line. Empty texts are skipped,
            // and line breaks inside a text are shown as " / ".
            if (c is Text text && text.text.Length > 0) lines.Add(path + ": " + text.text.Replace("\n", " / "));
            else if (c is Slider slider) lines.Add(path + " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            else if (c is Toggle toggle) lines.Add(path + (toggle.isOn ? " [x]" : " [ ]"));
            else if (c is Image image && image.sprite != null) lines.Add(path + " <" + (image.sprite.name.Length > 0 ? image.sprite.name : "image of " + image.sprite.texture.bytes?.Length + " bytes") + ">");
        }
        for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), path + "/" + t.GetChild(i).gameObject.name, lines);
    }
}
