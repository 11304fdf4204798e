/*
 * Checks the level scene's variables, panel, overlays and simulation through ObjectManager.Main,
 * with the level's values F = (20, 0), v = (2, 0), m = 2, a = 10 and f = (-1, 0). Some tests click
 * through a Player; others change or replace OM.Variables directly and call SetupVariables, which
 * recomputes values and refreshes panel entries and overlays. Formula builds a constant variable
 * from a space-separated formula, filling its postfix queue with GetStandardRPN and its
 * DerivedFrom list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    static ObjectManager OM => ObjectManager.Main;
    /// <summary>
    /// First variable with that symbol, or null if there is none.
    /// </summary>
    static Variable V(string s) => OM.Variables.Find(x => x.Symbol == s);
    static string Entry(Player p, int k) => p.Find("Canvas/Panel/Entry[" + k + "]").transform.GetChild(0).GetComponent<Text>().text;
    static Queue<string> Q(string f) => ShuntingYardCalculator.GetStandardRPN(f.Split(' '));
    static Rigidbody2D Box => Host.Find("Box").GetComponent<Rigidbody2D>();

    /// <summary>
    /// Only the token list, queue and DerivedFrom are set; VectorComponents starts empty and can be
    /// replaced afterwards.
    /// </summary>
    static Variable Formula(string s, string f, bool vector, params string[] from) =>
        new Variable(s, Variable.VariableType.Constant, f.Split(' ').ToList(), new List<VectorVar>(), false, vector, Vector2.zero, false, false, false, "")
            { FormulaQueue = Q(f), DerivedFrom = from.ToList() };

    // The panel lists computed values; an entry reopens the editor and accepting updates that variable.
    [Fact]
    public void VariableValues()
    {
        Player p = Game.Level();
        Assert.Equal(new[] { "F = (20, 0)", "v = (2, 0)", "d", "m = 2", "L = 18", "a = 10", "f = (-1, 0)", "T = 24" }, Enumerable.Range(0, 8).Select(k => Entry(p, k)));
        Assert.Null(p.Find("Canvas/Panel/Entry[8]"));
        GameObject editor = Host.Find("Canvas/FormulaMaker/Editor");
        // The a entry does not open the editor, while the F entry does after 40 frames.
        p.Do("click Canvas/Panel/Entry[5]");
        Assert.False(editor.activeSelf);
        p.Do("click Canvas/Panel/Entry[0]");
        p.Frames(40);
        Assert.True(editor.activeSelf);
        Assert.Equal("F", FormulaMaker.FM.EditingVar.Symbol);
        Assert.Equal("20", string.Join(" ", FormulaMaker.FM.EditingVar.VectorComponents[0].Formula));
        // Covers a spot in F's first part, adds "+ 5" through the operator and number tabs, then
        // accepts, so that part becomes 20 + 5.
        foreach (string c in new[] { "click Display/Empty[1]/Empty[0]/Cover[1]", "click Editor/Tab3", "click Ops/Plus", "click Editor/Tab2", "type Nums/Number 5", "click Nums/Set", "click Editor/Accept" })
            p.Do(c);
        p.Frames(60);
        Assert.False(editor.activeSelf);
        Assert.Equal(9, OM.Variables.Count);
        Assert.Equal(new Vector2(25, 0), V("F").VectorValue);
        Assert.Equal("F = (25, 0)", Entry(p, 0));
        // a follows the edited F: 25 / 2 = 12.5.
        Assert.Equal("a = 12.5", Entry(p, 5));
        Assert.Empty(Host.Errors);
    }

    // Play gives velocity and mass, the forces push the box; stop brings it back.
    [Fact]
    public void SimulateAndStop()
    {
        Player p = Game.Level();
        p.Do("click Canvas/Play");
        Assert.True(OM.Simulating);
        // The box's mass is taken from m = 2 on Play.
        Assert.Equal(2, Box.mass);
        p.Frames(29);
        // Starting from v's x of 2, the net force (20 - 1) / 2 gives 9.5, so 29 frames must fall
        // between 0.5 and 0.7 of acceleration time.
        Assert.InRange(Box.velocity.x, 2 + 9.5f * 0.5f, 2 + 9.5f * 0.7f);
        Assert.True(Box.position.x > -6);
        p.Do("click Canvas/Stop");
        p.Frames(30);
        Assert.False(OM.Simulating);
        // Stop puts the box back at (-8, 0, 0) and clears its velocity.
        Assert.Equal(new Vector3(-8, 0, 0), Box.transform.position);
        Assert.Equal(Vector2.zero, Box.velocity);
        Assert.Empty(Host.Errors);
    }

    // Sticky, DisableVariable, DisableWhen and Orbital3 during a run and after stop.
    [Fact]
    public void Simulation_LevelScripts()
    {
        Player p = Game.Level();
        // Sets the box's DisableWhen threshold to 3 and doubles the time scale before Play.
        Host.Find("Box").GetComponent<DisableWhen>().MinimumMagnitude = 3;
        OM.TimeScale = 2;
        p.Do("click Canvas/Play");
        p.Frames(10);
        // Within 10 frames f is disabled and its value zeroed.
        Assert.True(V("f").Disabled);
        Assert.Equal(Vector2.zero, V("f").VectorValue);
        Transform earth = Host.Find("Earth").transform;
        float z = earth.eulerAngles.z;
        p.Frames(60);
        // Earth turns about 30 degrees, within 0.7, over 60 frames.
        Assert.InRange(earth.eulerAngles.z - z, 30 - 0.7f, 30 + 0.7f);
        p.Frames(200);
        // After 200 more frames the box is kinematic near x = 9, and F is disabled, no longer a
        // formula and zeroed.
        Assert.Equal(RigidbodyType2D.Kinematic, Box.bodyType);
        Assert.InRange(Box.position.x, 8.5f, 9.5f);
        Assert.True(V("F").Disabled && !V("F").IsFormula);
        Assert.Equal(Vector2.zero, V("F").VectorValue);
        p.Do("click Canvas/Stop");
        p.Frames(30);
        // Stop restores the body type, F's formula and both enabled flags, and F's entry shows
        // (20, 0) again.
        Assert.Equal(RigidbodyType2D.Dynamic, Box.bodyType);
        Assert.True(V("F").IsFormula && !V("F").Disabled && !V("f").Disabled);
        Assert.Equal("F = (20, 0)", Entry(p, 0));
        z = earth.eulerAngles.z;
        p.Frames(10);
        // Once stopped, Earth no longer turns.
        Assert.Equal(z, earth.eulerAngles.z);
    }

    // Each token form and operation, computed after the variables it derives from.
    [Theory]
    [InlineData("A[M] + m * 3 - 4 / m", false, 9, 0)]
    [InlineData("A[x] ^ ( m ) - A[y]", false, 5, 0)]
    [InlineData("( sin ( 30 ) ) + ( cos ( 60 ) ) * ( tan ( 45 ) )", false, 1, 0)]
    [InlineData("( Sqrt ( 16 ) ) * ( Bracket ( - m + 1 ) )", false, -4, 0)]
    [InlineData("@A + 5 * @A[N] - @A[P] * m", true, 7.6f, 6.8f)]
    [InlineData("( ( @A ) / ( m ) ) - @A", true, -1.5f, -2)]
    [InlineData("- @A", true, -3, -4)]
    public void Values_TokenForms(string f, bool vector, float x, float y)
    {
        Game.Level();
        // A is a vector with parts 3 and m * 2; with m = 2 it is (3, 4), magnitude 5.
        var a = Formula("A", "@100", true);
        // The parts have null formulas and only queues, yet the expected values still come out, so
        // evaluation here runs from the queues.
        a.VectorComponents = new List<VectorVar> { new VectorVar("100", false, null, Q("3"), 0, 0, null), new VectorVar("100", true, null, Q("m * 2"), 0, 0, null) };
        // X is listed before A and m, so list order is not the order of computing.
        OM.Variables = new List<Variable> { Formula("X", f, vector, "A", "m"), a, new Variable("m", Variable.VariableType.Mass, 2, 0, 0, Vector2.zero, false, false, false, "") };
        OM.SetupVariables();
        Variable v = V("X");
        // Examples with A = (3, 4), m = 2: 5 + 6 - 4/2 = 9; 3^2 - 4 = 5; @A + 5 * (0.6, 0.8) -
        // (-0.8, 0.6) * 2 = (7.6, 6.8). Matching is to 3 decimals.
        Assert.Equal(x, vector ? v.VectorValue.x : v.Value, 3);
        // For scalar rows the vector y is also checked and expected to be 0.
        Assert.Equal(y, v.VectorValue.y, 3);
        Assert.Empty(Host.Errors);
    }

    // Length and Displacement from targets; disabled, non-formula and failing variables keep their values.
    [Fact]
    public void Values_MeasuredKeptAndRefused()
    {
        Player p = Game.Level();
        // With the box at (-8, 0), the flag at (0, 5) gives d = (8, 5), and the wall at y -6 gives
        // L = 6.
        Host.Find("Flag").transform.position = new Vector3(0, 5, 0);
        Host.Find("Wall").transform.position = new Vector3(-8, -6, 0);
        V("F").Disabled = true;
        V("F").VectorValue = new Vector2(7, 7);
        V("v").IsFormula = false;
        V("v").VectorValue = new Vector2(1, 1);
        // b adds the scalar m to the vector F, so its computation fails.
        OM.Variables.Add(Formula("b", "@F + m", true, "F", "m"));
        OM.SetupVariables();
        Assert.Equal(6, V("L").Value);
        Assert.Equal(new Vector2(8, 5), V("d").VectorValue);
        Assert.Equal(new Vector2(7, 7), V("F").VectorValue);
        Assert.Equal(new Vector2(1, 1), V("v").VectorValue);
        // The failing b is left at zero and a "could not be computed" line is logged.
        Assert.Equal(Vector2.zero, V("b").VectorValue);
        Assert.Contains("The variable b could not be computed", Game.Log.ToString());
        p.Do("click Canvas/Play");
        p.Frames(5);
        // The box starts with the kept v of (1, 1): y stays 1 and x is just under 1 after 5
        // frames.
        Assert.Equal(1, Box.velocity.y);
        Assert.InRange(Box.velocity.x, 0.9f, 1);
        Assert.Equal(new Vector2(7, 7), V("F").VectorValue);
    }

    // Start and stop raise their actions once; the overlays take their variables' values and colours.
    [Fact]
    public void Simulation_HandOffs()
    {
        Player p = Game.Level();
        int starts = 0, stops = 0;
        OM.OnSimulateAct += () => starts++;
        OM.OnInstantStopSimulateAct += () => stops++;
        GameObject arrow = Host.Find("Canvas/Overlays/F Arrow"), bar = Host.Find("Canvas/Overlays/L Bar");
        // F's arrow is 200 wide at x 20; with its first part's queue changed to 40 it becomes 400.
        Assert.Equal(200, arrow.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(Color.red, arrow.transform.GetChild(1).GetComponent<Image>().color);
        V("F").VectorComponents[0].FormulaQueue = Q("40");
        V("F").VariableColor = Color.blue;
        V("L").VariableColor = Color.green;
        // The bar's Var is cleared here so the check below shows that SetupVariables sets it to L
        // again.
        bar.GetComponent<LengthDisplay>().Var = null;
        OM.SetupVariables();
        Assert.Equal(400, arrow.GetComponent<RectTransform>().sizeDelta.x);
        Assert.Equal(Color.blue, arrow.GetComponent<Image>().color);
        Assert.Same(V("L"), bar.GetComponent<LengthDisplay>().Var);
        Assert.Equal(Color.green, bar.transform.Find("Bar").GetComponent<Image>().color);
        p.Do("click Canvas/Play");
        // The second Play is ignored, as is the second Stop below, so each action is counted once.
        p.Do("click Canvas/Play");
        // While running, clicking an entry logs a refusal and does not open the editor.
        p.Do("click Canvas/Panel/Entry[0]");
        Assert.Contains("ISSUE: You cannot edit a variable while the simulation is running.", Game.Log.ToString());
        Assert.False(Host.Find("Canvas/FormulaMaker/Editor").activeSelf);
        p.Do("click Canvas/Stop");
        p.Do("click Canvas/Stop");
        Assert.Equal((1, 1), (starts, stops));
        Assert.Empty(Host.Errors);
    }
}
