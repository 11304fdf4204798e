// The scenes of the example: objects and Button wiring a Unity scene would hold, built in code
// (blank placeholders for art; the game's logic stays in src/). Build indices: 0 menu, 1 tutorial level, 2 level.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes are built in code, with Buttons wired straight to game components; those components
/// reach their parts through lists filled here, so the order of each AddRange and array slot is
/// part of the wiring.
/// </summary>
public static class Scenes
{
    public const string Website = "https://www.example.com/principia";
    /// <summary>
    /// Dark fills panels and buttons; Clear is fully transparent white, used for invisible hit
    /// areas such as covers and boxes.
    /// </summary>
    static readonly Color Dark = new Color(0.13f, 0.13f, 0.13f, 1), Cyan = new Color(0, 1, 1, 1), Clear = new Color(1, 1, 1, 0);

    public static void RegisterAll()
    {
        SceneManager.Register(0, Menu);
        // Scenes 1 and 2 share the Level builder; only the tutorial flag differs, and it adds the
        // tutorial layer.
        SceneManager.Register(1, () => Level(true));
        SceneManager.Register(2, () => Level(false));
    }

    // ---------- small builders ----------
    public static GameObject Root(string name) => new GameObject(name);

    public static GameObject UI(string name, Transform parent, float x, float y, float w, float h)
    {
        // Every UI object gets a RectTransform, and x, y, w and h are its anchored position and
        // size.
        var g = new GameObject(name, typeof(RectTransform));
        // Passing false for worldPositionStays keeps the given x and y as offsets inside the
        // parent; a null parent leaves the object at the root.
        if (parent != null) g.transform.SetParent(parent, false);
        var rt = g.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return g;
    }

    public static GameObject Img(string name, Transform parent, float x, float y, float w, float h, Color? c = null, bool ray = false)
    {
        var g = UI(name, parent, x, y, w, h);
        var i = g.AddComponent<Image>();
        i.color = c ?? Color.white;
        // raycastTarget defaults to false so decorative images take no pointer hits; Btn, Field
        // and the dialogs pass true.
        i.raycastTarget = ray;
        return g;
    }

    public static Text Txt(string name, Transform parent, float x, float y, float w, float h, string text, int size = 40)
    {
        var t = UI(name, parent, x, y, w, h).AddComponent<Text>();
        t.text = text;
        t.fontSize = size;
        // Text never takes pointer hits, so a click on a label falls through to the Button under
        // it.
        t.raycastTarget = false;
        return t;
    }

    public static Button Btn(string name, Transform parent, float x, float y, float w, float h, params Action[] acts)
    {
        var b = Img(name, parent, x, y, w, h, Dark, true).AddComponent<Button>();
        // Listeners are added in the order given, so Continue calls SetAndSaveOpened(1) before
        // BackFromExpriment; each lambda gets its own a because foreach declares a new variable on
        // every pass.
        foreach (Action a in acts) b.onClick.AddListener(() => a());
        return b;
    }

    /// <summary>
    /// A white image that takes pointer hits; passing false leaves the field locked, which is how
    /// Min and Max start.
    /// </summary>
    public static InputField Field(string name, Transform parent, float x, float y, float w, float h, bool interactable = true)
    {
        var f = Img(name, parent, x, y, w, h, Color.white, true).AddComponent<InputField>();
        f.interactable = interactable;
        return f;
    }

