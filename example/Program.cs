/*
 * Drives the game from text. Main seeds the run and calls Commands.Start, which resets engine
 * state and loads scene 0. It then passes each input line to Commands.Execute and prints the
 * result. Execute turns a line into held keys, a mouse position or a method call, advances the
 * engine in 0.02-second frames, and answers with the snapshot from Status. aimTarget is the only
 * state kept between lines: while it is set, every frame moves the mouse onto that object. Start
 * must run first, because it registers the scenes that Engine.Load needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>The start: loads the menu and plays the game from typed commands on standard input.</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The seed is taken only from the exact form "--seed N" as the first two arguments;
        // anything else runs with seed 1, and a non-numeric N throws before any scene loads.
        int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : 1;
        Commands.Start(seed);
        string line;
        // The quit check comes first, so no further line is read once something has asked to quit;
        // a null from ReadLine marks the end of input.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var status = Commands.Execute(line);
            if (status != null) Console.WriteLine(status);
        }
    }
}

/// <summary>Typed commands turned into input frames, as a player at the keyboard would give them.</summary>
public static class Commands
{
    static GameObject aimTarget;

    public static void Start(int seed)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Random.InitState(seed);
        Time.timeScale = 1;
        Engine.QuitRequested = false;
        Input.SetKeys(new KeyCode[0]);
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        aimTarget = null;
        Engine.Load(0);
    }

    /// <summary>Runs one line; returns the status line, an error, or null for a blank line.</summary>
    public static string Execute(string line)
    {
        // Text after '#' is dropped and repeated spaces collapse, so "hold w+space 1.5  # turn"
        // gives hold, w+space and 1.5.
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        // Parse errors, missing words, bad key names and errors rethrown by Call become an
        // "error:" line, and no status is printed. Any other exception escapes to Main and ends
        // the run.
        try
        {
            switch (words[0])
            {
                case "hold": Frames(Number(words[2]), Keys(words[1])); break;
                case "press": Frames(0.02f, Keys(words[1])); break;
                // wait passes no keys, so it also releases whatever the previous command held.
                case "wait": Frames(Number(words[1])); break;
                case "mouse":
                    aimTarget = null;
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                    break;
                case "aim":
                    aimTarget = GameObject.Find(words[1]) ?? throw new ArgumentException("no object " + words[1]);
                    Aim();
                    break;
                case "call": Call(words[1], words[2], words.Length > 3 ? Number(words[3]) : (float?)null); break;
                default: return "error: unknown command " + words[0];
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return "error: " + e.Message;
        }
        return Status();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Key names joined by '+' are matched without regard to case: "w+mouse0" gives W and Mouse0.
    /// </summary>
    static KeyCode[] Keys(string keys) => keys.Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();

    static void Aim()
    {
        if (aimTarget && Camera.main)
            Input.mousePosition = Camera.main.WorldToScreenPoint(aimTarget.transform.position);
    }

    static void Frames(float seconds, params KeyCode[] keys)
    {
        // The frame count is seconds / 0.02, rounded but never below one: 1.5 s gives 75 frames
        // and 0.01 s gives one. A quit request stops the loop part way.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / 0.02f)) && !Engine.QuitRequested; i++)
        {
            // Keys are set again every frame while the engine compares each frame with the one
            // before, so only the first frame of a hold can read as a fresh press.
            Input.SetKeys(keys);
            Aim();
            Engine.Step();
        }
    }

    /// <summary>What Unity does for a button, an animation event or a context menu entry.</summary>
    static void Call(string name, string method, float? number)
    {
        var go = GameObject.Find(name) ?? throw new ArgumentException("no object " + name);
        // Only behaviours on the named object itself are searched, not its children. The first
        // public method wins, inherited ones included, whose name matches and which takes one
        // parameter when a number is given or none when it is not.
        var (behaviour, m) = go.transform.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == go)
            .SelectMany(b => b.GetType().GetMethods().Select(m => (b, m)))
            .FirstOrDefault(x => x.m.Name == method && x.m.GetParameters().Length == (number.HasValue ? 1 : 0));
        if (m == null) throw new ArgumentException($"no method {method} on {name}");
        object result;
        // The float is converted to the parameter's type, so 2.6 passed to an int parameter
        // arrives as 3.
        try { result = m.Invoke(behaviour, number.HasValue ? new[] { Convert.ChangeType(number.Value, m.GetParameters()[0].ParameterType) } : null); }
        catch (TargetInvocationException e) { throw new ArgumentException(e.InnerException.Message); }
        if (result is IEnumerator routine) behaviour.StartCoroutine(routine);
        Frames(0.02f);
    }

    public static string Status()
    {
        var parts = new List<string> { $"{Engine.SceneName} t={Time.timeSinceLevelLoad:0.00}" };
        var boat = GameObject.Find("BOTA") ?? GameObject.Find("Boat");
        var ui = Object.FindObjectsOfType<UIGame>().FirstOrDefault();
        if (ui != null)
            parts.Add($"hp {PlayerGloableConstraints.Health:0} ammo {PlayerGloableConstraints.Ammo:0} HUD \"{ui.HPText.text}\" \"{ui.AmmoText.text}\"");
        if (boat != null)
        {
            var p = boat.transform.position;
            // r is the horizontal distance from the world origin, where the game's pivot stands: a
            // boat at (30, y, -40) gives r=50.0.
            parts.Add($"boat {p} r={MathF.Sqrt(p.x * p.x + p.z * p.z):0.0} v={boat.GetComponent<Rigidbody>().velocity.magnitude:0.0}");
        }
        var logic = Object.FindObjectsOfType<ArmourLogic>().FirstOrDefault();
        if (logic != null)
        {
            parts.Add("armour " + string.Join(" ", logic.armours.Select(a => $"{a.HitCount}/{a.MaxHitCount} {(a.isActive ? "on" : "off")}")));
            parts.Add("killshot " + (logic.killshot.enabled ? "on" : "off"));
            parts.Add("tentacles " + string.Join(",", Object.FindObjectsOfType<TentacleController>().Select(t => t.State)));
            parts.Add("lasers " + (Object.FindObjectsOfType<LineRenderer>().Any(l => l.enabled) ? "on" : "off"));
            parts.Add($"crates {Object.FindObjectsOfType<CrateController>().Length} balls {Object.FindObjectsOfType<CannonBallMover>().Length} missiles {Object.FindObjectsOfType<MissileController>().Length}");
            parts.Add($"x{Time.timeScale}");
        }
        return string.Join(" | ", parts);
    }
}
