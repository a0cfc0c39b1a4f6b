/*
 * Drives the game from standard input. Main starts the engine with a data folder and feeds each
 * line to Run until input ends or the engine quits. A command can advance time in fixed 1/30 s
 * frames, press a button, toggle or pedal found by its hierarchy path, inject a key or tilt, or
 * print the active scene as text. Errors from a command are logged and the loop goes on, so one
 * bad line does not stop a script.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

/// <summary>
/// Plays Unity's part: loads Entry and runs frames at a fixed step, reading typed commands one a line.
/// </summary>
static class Program
{
    /// <summary>
    /// Every frame advances time by this fixed step, and wait converts seconds to a frame count
    /// with it.
    /// </summary>
    public const float STEP = 1 / 30f;

    static int Main(string[] args)
    {
        // With no argument, the data folder is .motorbike in the user's profile directory.
        Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".motorbike"));
        string line;
        // quit is checked before each read, so a quit raised during one command ends the loop
        // without reading the next line.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Run(line);
        }
        return 0;
    }

    /// <summary>
    /// A fresh engine whose progress lives in data, with Entry loaded.
    /// </summary>
    internal static void Start(string data)
    {
        // Order matters: the engine is initialised before scenes are registered, Entry is loaded
        // only after Register has declared it, and one frame runs so Entry's objects are live
        // before the first command.
        Engine.Init(data);
        Engine.Build(Scenes.Register);
        SceneManager.LoadScene("Entry");
        Engine.Frame(STEP);
    }

    internal static void Run(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped without an echo, so scripts can carry
        // comments.
        if (line.Length == 0 || line.StartsWith("#")) {
            return;
        }
        // Echoing with a > prefix lets the output be matched to the line that caused it.
        Console.WriteLine("> " + line);
        try {
            Command(line);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    static void Command(string line)
    {
        int space = line.IndexOf(' ');
        string cmd = space < 0 ? line : line.Substring(0, space);
        // Everything after the first space, trimmed, is the argument: "tap Canvas/HUD" gives cmd
        // tap and arg Canvas/HUD, while "screen" gives an empty arg.
        string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (cmd) {
            case "wait":
                // Seconds are rounded to whole frames: wait 1 gives 30 frames, and wait 0.01 gives
                // 0.3, which rounds to 0.
                int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / STEP);
                // Stops early if a frame sets quit.
                for (int i = 0; i < frames && !Engine.quit; i++) {
                    Engine.Frame(STEP);
                }
                break;
            case "tap":
                GameObject go = Find(arg);
                if (go == null) {
                    break;
                }
                // On an object that carries both, the Button is pressed and the Toggle is ignored.
                if (go.GetComponent<Button>() != null) {
                    go.GetComponent<Button>().Press();
                } else if (go.GetComponent<Toggle>() != null) {
                    go.GetComponent<Toggle>().Press();
                } else {
                    Console.WriteLine("not a button: " + arg);
                }
                break;
            case "press":
            case "release":
                // Pedals are EventTriggers rather than buttons; press sends PointerDown and
                // release PointerUp, matching the down and up actions each pedal registers.
                EventTrigger pedal = Find(arg) == null ? null : Find(arg).GetComponent<EventTrigger>();
                // A disabled or inactive trigger gets no event.
                if (pedal != null && pedal.isActiveAndEnabled) {
                    pedal.Fire(cmd == "press" ? EventTriggerType.PointerDown : EventTriggerType.PointerUp);
                }
                break;
            case "key":
                // Key names are parsed case-insensitively, so "key escape" and "key Escape" name
                // the same KeyCode.
                Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "tilt":
                Engine.Tilt(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "screen":
                Screen();
                break;
            default:
                Console.WriteLine("commands: wait SECONDS, tap PATH, press PATH, release PATH, key NAME, tilt X, screen");
                break;
        }
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        // Inactive objects count as missing, so tap cannot reach a button on a hidden panel.
        if (go == null || !go.activeInHierarchy) {
            Console.WriteLine("no active object: " + path);
            return null;
        }
        return go;
    }

    public static string PathOf(Transform t)
    {
        // Builds the full path from the root, e.g. Canvas/HUD/Revive, which is the same form tap
        // and press accept.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// The renderer's stand-in: the active texts, buttons and toggles, the bike, then the scenery, vehicles and coins
    /// ahead of the main camera.
    /// </summary>
    static void Screen()
    {
        // Time.time is printed to one decimal, e.g. t=12.3s.
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + string.Format(CultureInfo.InvariantCulture, " t={0:0.0}s", Time.time));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
            if (text.enabled && text.text.Length > 0) {
                Console.WriteLine(PathOf(text.transform) + ": " + text.text);
            }
        }
        foreach (Image img in UnityEngine.Object.FindObjectsOfType<Image>()) {
            // An image is listed only when its sprite differs from the one named after it or its
            // colour is not white; Img gives each image a sprite with its own name, so untouched
            // images print nothing.
            if (img.enabled && img.sprite != null && (img.sprite.name != img.name || img.color != Color.white)) {
                // Green is printed by name, and any other non-white colour prints its component
                // values.
                Console.WriteLine(PathOf(img.transform) + ": [" + img.sprite.name + "]" + (img.color == Color.green ? " green" : img.color != Color.white ? " " + img.color : ""));
            }
        }
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>()) {
            Console.WriteLine("button " + PathOf(b.transform) + (b.interactable ? "" : " (off)"));
        }
        foreach (Toggle t in UnityEngine.Object.FindObjectsOfType<Toggle>()) {
            Console.WriteLine("toggle " + PathOf(t.transform) + (t.isOn ? " on" : " off"));
        }
        BikeControlEx bike = BikeControlEx.instance;
        if (bike != null) {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "bike x={0:0.0} speed={1:0}km/h", bike.posX, bike.speedKmh));
        }
        Camera cam = Camera.main;
        if (cam == null) {
            return;
        }
        var scenery = new SortedDictionary<string, (int, float)>();
        foreach (MeshRenderer r in UnityEngine.Object.FindObjectsOfType<MeshRenderer>()) {
            float dz = r.transform.position.z - cam.transform.position.z;
            // Skips disabled renderers, parts of the bike's own hierarchy, and anything behind the
            // camera or beyond VIEW_RANGE.
            if (!r.enabled || bike != null && r.transform.root == bike.transform.root || dz <= 0 || dz > GlobalConfig.VIEW_RANGE) {
                continue;
            }
            // Strips (Clone) and trailing digits so numbered and cloned copies count as one kind,
            // e.g. Rock2(Clone) becomes Rock.
            string kind = r.name.Replace("(Clone)", "").TrimEnd("0123456789".ToCharArray());
            // Each kind keeps a count and its nearest distance; the first sighting starts from 0
            // and float.MaxValue.
            var (count, nearest) = scenery.TryGetValue(kind, out var seen) ? seen : (0, float.MaxValue);
            scenery[kind] = (count + 1, Math.Min(nearest, dz));
        }
        foreach (var pair in scenery) {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "scenery {0}: {1}, nearest {2:0.0} m", pair.Key, pair.Value.Item1, pair.Value.Item2));
        }
        var ahead = new List<(float, string)>();
        foreach (VehicleObject v in UnityEngine.Object.FindObjectsOfType<VehicleObject>()) {
            ahead.Add((v.posZ - cam.transform.position.z, "vehicle " + v.name + string.Format(CultureInfo.InvariantCulture, " x={0:0.0} speed={1:0}km/h", v.posX, v.speed * 3)));
        }
        foreach (CoinObject coin in UnityEngine.Object.FindObjectsOfType<CoinObject>()) {
            ahead.Add((coin.transform.position.z - cam.transform.position.z, "coin" + string.Format(CultureInfo.InvariantCulture, " x={0:0.0}", coin.transform.position.x)));
        }
        // Sorted nearest first; the range filter is applied while printing, so entries out of
        // range are sorted but never shown.
        ahead.Sort((a, b) => a.Item1.CompareTo(b.Item1));
        foreach (var (dz, what) in ahead) {
            if (dz > 0 && dz <= GlobalConfig.VIEW_RANGE) {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "ahead {0,6:0.0} m: ", dz) + what);
            }
        }
    }
}