    /// <summary>
    /// Returns its argument, so a builder call can be wrapped and still assigned.
    /// </summary>
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }

    static GameObject Canvas()
    {
        var c = UI("Canvas", null, 0, 0, 1920, 1080);
        // The world position is half the canvas size, which puts its centre at the middle of a
        // 1920x1080 screen whose origin is bottom left, the screen the mouse and touch commands
        // use.
        c.transform.position = new Vector3(960, 540, 0);
        return c;
    }

    // The transition bars (TransitionManager moves "Left Bars" and "Right Bars" children of Canvas/Transition).
    static void Transition(Transform canvas)
    {
        var t = UI("Transition", canvas, 0, 0, 1920, 1080).transform;
        // Three pairs of 180-high bars stacked downwards in turn: Left at y 0, -360 and -720,
        // Right at -180, -540 and -900; all start inactive.
        for (int i = 0; i < 3; i++)
        {
            Off(Img("Left Bars", t, 0, -360 * i, 1920, 180, Dark));
            Off(Img("Right Bars", t, 0, -180 - 360 * i, 1920, 180, Dark));
        }
    }

    // Persistent managers: LevelManager (10 levels, 0-3 tutorials in scene 1, 4-9 in scene 2) and TransitionManager.
    public static GameObject Managers()
    {
        var m = Root("Managers");
        var lm = m.AddComponent<LevelManager>();
        for (int i = 0; i < 10; i++)
            lm.Levels.Add(new Level { Name = i < 4 ? "Tutorial " + (i + 1) : "Level " + (i - 3), Tutorial = i < 4, SceneID = i < 4 ? 1 : 2 });
        m.AddComponent<TransitionManager>();
        return m;
    }

    // ---------- 0: menu ----------
    public static void Menu()
    {
        var db = Root("Database").AddComponent<Database>();
        // Managers are built only when no LevelManager exists, so loading a later scene does not
        // add a second set.
        if (LevelManager.Main == null) Managers();
        var c = Canvas().transform;
        var mm = c.gameObject.AddComponent<MainMenu>();
        // One inactive placeholder fills the Database slots the menu has no object for, at
        // positions 3 and 5.
        var unused = Off(UI("Unused", c, 0, 0, 0, 0));

        // background vector field: arrows are copied into Field, turned by two moving sources
        var field = UI("Field", c, 0, 0, 1920, 1080);
        // The arrow template is made inactive under the canvas rather than under Field; its Head
        // child at x 30 sits at the right end of the 60-wide shaft.
        var arrow = Off(Img("Arrow", c, 0, 0, 60, 8));
        Img("Head", arrow.transform, 30, 0, 16, 16);
        var vf = field.AddComponent<VectorField>();
        // The two sources start 300 units on either side of the field's centre.
        vf.GsourceA = UI("GsourceA", field.transform, 300, 0, 10, 10);
        vf.GsourceB = UI("GsourceB", field.transform, -300, 0, 10, 10);

        // tab 0: start
        var start = UI("Start", c, 0, 0, 1920, 1080).transform;
        Txt("Title", start, 0, 250, 1400, 160, "Project Principia", 120);
        Btn("Play", start, 0, -50, 500, 140, () => mm.PressedStart());
        Btn("Settings", start, 0, -250, 500, 140, () => mm.PressTab(4));

        // tab 1: intro (its panel pops up mid transition; Continue ends the transition on the tutorials tab)
        var intro = Off(UI("Intro", c, 0, 0, 1920, 1080)).transform;
        var introPanel = Img("Panel", intro, 0, 0, 1400, 800, Dark).transform;
        Txt("Text", introPanel, 0, 150, 1300, 400, "Objects move by the forces you write. Build formulas from variables and press play.");
        Btn("Continue", introPanel, 0, -300, 400, 120, () => mm.SetAndSaveOpened(1), () => mm.BackFromExpriment());

        // tab 2: tutorials, tab 3: levels (buttons with a tick child 0)
        var tuts = Off(UI("Tutorials", c, 0, 0, 1920, 1080)).transform;
        var tutList = UI("List", tuts, 0, 0, 1600, 600);
        var levs = Off(UI("Levels", c, 0, 0, 1920, 1080)).transform;
        var levList = UI("List", levs, 0, 0, 1800, 600);
        for (int i = 0; i < 10; i++)
        {
            // Each pass takes its own copy, because a for loop shares i across iterations and the
            // lambdas would otherwise all see its final value of 10.
            int id = i;
            // Tutorials 0 to 3 sit in one row at x -600, -200, 200 and 600. Levels 4 to 9 form a
            // grid three columns wide, with column (i - 4) % 3 and row (i - 4) / 3, so i = 8 lands
            // at x 0, y -150.
            var b = i < 4 ? Btn("Level" + i, tutList.transform, -600 + 400 * i, 0, 300, 300, () => mm.CallLoadScene(id))
                          : Btn("Level" + i, levList.transform, -600 + 600 * ((i - 4) % 3), 150 - 300 * ((i - 4) / 3), 400, 250, () => mm.CallLoadScene(id));
            Off(Img("Tick", b.transform, 100, 80, 50, 50, Color.green));
            Txt("Name", b.transform, 0, 0, 280, 60, i < 4 ? "Tutorial " + (i + 1) : "Level " + (i - 3));
        }
        var space = UI("Space", levs, 0, -420, 1920, 100);
        // Four 480-wide parts span the 1920 width, with centres at -720, -240, 240 and 720.
        for (int i = 0; i < 4; i++) UI("Part" + i, space.transform, -720 + 480 * i, 0, 480, 100);
        // The PressTab numbers are indices into mm.Tabs as filled at the end of this method.
        Btn("Back", tuts, -800, 450, 200, 100, () => mm.PressTab(0));
        Btn("Levels", tuts, 800, 450, 200, 100, () => mm.PressTab(3));
        Btn("Back", levs, -800, 450, 200, 100, () => mm.PressTab(0));
        Btn("Tutorials", levs, 800, 450, 200, 100, () => mm.PressTab(2));

        // tab 4: settings and links
        var set = Off(UI("Settings", c, 0, 0, 1920, 1080)).transform;
        Btn("Reset", set, 0, 250, 500, 120, () => mm.StartResetData());
        Btn("Website", set, 0, 100, 500, 120, () => mm.OpenWebsite(Website));
        Btn("Rate", set, 0, -50, 500, 120, () => mm.RateApp());
        Btn("Email", set, 0, -200, 500, 120, () => mm.SendEmail());
        Btn("Back", set, -800, 450, 200, 100, () => mm.PressTab(0));

        // dialogs: replay or experiment a completed level, reset progress, congratulations
        var replay = Off(Img("ReplayDialog", c, 0, 0, 1000, 600, Dark, true)).transform;
        Btn("Replay", replay, -300, -150, 250, 120, () => mm.Replay());
        Btn("Experiment", replay, 0, -150, 250, 120, () => mm.Experiment());
        Btn("Back", replay, 300, -150, 250, 120, () => mm.ReturnFromReplayExperiment());
        var reset = Off(Img("ResetDialog", c, 0, 0, 1000, 600, Dark, true)).transform;
        Txt("Text", reset, 0, 100, 900, 200, "Delete all progress?");
        Btn("Yes", reset, -200, -150, 250, 120, () => mm.ResetData());
        Btn("No", reset, 200, -150, 250, 120, () => mm.CancelResetData());
        var congrats = Off(Img("Congrats", c, 0, 0, 1920, 1080, Dark, true));
        var box = UI("Box", congrats.transform, 0, 0, 1000, 600).transform;
        Txt("Text", box, 0, 100, 900, 200, "Congratulations! Every level is complete.");
        Btn("OK", box, 0, -150, 250, 120, () => mm.Congratulated());
        Transition(c);

        // The order must match the PressTab numbers used above: 0 Start, 1 Intro, 2 Tutorials, 3
        // Levels, 4 Settings.
        mm.Tabs.AddRange(new[] { start.gameObject, intro.gameObject, tuts.gameObject, levs.gameObject, set.gameObject });
        // Slots are positional: field at 0 and arrow at 1, with the same unused placeholder at 3
        // and 5.
        db.UIObjects.AddRange(new[] { field, arrow, levList, unused, introPanel.gameObject, unused, replay.gameObject,
            tutList, space, reset.gameObject, congrats });
    }

    // ---------- variables ----------
    static Queue<string> Q(List<string> f) => ShuntingYardCalculator.GetStandardRPN(f.ToArray());

    // A vector formula @100 with components x and y (numbers as text), as FormulaMaker writes a vector literal.
    static Variable Vec(string sym, Variable.VariableType type, string x, string y, Transform target, Color col)
    {
        // Each component's formula is a single number token, and the vector's own formula is the
        // single token @100; both components carry the same "100".
        List<string> fx = new List<string> { x }, fy = new List<string> { y }, f = new List<string> { "@100" };
        var comps = new List<VectorVar> { new VectorVar("100", false, fx, Q(fx), 0, 0, null), new VectorVar("100", true, fy, Q(fy), 0, 0, null) };
        return new Variable(sym, type, f, comps, false, true, Vector2.zero, false, false, false, "")
            { FormulaQueue = Q(f), PrimaryTarget = target, VariableColor = col };
    }

    /// <summary>
    /// DerivedFrom and DirectlyFrom get separate lists, so replacing one later, as done for a
    /// below, leaves the other intact.
    /// </summary>
    static Variable Scal(string sym, Variable.VariableType type, List<string> f, Color col, params string[] from) =>
        new Variable(sym, type, f, new List<VectorVar>(), false, false, Vector2.zero, false, false, false, "")
            { FormulaQueue = Q(f), VariableColor = col, DerivedFrom = new List<string>(from), DirectlyFrom = new List<string>(from) };

    /// <summary>
    /// A variable with a fixed value and no formula.
    /// </summary>
    static Variable Plain(string sym, Variable.VariableType type, float value, Color col) =>
        new Variable(sym, type, value, 0, 0, Vector2.zero, false, false, false, "") { VariableColor = col };

    /// <summary>
    /// A root object with a Rigidbody2D at (x, y); Box and Player pass a gravity of 0, so nothing
    /// pulls them down on its own.
    /// </summary>
    static Rigidbody2D Body(string name, float x, float y, RigidbodyType2D type, float gravity = 1)
    {
        var g = Root(name);
        g.transform.position = new Vector3(x, y, 0);
        var rb = g.AddComponent<Rigidbody2D>();
        rb.bodyType = type;
        rb.gravityScale = gravity;
        return rb;
    }

    static BoxCollider2D BoxCol(Component c, float w, float h, bool trigger = false)
    {
        var b = c.gameObject.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        // A trigger, used for Finish, reports overlaps without blocking bodies.
        b.isTrigger = trigger;
        return b;
    }

    // ---------- 1 and 2: a level (1 adds the tutorial) ----------
    public static void Level(bool tutorial)
    {
        var db = Root("Database").AddComponent<Database>();
        if (LevelManager.Main == null) Managers();

        var camGo = Root("Main Camera");
        camGo.tag = "MainCamera";
        // At z -10 the camera sits in front of the z 0 plane the bodies use; orthographicSize 10
        // shows 20 units vertically.
        camGo.transform.position = new Vector3(0, 0, -10);
        camGo.AddComponent<Camera>().orthographicSize = 10;
        var ch = camGo.AddComponent<CameraHandler>();
        // The limits span x -40 to 40 and y -20 to 20, which covers Earth at -25 and the planet at
        // 25.
        ch.MinimumX = -40; ch.MaximumX = 40; ch.MinimumY = -20; ch.MaximumY = 20;
        var af = camGo.AddComponent<AutoFocus>();

        // a box pushed towards a wall: F is switched off in the Finish zone, f when v is small; the box sticks to the wall
        var box = Body("Box", -8, 0, RigidbodyType2D.Dynamic, 0);
        BoxCol(box, 1, 1);
        box.gameObject.AddComponent<Sticky>();             // before ResetPositionTo: on stop it turns the box dynamic first
        box.gameObject.AddComponent<ResetPositionTo>();
        var dv = box.gameObject.AddComponent<DisableVariable>();
        dv.Symbol = "F"; dv.TriggerName = "Finish";
        var dw = box.gameObject.AddComponent<DisableWhen>();
        dw.Symbol = "v"; dw.DisableSymbol = "f"; dw.MinimumMagnitude = 1;
        BoxCol(Body("Finish", 2, 0, RigidbodyType2D.Static), 0.5f, 6, true);
        var wall = Body("Wall", 10, 0, RigidbodyType2D.Static);
        BoxCol(wall, 1, 6);
        var flag = Root("Flag");
        // Flag is a bare transform, used as the far end of d.
        flag.transform.position = new Vector3(8, 3, 0);

        // a planet pulling a player who walks (axis Horizontal) and jumps (Space) around it
        var planet = Body("Planet", 25, 0, RigidbodyType2D.Static);
        planet.gameObject.AddComponent<CircleCollider2D>().radius = 3;
        planet.gameObject.AddComponent<Attractor>().Mass = 0.3f;   // light: the stand-in has no collision response, so the player sinks slowly
        // The player's centre is 3.6 above the planet's, and with a radius of 0.5 on a planet of
        // radius 3 it starts 0.1 above the surface.
        var player = Body("Player", 25, 3.6f, RigidbodyType2D.Dynamic, 0);
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        player.gameObject.AddComponent<Movement>().Planet = planet.gameObject;

        // the Earth turns once per T seconds while simulating
        var earth = Root("Earth");
        earth.transform.position = new Vector3(-25, 0, 0);
        var moon = Root("Moon");
        moon.transform.SetParent(earth.transform, false);
        // The Moon is parented with local (5, 0), so it starts at world (-20, 0) and turns with
        // the Earth.
        moon.transform.localPosition = new Vector3(5, 0, 0);
        // The Earth lists itself in its own Important list.
        earth.AddComponent<Orbital3>().Important.Add(earth);
        af.FocusObjects.AddRange(new[] { box.transform, wall.transform });

        var om = Root("ObjectManager").AddComponent<ObjectManager>();
        var im = Root("IssueManager").AddComponent<IssueManager>();

        var c = Canvas().transform;
        var unused = Off(UI("Unused", c, 0, 0, 0, 0));
        var shade = UI("Shade", c, 0, 0, 0, 0);   // Database.UIObjects[10], shown by FormulaMaker.SetupFormulaDisplay

        // overlays following the box: the arrow of F and the bar of L
        var over = UI("Overlays", c, 0, 0, 1920, 1080).transform;
        var fa = Img("F Arrow", over, 0, 0, 100, 20);
        Img("Handle", fa.transform, 0, 0, 40, 40);
        // Head1 and Head2 sit at the right end of the 100-wide shaft, 10 above and 10 below it.
        Img("Head1", fa.transform, 50, 10, 30, 6);
        Img("Head2", fa.transform, 50, -10, 30, 6);
        var fd = fa.AddComponent<ForceDisplay>();
        fd.Origin = box;
        fd.Scale = 0.1f;
        var lb = Img("L Bar", over, 0, 0, 10, 40);
        // The L label sits 60 above the bar.
        Txt("Text", UI("Label", lb.transform, 0, 60, 200, 60).transform, 0, 0, 200, 60, "L");
        var bar = Img("Bar", lb.transform, 0, 0, 100, 6);
        UI("Handle", bar.transform, 0, 0, 30, 30);
        Img("End1", bar.transform, -50, 0, 6, 40);
        // End1 and End2 mark both ends of the 100-wide bar, at x -50 and 50.
        Img("End2", bar.transform, 50, 0, 6, 40);
        var ld = lb.AddComponent<LengthDisplay>();

        // variables (Orbital3 reads [7] as its period)
        var v = new List<Variable>
        {
            Vec("F", Variable.VariableType.Force, "20", "0", box.transform, Color.red),
            Vec("v", Variable.VariableType.Velocity, "2", "0", box.transform, Color.green),
            new Variable("d", Variable.VariableType.Displacement, 0, 0, 0, Vector2.zero, false, false, false, "")
                { IsVector = true, HideValue = true, PrimaryTarget = box.transform, SecondaryTarget = flag.transform, VariableColor = Cyan },
            Plain("m", Variable.VariableType.Mass, 2, Color.white),
            new Variable("L", Variable.VariableType.Length, 0, 0, 0, Vector2.zero, false, false, false, "")
                { PrimaryTarget = box.transform, SecondaryTarget = wall.transform, VariableColor = Color.yellow, DisplayRealtime = lb },
            Scal("a", Variable.VariableType.Constant, new List<string> { "(", "(", "F[M]", ")", "/", "(", "m", ")", ")" }, new Color(1, 0, 1, 1), "F", "m"),
            Vec("f", Variable.VariableType.Force, "-1", "0", box.transform, new Color(1, 0.5f, 0, 1)),
            Scal("T", Variable.VariableType.Constant, new List<string> { "24" }, new Color(0.5f, 0.6f, 1, 1)),
            Plain("s", Variable.VariableType.Constant, 1, Color.white),
        };
        // The lines below rely on the list's order by index: 0 F, 1 v, 2 d, 3 m, 4 L, 5 a, 6 f, 7
        // T, 8 s.
        v[0].DisplayRealtime = fa;
        v[3].Locked = true; v[3].PrimaryTarget = box.transform;
        // a's DirectlyFrom is replaced with the F[M] and m tokens, while its DerivedFrom keeps the
        // F and m that Scal gave it.
        v[5].Locked = true; v[5].DirectlyFrom = new List<string> { "F[M]", "m" };
        v[6].Locked = true;
        v[8].Invisable = true;
        om.Variables = v;
        ld.Var = v[4];

        // variable panel, scale bar, issue panel
        var panel = Img("Panel", c, -760, 240, 400, 600, Dark, true);
        // The inactive Entry holds a Button, a Text child and the Slider child.
        var entry = Off(Img("Entry", c, 0, 270, 380, 60, Dark, true));   // its position is the first entry's, in the panel
        entry.AddComponent<Button>();
        Txt("Text", entry.transform, 0, 0, 360, 60, "");
        Img("Slider", entry.transform, 100, 0, 160, 30, Cyan, true).AddComponent<Slider>();   // shown on a Slider variable's entry
        var scale = Img("Scale", c, 760, -500, 200, 6);
        var scaleText = Txt("ScaleText", c, 760, -460, 300, 60, "");
        var issue = Off(Img("Issue", c, 0, 380, 1400, 100, Dark));
        var issueText = Txt("Text", issue.transform, 0, 0, 1380, 100, "");
        // Positional: panel, entry template, scale bar, scale text.
        om.UIObjects.AddRange(new[] { panel, entry, scale, scaleText.gameObject });
        // Player.Watch reads this list, taking activeSelf from slot 0 and the Text from slot 1, so
        // swapping them breaks issue printing.
        im.UIObjects.AddRange(new[] { issue, issueText.gameObject });

        var fmGo = UI("FormulaMaker", c, 0, 0, 1920, 1080);
        var fm = fmGo.AddComponent<FormulaMaker>();
        var play = Btn("Play", c, 680, 480, 160, 90, () => om.Simulate());
        Btn("Stop", c, 500, 480, 160, 90, () => om.InstantStopSimulate());
        Btn("Back", c, 860, 480, 160, 90, () => LevelManager.Main.ReturnToLevels());
        var newVar = Btn("NewVar", c, -760, -120, 380, 90, () => fm.InitiateCreateVar());
        Btn("ShowF", c, 320, 480, 140, 90, () => fd.EnableOrDisableSelf(false));
        Btn("ShowL", c, 160, 480, 140, 90, () => ld.EnableOrDisableSelf(false));
        // Returns fm.UIObjects, which TutorialLayer indexes by slot.
        var ui = BuildFormulaMaker(fm, fmGo.transform);

        if (tutorial) TutorialLayer(c, ui, newVar.gameObject, play.gameObject, panel);
        // The transition bars are added last in both the menu and the level, so they are the
        // canvas's final child.
        Transition(c);
        // Ten placeholders fill slots 0 to 9 ahead of shade.
        db.UIObjects.AddRange(new[] { unused, unused, unused, unused, unused, unused, unused, unused, unused, unused, shade });
    }

    // FormulaMaker.UIObjects 0-41: the create-variable dialog, the formula editor with its keypad, and the templates it copies.
    static List<GameObject> BuildFormulaMaker(FormulaMaker fm, Transform root)
    {
        // Filled by slot number rather than in order; every one of the 42 slots is set below, with
        // the unused placeholder covering 8, 10 and 13.
        var u = new GameObject[42];
        var unused = Off(UI("Unused", root, 0, 0, 0, 0));
        u[8] = u[10] = u[13] = unused;
        // Slot 7 is the FormulaMaker object itself.
        u[7] = root.gameObject;
        u[9] = UI("Work", root, 0, 0, 0, 0);

        // formula editor (UIObjects[28]); children 0 Display, 1 Side, 2 Keypad (TutorialOne looks at Keypad/Pages/Funcs/Vector)
        var ed = Off(Img("Editor", root, 0, 0, 1920, 1080, Dark, true)).transform;
        u[28] = ed.gameObject;
        u[41] = UI("Display", ed, 0, 150, 1920, 500);
        u[29] = UI("Equals", u[41].transform, 0, 0, 100, 100);
        Img("Bar1", u[29].transform, 0, 15, 70, 10);
        Img("Bar2", u[29].transform, 0, -15, 70, 10);
        u[40] = UI("Side", ed, 1222, 0, 525, 1080);
        u[6] = UI("Keypad", ed, 0, -340, 1920, 400);
        u[20] = UI("Pages", u[6].transform, 0, 0, 1920, 400);
        var pages = new Transform[4];
        string[] pageNames = { "Vars", "Nums", "Ops", "Funcs" };
        // The pages sit 1920 apart, at x 0, 1920, 3840 and 5760, and fm.Tabs gets them in the
        // order Vars, Nums, Ops, Funcs.
        for (int i = 0; i < 4; i++) { pages[i] = UI(pageNames[i], u[20].transform, 1920 * i, 0, 1920, 400).transform; fm.Tabs.Add(pages[i].gameObject); }
        u[34] = UI("VarBar", pages[0], 0, 0, 1920, 200);
        // The VarButton template starts inactive and holds one Button child, which the tutorial
        // layer locks.
        u[35] = Off(UI("VarButton", u[34].transform, 0, 0, 200, 200));
        Btn("Button", u[35].transform, 0, 0, 200, 200);
        var num = Field("Number", pages[1], -400, 0, 500, 150);
        // Every edit of Number calls SetNumberBlock; the text passed in is ignored.
        num.onValueChanged.AddListener(s => fm.SetNumberBlock());
        u[0] = num.gameObject;
        u[1] = Img("NumberBlock", pages[1], 100, 0, 36, 150, Dark);
        Txt("Text", u[1].transform, 0, 0, 300, 150, "", 100);
        Btn("Set", pages[1], 500, 0, 250, 150, () => fm.NumberBoxSet());
        string[] ops = { "Plus", "+", "Minus", "-", "Divide", "/", "Power", "^" };
        // ops holds name and token pairs, and i steps by 2, so x = -600 + 150 * i gives -600,
        // -300, 0 and 300; op is copied on each pass for its lambda.
        for (int i = 0; i < ops.Length; i += 2) { string op = ops[i + 1]; Btn(ops[i], pages[2], -600 + 150 * i, 0, 250, 150, () => fm.InsertStuff(op)); }
        var funcs = UI("Functions", pages[3], -300, 0, 1200, 150).transform;
        string[] fns = { "Sin", "sin", "Cos", "cos", "Tan", "tan", "Sqrt", "Sqrt", "Bracket", "Bracket" };
        // The same pairing gives five buttons at x -480, -240, 0, 240 and 480; Sqrt and Bracket
        // insert their names unchanged.
        for (int i = 0; i < fns.Length; i += 2) { string fn = fns[i + 1]; Btn(fns[i], funcs, -480 + 120 * i, 0, 220, 150, () => fm.InsertStuff(fn)); }
        Btn("Vector", pages[3], 700, 0, 250, 150, () => fm.InsertStuff("@-1"));
        string[] tabs = { "Tab1", "Tab2", "Tab3", "Tab4" };
        // t = i + 1, so SetTab gets 1 to 4 while the buttons fill slots 2 to 5.
        for (int i = 0; i < 4; i++) { int t = i + 1; u[i + 2] = Btn(tabs[i], ed, 0, -90, 480, 80, () => fm.SetTab(t)).gameObject; }
        Btn("Del", ed, 300, 480, 150, 90, () => fm.Backspace(-1));
        Btn("Undo", ed, 460, 480, 150, 90, () => fm.Undo());
        Btn("Redo", ed, 620, 480, 150, 90, () => fm.Redo());
        Btn("Accept", ed, 800, 480, 180, 90, () => fm.AcceptFormula());
        Btn("Cancel", ed, -800, 480, 180, 90, () => fm.CancelFormula());
        u[32] = Img("Cursor", ed, 0, 0, 6, 150);   // last: SetCursorPlace parks it elsewhere and puts it back at the end

        // create-variable dialog (UIObjects[21]); children 6 Slider, 7 Min, 8 Max are found by index
        var dlg = Off(Img("CreateVar", root, 0, 0, 1400, 800, Dark, true)).transform;
        // The children are created in order, Name 0, Scalar 1, Vector 2, SliderBar 3, SliderValue
        // 4 and Subscript 5, which puts Slider, Min and Max at 6, 7 and 8.
        u[21] = dlg.gameObject;
        u[22] = Field("Name", dlg, 0, 0, 600, 120).gameObject;
        u[23] = Btn("Scalar", dlg, 0, 0, 300, 120, () => fm.CreateVarSetVector(false)).gameObject;
        u[23].GetComponent<Image>().color = Cyan;
        u[24] = Btn("Vector", dlg, 0, 0, 300, 120, () => fm.CreateVarSetVector(true)).gameObject;
        u[24].GetComponent<Image>().color = Color.white;
        u[25] = UI("SliderBar", dlg, 0, 0, 600, 120);
        u[26] = UI("SliderValue", dlg, 0, 0, 200, 120);
        u[27] = Field("Subscript", dlg, 0, 0, 200, 120).gameObject;
        // Name and Subscript each get a "text" child and then a "ghost text" child holding the
        // hint Name or Sub.
        foreach (int k in new[] { 22, 27 }) { Txt("text", u[k].transform, 0, 0, 500, 100, ""); Txt("ghost text", u[k].transform, 0, 0, 500, 100, k == 22 ? "Name" : "Sub"); }
        Btn("Slider", dlg, 0, 0, 300, 120, () => fm.SetScalarSlider()).GetComponent<Image>().color = Color.white;
        // Min and Max start locked; ending an edit calls SetSliderMinMax with false for Min and
        // true for Max.
        Field("Min", dlg, 0, 0, 300, 120, false).onEndEdit.AddListener(s => fm.SetSliderMinMax(false));
        Field("Max", dlg, 0, 0, 300, 120, false).onEndEdit.AddListener(s => fm.SetSliderMinMax(true));
        Btn("Accept", dlg, 350, -340, 300, 100, () => fm.AcceptOrCancelVar(true));
        Btn("Cancel", dlg, -350, -340, 300, 100, () => fm.AcceptOrCancelVar(false));

        // templates (copied, then shown by FormulaMaker); 11 and 12 stay active because some copies are never SetActive
        var tp = Off(UI("Templates", root, 0, 0, 0, 0)).transform;
        u[11] = UI("Empty", tp, 0, 0, 0, 0);
        u[12] = Txt("Text", tp, 0, 0, 100, 120, "", 100).gameObject;
        u[14] = UI("Fraction", tp, 0, 0, 100, 3);
        Img("Line", u[14].transform, 0, 0, 100, 3);
        // RightBox is created before LeftBox, so the Fraction's children run Line, RightBox,
        // LeftBox.
        Btn("RightBox", u[14].transform, 0, 0, 40, 100).GetComponent<Image>().color = Clear;
        Btn("LeftBox", u[14].transform, 0, 0, 40, 100).GetComponent<Image>().color = Clear;
        u[15] = UI("Plus", tp, 0, 0, 100, 100);
        Img("Bar1", u[15].transform, 0, 0, 70, 10);
        Img("Bar2", u[15].transform, 0, 0, 10, 70);
        u[16] = Img("Neg", tp, 0, 0, 80, 100);
        // Blank is white at alpha 0.3.
        u[17] = Img("Blank", tp, 0, 0, 100, 150, new Color(1, 1, 1, 0.3f));
        u[18] = UI("Sqrt", tp, 0, 0, 100, 150);
        var sign = Img("Sign", u[18].transform, 0, 0, 8, 150).transform;
        Img("Head", sign, 0, 75, 100, 8);
        Img("Parts", sign, -20, -40, 8, 60);
        // Unlike Fraction's boxes, the Sqrt boxes start inactive.
        Off(Btn("LeftBox", u[18].transform, 0, 0, 40, 150).gameObject).GetComponent<Image>().color = Clear;
        Off(Btn("RightBox", u[18].transform, 0, 0, 40, 150).gameObject).GetComponent<Image>().color = Clear;
        u[19] = Img("Minus", tp, 0, 0, 100, 10);
        string[] braces = { "BraceL", "BraceR" };
        for (int i = 0; i < 2; i++)
        {
            // Slot 30 is BraceL and slot 31 is BraceR; each is a 400-high line with Top and Bottom
            // bars at its ends, 200 above and below.
            u[30 + i] = UI(braces[i], tp, 0, 0, 60, 420);
            var part = Img("Line", u[30 + i].transform, 0, 0, 8, 400).transform;
            Img("Top", part, 0, 200, 30, 8);
            Img("Bottom", part, 0, -200, 30, 8);
        }
        // Cover is clear but takes pointer hits and has a Button, so its copies can be clicked
        // though unseen; the help text points at Display/Equals/Cover.
        u[33] = Img("Cover", tp, 0, 0, 40, 150, Clear, true);
        u[33].AddComponent<Button>();
        u[36] = Txt("VecText", tp, 0, 0, 100, 120, "", 100).gameObject;
        u[37] = UI("Hat", tp, 0, 0, 60, 20);
        Img("Left", u[37].transform, -15, 0, 30, 6);
        Img("Right", u[37].transform, 15, 0, 30, 6);
        u[38] = UI("Dot", tp, 0, 0, 50, 20);
        Img("Left", u[38].transform, -10, 0, 10, 10);
        Img("Right", u[38].transform, 10, 0, 10, 10);
        u[39] = UI("Mag", tp, 0, 0, 16, 120);
        Img("Bar", u[39].transform, 0, 0, 6, 120);

        // The array is appended to fm.UIObjects, so the slot numbers hold only if that list
        // started empty.
        fm.UIObjects.AddRange(u);
        return fm.UIObjects;
    }

    // Tutorial and TutorialOne over a level. Important: 0 editor, 1 Tab1 (also VariablePressed), 2 VarBar, 3 Tab3, 4 Plus,
    // 5 number field, 6 Tab2, 7 Tab4, 8 editor (Keypad/Pages/Funcs/Vector), 9 and 10 pointer markers, 11 Accept, 12 Play.
    static void TutorialLayer(Transform c, List<GameObject> u, GameObject newVar, GameObject play, GameObject panel)
    {
        var tg = UI("Tutorial", c, 0, 0, 1920, 1080);
        var tut = tg.AddComponent<Tutorial>();
        var one = tg.AddComponent<TutorialOne>();
        var ed = u[28].transform;
        // These objects are found by path under the editor, so the names and nesting in
        // BuildFormulaMaker must match.
        GameObject plus = ed.Find("Keypad/Pages/Ops/Plus").gameObject, vec = ed.Find("Keypad/Pages/Funcs/Vector").gameObject,
            accept = ed.Find("Accept").gameObject;

        var boxObj = UI("Box", tg.transform, 0, 0, 10, 10);
        Img("Arrow", boxObj.transform, 0, 0, 100, 12, Color.white);
        var frame = Img("Frame", boxObj.transform, 0, 0, 900, 200, Dark);
        Txt("Text", UI("Inner", frame.transform, 0, 0, 860, 160).transform, 0, 0, 860, 160, "", 40);
        var markers = UI("Markers", tg.transform, 0, 0, 0, 0);
        // Next starts hidden and is handed only to parts 0, 1, 2 and 13 below.
        var next = Off(Btn("Next", tg.transform, 0, -300, 250, 100, () => global::Tutorial.Main.ProgressTutorial()).gameObject);
        // Blocker is an inactive, clear, full-screen hit area; Hole is an inactive, zero-size
        // object.
        var blocker = Off(Img("Blocker", tg.transform, 0, 0, 1920, 1080, Clear, true));
        var hole = Off(UI("Hole", tg.transform, 0, 0, 0, 0));
        var p9 = UI("Pointer9", markers.transform, 0, 0, 10, 10);
        var p10 = UI("Pointer10", markers.transform, 0, 0, 10, 10);

        (string text, GameObject target)[] parts =
        {
            ("Welcome to Principia. Things here move by the forces you write.", panel),
            ("This panel lists the level's variables and their values.", panel),
            ("A formula tells how a variable is computed from others.", panel),
            ("Press New variable, give it a name, choose Vector and accept.", newVar),
            ("Open the Variables tab.", u[2]),
            ("Press F to put it in the formula.", u[34]),
            ("Open the Operators tab.", u[4]),
            ("Press + to add something.", plus),
            ("Open the Numbers tab and type 0.", u[0]),
            ("Open the Functions tab.", u[5]),
            ("Press the vector button to write a vector.", p9),
            ("Open the Variables tab again.", u[2]),
            ("Press m to set the vector's x.", p10),
            ("Fill the last blank (select it, then Set), accept the formula and press play.", accept),
        };
        for (int i = 0; i < parts.Length; i++)
        {
            var bp = UI("Box" + i, markers.transform, 0, 250, 10, 10);
            var tpos = parts[i].target;
            // Other targets get a new marker that copies the target's world position at build
            // time, so the marker does not follow later moves; the two pointer markers are used as
            // they are.
            if (tpos != p9 && tpos != p10)
            {
                tpos = UI("Target" + i, markers.transform, 0, 0, 10, 10);
                tpos.transform.position = parts[i].target.transform.position;
            }
            // Parts 0, 1, 2 and 13 get Next as ButtonRealtime; Catcher is Blocker on part 0, Hole
            // on part 3 and null elsewhere. So part 3, "Press New variable", has Hole and no Next.
            tut.tutorialParts.Add(new TutorialPart
            {
                BoxPosition = bp, TargetPosition = tpos, Desc = parts[i].text,
                ButtonRealtime = i < 3 || i == 13 ? next : null, Catcher = i == 0 ? blocker : i == 3 ? hole : null,
            });
        }
        tut.TutorialObject = boxObj;
        tut.MarkerDump = markers;
        // Thirteen entries in the index order of the comment above; the editor appears twice, at 0
        // and 8.
        one.Important.AddRange(new[] { u[28], u[2], u[34], u[4], plus, u[0], u[3], u[5], u[28], p9, p10, accept, play });

        // what the tutorial unlocks step by step starts locked
        foreach (var g in new[] { u[4], plus, u[3], u[5], vec, accept, u[35].transform.GetChild(0).gameObject })
            g.GetComponent<Button>().interactable = false;
        u[0].GetComponent<InputField>().interactable = false;
        // Tab1 also calls VariablePressed, as a second listener after SetTab(1).
        u[2].GetComponent<Button>().onClick.AddListener(() => one.VariablePressed());
        // This listener is added after Plus's InsertStuff("+") listener, so it comes second in
        // Plus's list.
        plus.GetComponent<Button>().onClick.AddListener(() => global::Tutorial.Main.ProgressTutorial());
    }
}
