/*
 * Drives the formula maker through a scripted Player: each test loads a fresh level with
 * Game.Level, sends click, type and slide commands by UI path, and advances frames so dialogs,
 * timed messages and tab moves can finish. It then checks the edited variable's token list, the
 * cursor index, the drawn text, the issue message and the level's variable list. The static
 * helpers read shared singletons (FormulaMaker.FM, ObjectManager.Main, IssueManager.Main), so
 * every check depends on Game.Level having set them up again. Keys turns a space-separated script
 * into clicks, and NoErrors ends each test by failing on any host error or logged exception.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FormulaTests
{
    static FormulaMaker FM => FormulaMaker.FM;
    /// <summary>
    /// The variable the formula maker is editing, read fresh on each access, so it follows
    /// whichever variable the dialog or editor is working on.
    /// </summary>
    static Variable Ed => FM.EditingVar;
    static List<Variable> Vars => ObjectManager.Main.Variables;
    static GameObject Dialog => Host.Find("Canvas/FormulaMaker/CreateVar");
    static GameObject Editor => Host.Find("Canvas/FormulaMaker/Editor");
    /// <summary>
    /// Returns the message text only while the first issue UI object is active and null otherwise,
    /// so Assert.Null(Issue) means the message has hidden.
    /// </summary>
    static string Issue => IssueManager.Main.UIObjects[0].activeSelf ? IssueManager.Main.UIObjects[1].GetComponent<Text>().text : null;
    /// <summary>
    /// Joins tokens with single spaces, so a token list compares as a string such as "3 + m".
    /// </summary>
    static string J(IEnumerable<string> f) => string.Join(" ", f);
    /// <summary>
    /// Texts of every Text component under formula maker UI object 41, in hierarchy order; for m_1
    /// this gives "m 1".
    /// </summary>
    static string Drawn => J(FM.UIObjects[41].GetComponentsInChildren<Text>().Select(t => t.text));

    static void NoErrors()
    {
        Assert.Empty(Host.Errors);
        Assert.DoesNotContain("EXCEPTION", Game.Log.ToString());
    }

    /// <summary>
    /// Opens the create dialog, waits 40 frames for it, names the variable, picks Vector if asked,
    /// accepts and waits 30 frames for the editor. It returns the same player so calls can chain.
    /// </summary>
    static Player NewVar(Player p, string name, bool vector = false)
    {
        p.Do("click Canvas/NewVar");
        p.Frames(40);
        p.Do("type CreateVar/Name " + name);
        if (vector) p.Do("click CreateVar/Vector");
        p.Do("click CreateVar/Accept");
        p.Frames(30);
        return p;
    }

    static void Keys(Player p, string keys)
    {
        // A token "#n" types n into the number box and presses Set; "#" alone sets an empty
        // number. A token starting with a digit clicks that VarBar button; anything else is
        // clicked as a path. An empty token, from a double space, would throw on k[0].
        foreach (string k in keys.Split(' '))
            if (k[0] == '#') { p.Do("type Nums/Number " + k.Substring(1)); p.Do("click Nums/Set"); }
            else p.Do("click " + (char.IsDigit(k[0]) ? "VarBar/VarButton[" + k + "]/Button" : k));
    }

    // The dialog makes a scalar m with subscript 1; Vector clears and locks the subscript.
    [Fact]
    public void CreateVariable()
    {
        Player p = Game.Level();
        p.Do("click Canvas/NewVar");
        p.Frames(40);
        Assert.True(Dialog.activeSelf);
        InputField sub = p.Find("CreateVar/Subscript").GetComponent<InputField>();
        p.Do("type CreateVar/Name m");
        p.Do("type CreateVar/Subscript 1");
        // Vector empties and disables the subscript box, so the 1 typed before is lost and must be
        // typed again after Scalar.
        p.Do("click CreateVar/Vector");
        Assert.True(Ed.IsVector);
        Assert.Equal("", sub.text);
        Assert.False(sub.interactable);
        p.Do("click CreateVar/Scalar");
        p.Do("type CreateVar/Subscript 1");
        p.Do("click CreateVar/Accept");
        p.Frames(30);
        Assert.False(Dialog.activeSelf);
        Assert.True(Editor.activeSelf);
        // The symbol joins name and subscript with an underscore, while the editor draws them as
        // two texts.
        Assert.Equal("m_1", Ed.Symbol);
        Assert.False(Ed.IsVector);
        Assert.Equal("m 1", Drawn);
        NoErrors();
    }

    // Number, variable, operator, function, Undo, Redo, a cover moving the cursor, tabs.
    [Fact]
    public void EditFormula()
    {
        Player p = NewVar(Game.Level(), "X");
        // Button 4 inserts m, and a function after a term adds "* ( sin ( ? ) )". Cursor 7 is the
        // ? blank: 3=0, +=1, m=2, *=3, (=4, sin=5, (=6, ?=7.
        Keys(p, "#3 Ops/Plus 4 Functions/Sin");
        Assert.Equal("3 + m * ( sin ( ? ) )", J(Ed.Formula));
        Assert.Equal(7, FM.CursorIndex);
        Assert.Contains("sin", Drawn);
        // One Undo removes the whole function insertion, including the multiplication it brought.
        p.Do("click Undo");
        Assert.Equal("3 + m", J(Ed.Formula));
        Assert.DoesNotContain("sin", Drawn);
        p.Do("click Redo");
        Assert.Equal("3 + m * ( sin ( ? ) )", J(Ed.Formula));
        Assert.Contains("sin", Drawn);
        // Covering the equals display and picking m puts "m *" in front of the existing formula
        // and leaves the cursor at index 1.
        Keys(p, "Display/Equals/Cover 4");
        Assert.Equal("m * 3 + m * ( sin ( ? ) )", J(Ed.Formula));
        Assert.Equal(1, FM.CursorIndex);
        RectTransform pad = p.Find("Editor/Keypad").GetComponent<RectTransform>(), pages = p.Find("Keypad/Pages").GetComponent<RectTransform>();
        // Tab2 then Tab4 slides the pages to x -5760 and drops the keypad to y -260 after 20
        // frames. Clicking Tab4 again raises it back to 0.
        Keys(p, "Editor/Tab2 Editor/Tab4");
        p.Frames(20);
        Assert.Equal(new Vector2(-5760, -260), new Vector2(pages.anchoredPosition.x, pad.anchoredPosition.y));
        p.Do("click Editor/Tab4");
        p.Frames(20);
        Assert.Equal(0, pad.anchoredPosition.y);
        NoErrors();
    }

    // Cancel adds nothing; Accept stores a vector G = F + (m, 2) with its parts, sources and postfix queue;
    // Y = a comes directly from a alone, and through a from F and m.
    [Fact]
    public void AcceptOrCancelFormula()
    {
        Player p = NewVar(Game.Level(), "X");
        Keys(p, "#3 Editor/Cancel");
        p.Frames(60);
        Assert.False(Editor.activeSelf);
        // Nothing was added: 9 is the level's own variable count, which DialogRefusals and
        // EditorRefusals also expect.
        Assert.Equal(9, Vars.Count);
        NewVar(p, "G", true);
        // Button 1 is F, and Funcs/Vector inserts a vector literal. Button 7 (m) fills its first
        // part; the second is reached through the display path, covered and set to 2.
        Keys(p, "1 Ops/Plus Funcs/Vector 7 Display/Empty[1]/Empty[0]/Empty[1]/Cover #2 Editor/Accept");
        p.Frames(40);
        Assert.False(Editor.activeSelf);
        Variable g = Vars.Last();
        Assert.Equal("G", g.Symbol);
        Assert.True(g.IsFormula && g.IsVector);
        // Vector operands are written with @, and the literal is stored as @100 with its parts
        // kept in VectorComponents.
        Assert.Equal("@F + @100", J(g.Formula));
        Assert.Equal("100 False m m; 100 True 2 2", string.Join("; ", g.VectorComponents.Select(c => c.VectorIdentity + " " + c.Y + " " + J(c.Formula) + " " + J(c.FormulaQueue))));
        // DerivedFrom lists plain symbols, while DirectlyFrom keeps @ on vector references and
        // includes only what the formula names.
        Assert.Equal("F m", J(g.DerivedFrom));
        Assert.Equal("@F m", J(g.DirectlyFrom));
        Assert.Equal("@F @100 +", J(g.FormulaQueue));
        // F (20, 0) plus (m, 2) with m = 2 gives (22, 2).
        Assert.Equal(new Vector2(22, 2), g.VectorValue);
        p.Frames(30);
        // Button 6 is a; DerivedFrom adds F and m because a itself derives from them.
        Keys(NewVar(p, "Y"), "6 Editor/Accept");
        p.Frames(40);
        Assert.Equal("a", J(Vars.Last().DirectlyFrom));
        Assert.Equal("a F m", J(Vars.Last().DerivedFrom));
        NoErrors();
    }

    // A message shows for its seconds, then hides; a new one replaces it and its time starts over.
    [Fact]
    public void Messages()
    {
        Player p = Game.Level();
        p.Do("click Canvas/NewVar");
        p.Frames(40);
        p.Do("click CreateVar/Accept");
        // The message is readable at once after the click, without waiting frames.
        Assert.Equal("The variable must have a name.", Issue);
        p.Frames(60);
        p.Do("type CreateVar/Name sin");
        p.Do("click CreateVar/Accept");
        Assert.Equal("There is a function with this name.", Issue);
        // The second message came 60 frames after the first and is still shown 170 frames after it
        // appeared, then gone 15 frames later. Its own time counts, not the first one's.
        p.Frames(170);
        Assert.Equal("There is a function with this name.", Issue);
        p.Frames(15);
        Assert.Null(Issue);
        NoErrors();
        // Each shown message is also logged once as an "ISSUE:" line.
        Assert.Equal(new[] { "ISSUE: The variable must have a name.", "ISSUE: There is a function with this name." }, Game.Log.ToString().Split('\n').Where(l => l.StartsWith("ISSUE")).Select(l => l.Trim()));
    }

    // A slider: Max below Min pulls Min down; accepting adds k from 1 to 3 at 2 without the editor.
    // Its panel entry alone shows a slider; sliding sets k within its bounds and q = k + m follows.
    [Fact]
    public void SliderVariable()
    {
        Player p = Game.Level();
        p.Do("click Canvas/NewVar");
        p.Frames(40);
        p.Do("click CreateVar/Vector");
        // Slider turns the variable back to scalar and disables the Vector button.
        p.Do("click CreateVar/Slider");
        Assert.False(Ed.IsVector);
        Assert.False(p.Find("CreateVar/Vector").GetComponent<Button>().interactable);
        // Max 1 is below Min 3, so Min is pulled down to 1; Max 3 is typed afterwards, giving the
        // range 1 to 3.
        foreach (string c in new[] { "Name k", "Min 3", "Max 1" }) p.Do("type CreateVar/" + c);
        Assert.Equal("1", p.Find("CreateVar/Min").GetComponent<InputField>().text);
        p.Do("type CreateVar/Max 3");
        p.Do("click CreateVar/Accept");
        p.Frames(40);
        Variable k = Vars.Last();
        // k starts at 2, midway between 1 and 3 here, and accepting a slider does not open the
        // editor.
        Assert.Equal(("k", true, 1f, 3f, 2f), (k.Symbol, k.Slider, k.MinimumValue, k.MaximumValue, k.Value));
        Assert.False(Dialog.activeSelf || Editor.activeSelf);
        NewVar(p, "q");
        // Button 10 is the new k and button 4 is m, so q = k + m.
        Keys(p, "10 Ops/Plus 4");
        p.Do("click Editor/Accept");
        p.Frames(40);
        string Entry(int i) => p.Find("Canvas/Panel/Entry[" + i + "]/Text").GetComponent<Text>().text;
        Assert.Equal(new[] { false, false, true, false }, new[] { 0, 3, 8, 9 }.Select(i => p.Find("Canvas/Panel/Entry[" + i + "]/Slider").activeSelf));
        // Sliding to 2.5 sets k and recomputes q: 2.5 + 2 = 4.5.
        p.Do("slide Entry[8]/Slider 2.5");
        Assert.Equal(("k = 2.5", "q = 4.5"), (Entry(8), Entry(9)));
        // 9 is past Max, so k is held at 3 and q becomes 3 + 2 = 5.
        p.Do("slide Entry[8]/Slider 9");
        Assert.Equal(("k = 3", "q = 5", 3f), (Entry(8), Entry(9), k.Value));
        NoErrors();
    }

    // Postfix order: ^ tightest and to the right, then * /, then + -; brackets dropped; a leading - is Neg; IDs are indices.
    [Theory]
    [InlineData("a + b * c ^ d - e", "a0 b2 c4 d6 ^5 *3 +1 e8 -7")]
    [InlineData("a - b - c", "a0 b2 -1 c4 -3")]
    [InlineData("a / b * c", "a0 b2 /1 c4 *3")]
    [InlineData("a ^ ( b ) ^ ( c )", "a0 b3 c7 ^5 ^1")]
    [InlineData("( ( a ) / ( b + c ) )", "a2 b6 c8 +7 /4")]
    [InlineData("- a ^ ( b ) * c", "a1 b4 ^2 Neg0 c7 *6")]
    [InlineData("a * ( sin ( - b + c ) )", "a0 b6 Neg5 c8 +7 sin3 *1")]
    public void GetRPN_Order(string formula, string postfix)
    {
        // Tokens come from splitting on spaces, so each ID is the token's index in this array;
        // brackets use indices but never appear in the output.
        string[] t = formula.Split(' ');
        // "a - b - c" gives a0 b2 -1 c4 -3: the first minus is emitted before c is read, which
        // makes minus left-associative.
        Assert.Equal(postfix, J(ShuntingYardCalculator.GetRPN(t).Select(x => x.Content + x.ID)));
        // The standard form must equal the same sequence without IDs. The regex strips every
        // digit, so token contents in this data must contain none.
        Assert.Equal(System.Text.RegularExpressions.Regex.Replace(postfix, "[0-9]", ""), J(ShuntingYardCalculator.GetStandardRPN(t)));
    }

    // Dialog refusals: each shows its message, and nothing is added or opened.
    [Theory]
    [InlineData(false, "", "", "The variable must have a name.")]
    [InlineData(false, "sin", "", "There is a function with this name.")]
    [InlineData(false, "12", "", "The variable name must contain letters.")]
    [InlineData(false, "F", "", "There is already a variable with this name.")]
    [InlineData(false, "k", "Slider;Max 3", "The minimum value has not been set.")]
    [InlineData(false, "k", "Slider;Min 1", "The maximum value has not been set.")]
    [InlineData(true, "k", "", "You cannot create a variable while the simulation is running.")]
    public void DialogRefusals(bool simulating, string name, string more, string message)
    {
        Player p = Game.Level();
        // Play starts the simulation before the dialog is asked for.
        if (simulating) p.Do("click Canvas/Play");
        p.Do("click Canvas/NewVar");
        p.Frames(40);
        p.Do("type CreateVar/Name " + name);
        // Entries of more are split on ";"; one with a space is typed into that field, otherwise
        // that button is clicked.
        foreach (string c in more.Split(';', System.StringSplitOptions.RemoveEmptyEntries))
            p.Do((c.Contains(' ') ? "type CreateVar/" : "click CreateVar/") + c);
        p.Do("click CreateVar/Accept");
        Assert.Equal(message, Issue);
        p.Frames(40);
        // While simulating the dialog never opens, while any other refusal keeps it open.
        Assert.Equal(!simulating, Dialog.activeSelf);
        Assert.False(Editor.activeSelf);
        Assert.Equal(9, Vars.Count);
        NoErrors();
    }

    // Editor refusals (number box, a vector in a scalar, AcceptFormula's blanks and vector errors) leave the formula and variables as they were.
    [Theory]
    [InlineData(false, "#", "A value must be choosen.")]
    [InlineData(false, "#3 Display/Equals/Cover #4", "To avoid confusion between extra digits or a number multiplication this cannot be done. Remove number from term to enter a new one.")]
    [InlineData(false, "4 #5", "The number must come first.")]
    [InlineData(false, "4 Funcs/Vector", "Only the magnitude or a component of a vector can be used in the formula of a scalar.")]
    [InlineData(false, "4 Ops/Plus Editor/Accept", "All blanks must be filled.")]
    [InlineData(true, "1 3 Editor/Accept", "A vector is being multiplied by another vector which is unsupported in this system.")]
    [InlineData(true, "#3 Editor/Accept", "This formula consists of only scalars while the variable G is a vector.")]
    [InlineData(true, "1 Ops/Plus #3 Editor/Accept", "A scalar cannot be directly added to a vector.")]
    [InlineData(true, "1 Ops/Power #3 Editor/Accept", "Vectors cannot have powers.")]
    public void EditorRefusals(bool vector, string keys, string message)
    {
        Player p = NewVar(Game.Level(), "G", vector);
        // last is the start of the final key, or 0 when there is no space. Everything before it is
        // set-up, so before holds the formula just ahead of the refused key; "4 Ops/Plus
        // Editor/Accept" sets up "4 Ops/Plus" and refuses Editor/Accept.
        int last = keys.LastIndexOf(' ') + 1;
        if (last > 0) Keys(p, keys.Substring(0, last - 1));
        string before = J(Ed.Formula);
        Keys(p, keys.Substring(last));
        Assert.Equal(message, Issue);
        Assert.Equal(before, J(Ed.Formula));
        p.Frames(40);
        Assert.True(Editor.activeSelf);
        Assert.Equal(9, Vars.Count);
        NoErrors();
    }

    // Backspace removes a number, a function, an empty fraction and an empty power.
    [Theory]
    [InlineData("#3 Ops/Minus #4", "3 - 4", "3 - ?", 2)]
    [InlineData("4 Functions/Sqrt", "m * ( Sqrt ( ? ) )", "m", 1)]
    [InlineData("#3 Ops/Divide Del", "( ( ? ) / ( ? ) )", "", 0)]
    [InlineData("#3 Ops/Power #2 Del", "3 ^ ( ? )", "3", 1)]
    public void BackspaceCases(string keys, string before, string after, int cursor)
    {
        Player p = NewVar(Game.Level(), "X");
        // Where keys end in Del, that first Del removes the last number and leaves its blank. The
        // Del below then removes the empty fraction or power itself.
        Keys(p, keys);
        Assert.Equal(before, J(Ed.Formula));
        p.Do("click Del");
        Assert.Equal(after, J(Ed.Formula));
        Assert.Equal(cursor, FM.CursorIndex);
        NoErrors();
    }
}
