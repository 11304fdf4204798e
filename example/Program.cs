// The host's part: registers the scenes, loads the menu, runs frames and reads a player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Run takes any TextReader and TextWriter, so the same loop can play a script from a StringReader
/// as well as read the console.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed at startup and again by help; the command words listed here must match the case
    /// labels in Player.Do, which lowercases only the command word and never its arguments.
    /// </summary>
    public const string Help = @"Commands (one a line):
  frames N          run N frames (60 a second)
  click PATH        press a Button (it must be active and interactable); the frame it happens in runs
  type PATH TEXT    type TEXT into an InputField (value changed, then end edit); one frame runs
  mouse X Y         move the mouse to screen pixels (1920x1080, origin bottom left)
  press | release   hold or let go of the left mouse button
  scroll V          turn the scroll wheel for the next frame
  key NAME          press a key (KeyCode name, e.g. Space) for the next frame
  axis NAME V       hold an input axis (e.g. axis Horizontal 1)
  touch X Y [X2 Y2] put one or two fingers at screen pixels from the next frame (a finger down moves there);
                    touch alone lifts them
  slide PATH V      drag a Slider to V (kept within its bounds); one frame runs
  show PATH [DEPTH] the object and its children: active, text, position, size, scale, colour
  complete N        mark level N completed and save (a level finished in an earlier play; the game has no level goals)
  help | quit";
    /// <summary>
    /// Printed only by help. Player.Step parses this path syntax, and both Name[k] and #k count
    /// from zero among the children of one parent.
    /// </summary>
    public const string Paths = @"PATH: names from a root, e.g. Canvas/Start/Play; Name[k] is the k-th child so named (Canvas/Panel/Entry[2]),
#k the k-th child; a path's last part alone (Play, Editor/Accept) works when it names one object.
Menu: Canvas/Start/{Play,Settings}, Canvas/Intro/Panel/Continue, Canvas/Settings/{Reset,Website,Rate,Email,Back},
  Canvas/Tutorials/{List/Level0..3,Back,Levels}, Canvas/Levels/{List/Level4..9,Back,Tutorials},
  Canvas/ReplayDialog/{Replay,Experiment,Back}, Canvas/ResetDialog/{Yes,No}, Canvas/Congrats/Box/OK, Canvas/Field (arrows).
Level: Canvas/{Play,Stop,Back,NewVar,ShowF,ShowL}, Canvas/Panel/Entry[k](/Slider), Canvas/FormulaMaker/CreateVar/{Name,Subscript,
  Scalar,Vector,Slider,Min,Max,Accept,Cancel}, Canvas/FormulaMaker/Editor/{Tab1..Tab4,Del,Undo,Redo,Accept,Cancel},
  .../Editor/Keypad/Pages/{Vars/VarBar/VarButton[k]/Button, Nums/{Number,Set}, Ops/{Plus,Minus,Divide,Power},
  Funcs/Functions/{Sin,Cos,Tan,Sqrt,Bracket}, Funcs/Vector}; the formula's pieces and their cursor covers:
  show Editor/Display, then e.g. click Display/Equals/Cover. Overlays: Canvas/Overlays/{F Arrow,L Bar}.
World: Main Camera, Box, Finish, Wall, Flag, Planet, Player, Earth/Moon. Tutorial (scene 1): Canvas/Tutorial/{Next,Box}.";

    public static void Main() => Run(Console.In, Console.Out);

    // Registers the scenes, loads scene 0 and plays the commands from input until quit or the end.
    public static void Run(TextReader input, TextWriter output)
    {
        // The Player constructor points Host.Print at output, so it is built before Start and
        // anything sent to Host.Print during scene loading lands in the same writer.
        var player = new Player(output);
        output.WriteLine("Project Principia example (help lists the object paths). " + Help);
        player.Start();
        string line;
        // The loop stops at end of input, when ReadLine returns null, or when Do returns false for
        // quit or exit; a failing command still returns true, so one bad line never ends the run.
        while ((line = input.ReadLine()) != null && player.Do(line)) { }
    }
}

