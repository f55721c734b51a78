/*
 * Drives the game from text commands: the scene is built and stepped once, then each line read
 * from standard input goes to Host.Run until input ends. Host turns a command into pointer, drag,
 * text, slider or axis input on a named object, or into a run of fixed time steps, or into a text
 * snapshot of the current screen and the world. Objects are looked up among the active ones in
 * Engine.Objects, so a command reaches only what is active at that moment. Time moves only on
 * "wait"; every other command acts at once, between frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        SceneBuilder.Build();
        // A single step of Dt before the first command, so the first input meets a scene that has
        // already been stepped once.
        Engine.Step(Host.Dt);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Commands are echoed only when input is redirected, so a piped transcript shows each
            // command above its output; blank lines are not echoed.
            if (Console.IsInputRedirected && line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
            }
            Host.Run(line);
        }
    }
}

/// <summary>
/// The player's input as typed commands, one a line; NAME is the first active object of that
/// name, NAME#N the Nth of them.
/// </summary>
public static class Host
{
    /// <summary>
    /// The fixed step. "wait" turns seconds into a whole number of these steps, e.g. wait 0.1 gives
    /// round(3.0) = 3 steps.
    /// </summary>
    public const float Dt = 1f / 30;
    /// <summary>
    /// Numbers are parsed and printed with a dot whatever the machine's locale, so scripts and
    /// snapshots read the same everywhere.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Run(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        // Only the first space splits off the command word; the rest keeps its inner spaces for
        // "type", while a holds its space-separated tokens with empty ones dropped.
        string[] w = line.Split(' ', 2);
        string arg = w.Length > 1 ? w[1].Trim() : "";
        string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                // click sends down, onClick and up in one go; hold sends only down and release
                // only up, so a press can span "wait" steps.
                case "click": Press(a, true, true, true); break;
                case "hold": Press(a, true, false, false); break;
                case "release": Press(a, false, false, true); break;
                case "drag":
                    // drag needs NAME X Y; a missing token or a non-number ends in the "bad
                    // arguments" message below.
                    var e = new PointerEventData { position = new Vector2(F(a[1]), F(a[2])) };
                    var d = Find(a[0]);
                    if (d != null) foreach (var h in d.GetComponents<IDragHandler>()) h.OnDrag(e);
                    break;
                case "type":
                    var t = a.Length > 0 ? Find(a[0]) : null;
                    if (t == null) break;
                    // The text is everything after the name, so it may hold spaces: "type
                    // NameField Big Bob" sets "Big Bob".
                    string text = arg.Substring(a[0].Length).Trim();
                    var field = t.GetComponent<InputField>();
                    field.text = text;
                    // Setting text alone does not end an edit, so onEndEdit is raised directly
                    // with the same text, as on pressing enter.
                    field.onEndEdit.Invoke(text);
                    break;
                case "slide":
                    var s = Find(a[0]);
                    if (s != null) s.GetComponent<Slider>().value = F(a[1]);
                    break;
                case "key": Input.SetAxis(a[0], F(a[1])); break;
                case "wait":
                    // n is fixed before the loop, e.g. wait 2 runs 60 steps of Dt.
                    for (int i = 0, n = (int)Math.Round(F(a[0]) / Dt); i < n; i++) Engine.Step(Dt);
                    break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException)
        {
            Console.WriteLine("bad arguments: " + line);
        }
        catch (Exception ex)
        {
            Console.WriteLine("[exception] " + ex);
        }
    }

    static float F(string s)
    {
        return float.Parse(s, Inv);
    }

    // NAME [X Y]: the pointer's screen point, (0, 0) if not given.
    static void Press(string[] a, bool down, bool click, bool up)
    {
        // At least NAME is needed; the position is used only when both X and Y are given, so
        // "click Play 5" still presses at (0, 0).
        var go = Find(a[0]);
        if (go == null) return;
        // A button on a child (a weapon's lock) lies over the object and takes the pointer.
        var cover = go.transform.Cast<Transform>().LastOrDefault(c => c.gameObject.activeSelf && c.GetComponent<Button>() != null);
        // LastOrDefault takes the last such child, the one drawn on top, and the pointer then goes
        // to it alone, not to the object named.
        go = cover != null ? cover.gameObject : go;
        var e = new PointerEventData { position = a.Length > 2 ? new Vector2(F(a[1]), F(a[2])) : Vector2.zero };
        // Down, then onClick, then up, all with the same event data; onClick fires only when the
        // target has a Button.
        if (down) foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        if (click && go.GetComponent<Button>() != null) go.GetComponent<Button>().onClick.Invoke();
        if (up) foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
    }

    static GameObject Find(string name)
    {
        // NAME#N is split only when the # is not the first character and N parses; "Armor0Flag#2"
        // gives bare "Armor0Flag" and skips one match. A bad N leaves n at 0 and the whole name
        // kept, and Math.Max turns 0 into the first match.
        int n = 1, h = name.LastIndexOf('#');
        string bare = h > 0 && int.TryParse(name.Substring(h + 1), out n) ? name.Substring(0, h) : name;
        // Matches are counted in Engine.Objects order over active objects, the same order Id
        // numbers them in Show, so a printed "Lock#2" finds that object again.
        var go = Engine.Objects.Where(g => g.activeInHierarchy && g.name == bare).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
        // Callers stop silently on null, so this line is the only trace of a wrong name.
        if (go == null) Console.WriteLine("not found: " + name);
        return go;
    }

    // The screen (and each screen's animator state), its texts, the texts outside the screens (names
    // over the characters, loading), its sliders, moved rects, pictured or coloured images, its
    // buttons (* an active flag, ~ a scale), the player, camera and characters, the FPS label.
    static void Show()
    {
        var cur = UIScreenController.instance.CurrentScreenType;
        var all = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
        var screens = all.Select(g => g.GetComponent<UIScreen>()).Where(s => s != null).ToList();
        Console.WriteLine("screen: " + cur + " (" + string.Join(", ", screens.Select(s => s.screen + " " + (s.anim.CurrentState ?? "-"))) + ")");
        // Root is the active UIScreen of the current type; only objects under it count as "mine"
        // and get values and buttons listed.
        var root = screens.First(s => s.screen == cur).transform;
        var values = new List<string>();
        var buttons = new List<string>();
        var others = new List<string>();
        foreach (var g in all)
        {
            bool mine = Under(g.transform, root);
            var t = g.GetComponent<Text>();
            var f = g.GetComponent<InputField>();
            // A Text gives its text, with " (red)" only when its colour equals Color.red exactly;
            // otherwise an InputField gives its text. Empty text becomes null and is not printed.
            string text = t != null ? t.text + (t.color.Equals(Color.red) ? " (red)" : "") : f != null ? f.text : null;
            text = text == "" ? null : text;
            if (text != null && mine) Console.WriteLine("  " + g.name + ": " + text);
            else if (text != null && !screens.Any(s => Under(g.transform, s.transform))) others.Add(text);
            if (!mine) continue;
            string id = Id(g, all);
            var sl = g.GetComponent<Slider>();
            if (sl != null) values.Add(id + "=" + sl.value.ToString("0.##", Inv));
            var rt = (RectTransform)g.transform;
            // Only rects moved by more than 0.001 are listed, as id@x,y.
            if (rt.anchoredPosition.magnitude > 0.001f) values.Add(id + "@" + V(rt.anchoredPosition));
            if (g.name == "Preview") values.Add(id + " size " + V(rt.sizeDelta));
            var im = g.GetComponent<Image>();
            // An image is listed when it has a sprite (by sprite name) or a colour other than
            // white (by ColorName).
            if (im != null && (im.sprite != null || !im.color.Equals(Color.white))) values.Add(id + "=" + (im.sprite != null ? im.sprite.name : ColorName(im.color)));
            if (g.GetComponent<Button>() != null || g.GetComponent<IPointerDownHandler>() != null)
            {
                // With two decimals, a scale of 0.999 prints "1.00" and gets no "~" mark; 0.9
                // prints "~0.90".
                string scale = g.transform.localScale.x.ToString("0.00", Inv);
                // "*" marks an object with an active direct child whose name ends in "Flag", as on
                // the selected item of a list.
                buttons.Add(id + (g.transform.Cast<Transform>().Any(c => c.gameObject.activeSelf && c.name.EndsWith("Flag")) ? "*" : "")
                    + (scale != "1.00" ? "~" + scale : ""));
            }
        }
        Console.WriteLine("other texts: " + string.Join(", ", others));
        Console.WriteLine("values: " + string.Join(", ", values));
        Console.WriteLine("buttons: " + string.Join(", ", buttons));
        var cam = UnityEngine.Object.FindObjectsOfType<Camera>()[0].transform.position;
        Console.WriteLine("world: player@" + V(Playerr.instance.transform.position) + " camera@" + V(cam) + " characters "
            + AIManager.instance.AiParent.Cast<Transform>().Count(c => c.gameObject.activeSelf)
            + (cur == ScreenType.GameOver && ServerManager.instance.gameMode == GameMode.DeathMatch ? " rank " + AIManager.instance.playerRank : ""));
        Console.WriteLine("fps: " + GUI.LastLabel);
    }

    static string V(Vector2 v)
    {
        // At most one decimal: (1.5, -3.04) prints "1.5,-3".
        return v.x.ToString("0.#", Inv) + "," + v.y.ToString("0.#", Inv);
    }

    static bool Under(Transform t, Transform root)
    {
        // The root itself counts as under itself.
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    static string Id(GameObject g, List<GameObject> all)
    {
        var same = all.Where(o => o.name == g.name).ToList();
        // A suffix appears only when the name is shared among active objects: the second of three
        // "Lock" objects prints "Lock#2".
        return same.Count > 1 ? g.name + "#" + (same.IndexOf(g) + 1) : g.name;
    }

    static string ColorName(Color c)
    {
        // Matches when the summed RGB difference is under 0.01, alpha ignored, so a
        // half-transparent colour still gets its name; anything else prints as rgb(r,g,b) with two
        // decimals.
        int i = Array.FindIndex(SceneBuilder.ColorValues, v => Mathf.Abs(v.r - c.r) + Mathf.Abs(v.g - c.g) + Mathf.Abs(v.b - c.b) < 0.01f);
        return i >= 0 ? SceneBuilder.ColorNames[i] : "rgb(" + c.r.ToString("0.##", Inv) + "," + c.g.ToString("0.##", Inv) + "," + c.b.ToString("0.##", Inv) + ")";
    }
}