/// <summary>
/// Drives the game frame by frame and reports what happens; FrameCount and the two issue fields
/// live across commands, so Watch can print an issue message once rather than on every frame.
/// </summary>
public class Player
{
    readonly TextWriter Out;
    /// <summary>
    /// Frames already finished; only Frames raises it, and only after Host.Frame returns.
    /// </summary>
    int FrameCount;
    bool IssueShown;
    /// <summary>
    /// The issue panel's state at the last check: whether it was shown and what text it held.
    /// </summary>
    string LastIssue;

    public Player(TextWriter output)
    {
        Out = output;
        Host.Print = s => Out.WriteLine(s);
    }

    // Registers the scenes, loads the menu and runs the frames that load and start it.
    public void Start()
    {
        Scenes.RegisterAll();
        // Removing the handler before adding it keeps a second Start from printing each load
        // twice; removing a handler that was never added does nothing.
        SceneManager.sceneLoaded -= Loaded;
        SceneManager.sceneLoaded += Loaded;
        SceneManager.LoadScene(0);
        Frames(2);
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            // Watch runs after every frame, so during a long "frames N" each new or changed issue
            // is printed as soon as it appears.
            Host.Frame();
            FrameCount++;
            Watch();
        }
    }

    /// <summary>
    /// One is added because FrameCount rises only after Host.Frame returns, so a load reported
    /// while a frame is running gets that frame's 1-based number.
    /// </summary>
    void Loaded(Scene scene, LoadSceneMode mode) => Out.WriteLine("scene " + scene.buildIndex + " loaded (frame " + (FrameCount + 1) + ")");

    // Prints a new IssueManager message.
    void Watch()
    {
        IssueManager im = IssueManager.Main;
        // The menu scene builds no IssueManager, so outside a level the flag is cleared and the
        // next issue shown in a level counts as new; the guard also covers a short list or a
        // destroyed panel.
        if (im == null || im.UIObjects.Count < 2 || im.UIObjects[0] == null) { IssueShown = false; return; }
        bool on = im.UIObjects[0].activeSelf;
        string text = im.UIObjects[1].GetComponent<Text>().text;
        // Prints only when the panel is on and either was off at the last check or now holds
        // different text: the same text staying up for 100 frames prints once, while a new text on
        // a panel that is still shown prints again.
        if (on && (!IssueShown || text != LastIssue)) Out.WriteLine("ISSUE: " + text);
        IssueShown = on;
        LastIssue = text;
    }

    // Runs one command line; false on quit.
    public bool Do(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # act as comments in a script and do nothing.
        if (line == "" || line.StartsWith("#")) return true;
        // Runs of spaces split into single words, and Rest rejoins them with one space each, so
        // "click Main Camera" finds the object named Main Camera; type and slide take their path
        // from one word, so those paths cannot hold a space.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string cmd = w[0].ToLowerInvariant();
        string Rest(int k) => string.Join(" ", w.Skip(k));
        try
        {
            switch (cmd)
            {
                case "quit": case "exit": return false;
                case "help": Out.WriteLine(Program.Help + "\n" + Program.Paths); break;
                case "frames":
                    // frames with no count runs one frame; a count that is not an integer throws
                    // FormatException and is reported as a bad command.
                    int n = w.Length > 1 ? int.Parse(w[1]) : 1;
                    Frames(n);
                    Out.WriteLine("ran " + n + " frames (t=" + F(Time.time) + "s)");
                    break;
                case "click": Click(Rest(1)); break;
                case "type":
                    // The path is one word and the text is everything after it, so the text may
                    // hold spaces, collapsed to one each; with no text, an empty string is typed.
                    Type(w.Length > 1 ? w[1] : "", Rest(2));
                    break;
                case "mouse":
                    // A missing coordinate reads past the end of w and is caught below as a bad
                    // command; coordinates go through P, so the decimal separator is a dot in any
                    // culture.
                    Input.SetMousePosition(new Vector3(P(w[1]), P(w[2]), 0));
                    Out.WriteLine("mouse at (" + w[1] + ", " + w[2] + ")");
                    break;
                case "press": Input.SetMouseButton(true); Out.WriteLine("mouse button down"); break;
                case "release": Input.SetMouseButton(false); Out.WriteLine("mouse button up"); break;
                case "scroll": Input.SetScroll(P(w[1])); Out.WriteLine("scroll " + w[1] + " (next frame)"); break;
                case "key":
                    if (!Enum.TryParse(w[1], true, out KeyCode key)) { Out.WriteLine("no key " + w[1]); break; }
                    Input.PressKey(key);
                    Out.WriteLine("key " + key + " (next frame)");
                    break;
                case "axis": Input.SetAxis(w[1], P(w[2])); Out.WriteLine("axis " + w[1] + " = " + w[2]); break;
                case "touch":
                    // The words after touch are taken in pairs, one finger per pair: "touch 100
                    // 200 300 400" gives two fingers, a lone trailing number is ignored, and touch
                    // alone passes an empty array.
                    Input.SetTouches(Enumerable.Range(0, (w.Length - 1) / 2).Select(k => new Vector2(P(w[2 * k + 1]), P(w[2 * k + 2]))).ToArray());
                    Out.WriteLine(w.Length < 3 ? "fingers lifted" : "fingers at " + Rest(1) + " (next frame)");
                    break;
                case "slide": Slide(w.Length > 1 ? w[1] : "", P(w[2])); break;
                case "show":
                    int depth = 0;
                    // A last word that parses as an integer counts as the depth only when a path
                    // comes before it: "show Canvas 1" prints Canvas and its children, while "show
                    // 5" looks for an object named 5. Without a depth, the whole tree below is
                    // printed.
                    bool deep = w.Length > 2 && int.TryParse(w[w.Length - 1], out depth);
                    GameObject g = Find(deep ? string.Join(" ", w.Skip(1).Take(w.Length - 2)) : Rest(1));
                    if (g != null) Show(g.transform, 0, deep ? depth : int.MaxValue, "");
                    break;
                case "complete":
                    int id = int.Parse(w[1]);
                    // Any third word other than 0 still means completed, so "complete 4 0" clears
                    // level 4 while "complete 4" and "complete 4 1" set it; the save runs in both
                    // cases.
                    LevelManager.Main.Levels[id].Completed = w.Length < 3 || w[2] != "0";
                    LevelManager.Main.Save();
                    // Only the menu scene adds a MainMenu, hence the null check before refreshing
                    // its ticks.
                    if (MainMenu.Main != null) MainMenu.Main.SetCompletes();
                    Out.WriteLine("level " + id + " completed = " + LevelManager.Main.Levels[id].Completed);
                    break;
                default: Out.WriteLine("unknown command " + cmd + " (try help)"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Parse errors and missing arguments are reported against the line. Whatever the
            // command did before the throw stays done.
            Out.WriteLine("bad command: " + line + " (" + e.Message + ")");
        }
        catch (Exception e)
        {
            // Any other exception from game code is printed with its type, its message and only
            // the first line of its stack trace, and the run goes on.
            Out.WriteLine("EXCEPTION " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
        // Commands that run no frame, such as mouse or complete, still get the issue panel checked
        // here.
        Watch();
        return true;
    }

    void Click(string path)
    {
        Button b = Control<Button>(path, "click");
        if (b == null) return;
        Out.WriteLine("clicked " + path);
        // The button's listeners are invoked directly rather than through pointer events; the
        // mouse and press commands are the way to go through the input instead.
        b.onClick.Invoke();
        Frames(1);
    }

    void Type(string path, string text)
    {
        InputField f = Control<InputField>(path, "type into");
        if (f == null) return;
        f.text = text;
        Out.WriteLine("typed \"" + text + "\" into " + path);
        // Both events are fired by hand, value changed first and then end edit, so listeners such
        // as the number field's SetNumberBlock find the text already set.
        f.onValueChanged.Invoke(text);
        f.onEndEdit.Invoke(text);
        Frames(1);
    }

    void Slide(string path, float value)
    {
        Slider s = Control<Slider>(path, "slide");
        if (s == null) return;
        // The Slider's value setter keeps the value within its min and max, so the reported and
        // passed value is the clamped one: sliding to 50 on a 0 to 10 slider reports 10.
        s.value = value;
        Out.WriteLine("slid " + path + " to " + F(s.value));
        s.onValueChanged.Invoke(s.value);
        Frames(1);
    }

    // The control at path, if it is there, shown and interactable; else null, and why is printed.
    T Control<T>(string path, string verb) where T : Selectable
    {
        GameObject g = Find(path);
        if (g == null) return null;
        T s = g.GetComponent<T>();
        if (s == null) { Out.WriteLine("cannot " + verb + " " + path + ": it has no " + typeof(T).Name); return null; }
        return Usable(path, g, s) ? s : null;
    }

    bool Usable(string path, GameObject g, Selectable s)
    {
        if (!g.activeInHierarchy)
        {
            Transform t = g.transform;
            while (t.gameObject.activeSelf) t = t.parent;
            Out.WriteLine("cannot use " + path + ": not shown (" + (t == g.transform ? "it" : t.name) + " is inactive)");
            return false;
        }
        if (!s.interactable) { Out.WriteLine("cannot use " + path + ": not interactable"); return false; }
        return true;
    }

    // A path from a root (Name, Name[k] for the k-th child so named, #k for the k-th child), else a unique path ending.
    public GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // Host.Find gets the whole path first. After that, each root whose name equals the first
        // part is walked; other roots hand Walk a null and yield null, and FirstOrDefault keeps
        // the first root that resolves.
        GameObject g = Host.Find(path) ?? Host.Roots.Select(r => Walk(r.transform.name == parts[0] ? r.transform : null, parts.Skip(1))).FirstOrDefault(t => t != null)?.gameObject;
        if (g != null) return g;
        var hits = new List<GameObject>();
        // As a fallback, the path is matched as an ending anywhere below a root: "Editor/Accept"
        // matches Canvas/FormulaMaker/Editor/Accept but not CreateVar/Accept.
        foreach (GameObject root in Host.Roots) Collect(root.transform, parts, hits);
        // When several objects match but exactly one is active in the hierarchy, that one is
        // taken, so a name shared between open and closed panels, like Back on each menu tab,
        // still resolves.
        if (hits.Count > 1 && hits.Count(h => h.activeInHierarchy) == 1) hits = hits.Where(h => h.activeInHierarchy).ToList();
        if (hits.Count == 1) return hits[0];
        // At most six matches are listed, each by its full path from its root.
        Out.WriteLine(hits.Count == 0 ? "no object " + path : "ambiguous " + path + ": " + string.Join(", ", hits.Take(6).Select(PathOf)));
        return null;
    }

    // Objects where the path starts (t matches its first part), the path followed from there.
    static void Collect(Transform t, string[] parts, List<GameObject> hits)
    {
        // Roots are skipped because they have no parent, so an ending match starts at least one
        // level down; going through Step from the parent makes a first part like Entry[1] match
        // only the second Entry among its siblings.
        if (t.parent != null && Step(t.parent, parts[0]) == t && Walk(t, parts.Skip(1)) is Transform end) hits.Add(end.gameObject);
        foreach (Transform c in t) Collect(c, parts, hits);
    }

    static Transform Walk(Transform t, IEnumerable<string> parts)
    {
        // Stops at the first part with no matching child; an empty part list returns t itself,
        // which is how a one-part path matches a root.
        foreach (string p in parts) if (t == null || (t = Step(t, p)) == null) return null;
        return t;
    }

    // The child of t that one path part names.
    static Transform Step(Transform t, string part)
    {
        if (part.StartsWith("#"))
            return int.TryParse(part.Substring(1), out int i) && i >= 0 && i < t.childCount ? t.GetChild(i) : null;
        string name = part;
        int k = 0, b = part.IndexOf('[');
        // Only a [ after at least one character, a closing ] and an integer between them form an
        // index; otherwise the whole part, brackets included, is the name, and k is 0 from
        // TryParse's out value on failure.
        if (b > 0 && part.EndsWith("]") && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out k)) name = part.Substring(0, b);
        // k counts down only on children with that name, so Entry[2] returns the third Entry,
        // however many other children sit between them.
        foreach (Transform c in t) if (c.name == name && k-- == 0) return c;
        return null;
    }

    /// <summary>
    /// Builds the full name path by recursing up through the parents; it is used to list ambiguous
    /// matches.
    /// </summary>
    static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// Prints one line for t, indented two spaces per level, with only the properties its
    /// components have, then recurses into the children until depth reaches max.
    /// </summary>
    void Show(Transform t, int depth, int max, string label)
    {
        GameObject g = t.gameObject;
        // A Name[k] label given by the parent replaces the bare name, so each printed line is a
        // usable path part.
        var sb = new StringBuilder(new string(' ', 2 * depth)).Append(label == "" ? g.name : label);
        sb.Append(g.activeSelf ? "" : " (off)");
        var rt = g.GetComponent<RectTransform>();
        // UI objects show their anchored position and size, and other objects show their world
        // position; both show x and y only.
        if (rt != null) sb.Append(" pos=").Append(V(rt.anchoredPosition)).Append(" size=").Append(V(rt.sizeDelta));
        else sb.Append(" pos=").Append(V(t.position));
        if (t.localScale != Vector3.one) sb.Append(" scale=").Append(V(t.localScale));
        if (Mathf.Abs(t.eulerAngles.z) > 0.005f) sb.Append(" rot=").Append(F(t.eulerAngles.z));
        if (g.GetComponent<InputField>() is InputField f) sb.Append(" field=\"").Append(f.text).Append('"').Append(f.interactable ? "" : " (locked)");
        if (g.GetComponent<Text>() is Text x) sb.Append(" text=\"").Append(x.text).Append("\" ").Append(C(x.color));
        if (g.GetComponent<Image>() is Image i) sb.Append(" image ").Append(C(i.color)).Append(i.enabled ? "" : " (hidden)");
        if (g.GetComponent<Slider>() is Slider sl) sb.Append(" slider=").Append(F(sl.value)).Append(" in [").Append(F(sl.minValue)).Append(", ").Append(F(sl.maxValue)).Append(']');
        if (g.GetComponent<Button>() is Button b) sb.Append(b.interactable ? " button" : " button (locked)");
        if (g.GetComponent<Rigidbody2D>() is Rigidbody2D r)
            sb.Append(" v=").Append(V(r.velocity)).Append(r.bodyType == RigidbodyType2D.Dynamic ? "" : " " + r.bodyType).Append(" mass=").Append(F(r.mass));
        if (g.GetComponent<Camera>() is Camera cam) sb.Append(" size=").Append(F(cam.orthographicSize));
        Out.WriteLine(sb.ToString());
        // A max of 0 prints only t; each child is printed at depth + 1.
        if (depth >= max) return;
        var names = new Dictionary<string, int>();
        foreach (Transform c in t)
        {
            int same = 0;
            // same counts this name among the siblings, and only repeated names get an index. k
            // comes from the running count, so the first such child is [0], matching Step.
            foreach (Transform o in t) if (o.name == c.name) same++;
            names.TryGetValue(c.name, out int k);
            names[c.name] = k + 1;
            Show(c, depth + 1, max, same > 1 ? c.name + "[" + k + "]" : "");
        }
    }

    /// <summary>
    /// P parses with the invariant culture, so "0.5" works in any locale; F rounds to at most two
    /// decimals and drops trailing zeros, so 3.14159 prints as 3.14 and 2.0 as 2.
    /// </summary>
    static float P(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
    static string V(Vector2 v) => "(" + F(v.x) + "," + F(v.y) + ")";
    /// <summary>
    /// A Vector3 prints without its z.
    /// </summary>
    static string V(Vector3 v) => "(" + F(v.x) + "," + F(v.y) + ")";
    static string C(Color c) => "rgba(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a) + ")";
}
