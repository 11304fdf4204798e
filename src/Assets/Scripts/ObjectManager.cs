using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the level's variables: computes measured and formula values, applies them to bodies while
/// simulating, and builds the variable panel.
/// </summary>
public class ObjectManager : MonoBehaviour
{
    public static ObjectManager Main;
    public List<Variable> Variables = new List<Variable>();
    // [0] variable panel, [1] entry template (inactive, Button, GetChild(0) has a Text, GetChild(1) a Slider), [2] scale bar, [3] scale Text.
    public List<GameObject> UIObjects = new List<GameObject>();
    public bool Simulating;
    public float TimeScale = 1;
    /// <summary>
    /// Empty delegates, so Invoke needs no null check.
    /// </summary>
    public Action OnSimulateAct = delegate { }, OnInstantStopSimulateAct = delegate { };

    List<GameObject> Entries = new List<GameObject>();

    // A value on the evaluation stack: a scalar or a vector.
    struct Quantity
    {
        public bool IsVector;
        public float Scalar;
        public Vector2 Vector;

        public Quantity(float scalar) { IsVector = false; Scalar = scalar; Vector = Vector2.zero; }
        public Quantity(Vector2 vector) { IsVector = true; Scalar = 0; Vector = vector; }
    }

    void Awake()
    {
        Main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        SetupVariables();
    }

    void FixedUpdate()
    {
        if (!Simulating)
        {
            return;
        }
        // Each physics step recomputes formulas with errors unreported. Only formula Force
        // variables are applied as forces here.
        ComputeValues(false);
        HandOnValues();
        foreach (Variable variable in Variables)
        {
            if (variable.Type == Variable.VariableType.Force && variable.IsFormula && !variable.Disabled && variable.PrimaryTarget != null)
            {
                Rigidbody2D body = variable.PrimaryTarget.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    body.AddForce(variable.VectorValue);
                }
            }
        }
    }

    public void Simulate()
    {
        if (Simulating)
        {
            return;
        }
        // Velocity and Mass are applied once, at the start. A second call while running changes
        // nothing.
        ComputeValues(true);
        HandOnValues();
        foreach (Variable variable in Variables)
        {
            Rigidbody2D body = variable.PrimaryTarget != null ? variable.PrimaryTarget.GetComponent<Rigidbody2D>() : null;
            if (body == null)
            {
                continue;
            }
            if (variable.Type == Variable.VariableType.Velocity)
            {
                body.velocity = variable.VectorValue;
            }
            else if (variable.Type == Variable.VariableType.Mass)
            {
                body.mass = variable.Value;
            }
        }
        Simulating = true;
        OnSimulateAct.Invoke();
    }

    public void InstantStopSimulate()
    {
        if (!Simulating)
        {
            return;
        }
        Simulating = false;
        OnInstantStopSimulateAct.Invoke();
        // The stop handlers switch variables back on: show their values again.
        ComputeValues(false);
        HandOnValues();
    }

    public void SetupVariables()
    {
        // Computed before the entries are built, so slider values and texts start current; errors
        // are logged on this pass.
        ComputeValues(true);

        foreach (GameObject entry in Entries)
        {
            Destroy(entry);
        }
        Entries.Clear();

        RectTransform template = UIObjects[1].GetComponent<RectTransform>();
        foreach (Variable variable in Variables)
        {
            // Cleared for every variable, so hidden ones keep no entry from an earlier setup.
            variable.Realtime = null;
            if (variable.Invisable)
            {
                continue;
            }
            GameObject entry = Instantiate(UIObjects[1], UIObjects[0].transform);
            entry.SetActive(true);
            // Entries stack downward by the template's height, counting only visible ones. For
            // example, with height 40 the third entry sits 80 below the template.
            entry.GetComponent<RectTransform>().anchoredPosition = template.anchoredPosition - new Vector2(0, template.sizeDelta.y * Entries.Count);
            if (variable.IsFormula && !variable.Locked)
            {
                entry.GetComponent<Button>().onClick.AddListener(() => EditVariable(variable));
            }
            Slider slider = entry.transform.GetChild(1).GetComponent<Slider>();
            slider.gameObject.SetActive(variable.Slider);
            if (variable.Slider)
            {
                slider.minValue = variable.MinimumValue;
                slider.maxValue = variable.MaximumValue;
                // The value is set before the listener is added, so filling the slider does not
                // call SetSliderValue.
                slider.value = variable.Value;
                slider.onValueChanged.AddListener(value => SetSliderValue(variable, value));
            }
            variable.Realtime = entry;
            Entries.Add(entry);
        }

        HandOnValues();
    }

    // A slider moved: its variable takes the value, and the values computed from it follow.
    void SetSliderValue(Variable variable, float value)
    {
        variable.Value = value;
        ComputeValues(false);
        HandOnValues();
    }

    public void SetScaleDisplay()
    {
        float length = UIObjects[2].GetComponent<RectTransform>().sizeDelta.x * Database.VLToWS();
        UIObjects[3].GetComponent<Text>().text = FormatNumber(length) + " m";
    }

    void EditVariable(Variable variable)
    {
        if (Simulating)
        {
            IssueManager.Main.CreateIssue("You cannot edit a variable while the simulation is running.", 3);
            return;
        }
        FormulaMaker.FM.SetupFormulaDisplay(variable);
        FormulaMaker.FM.UIObjects[28].SetActive(true);
    }

    // Gives the values to the displays in the scene and to the panel entries.
    void HandOnValues()
    {
        foreach (Variable variable in Variables)
        {
            if (variable.DisplayRealtime != null)
            {
                ForceDisplay forceDisplay = variable.DisplayRealtime.GetComponent<ForceDisplay>();
                if (forceDisplay != null)
                {
                    forceDisplay.SetColor(variable.VariableColor);
                    forceDisplay.SetPosition(variable.VectorValue, true);
                }
                LengthDisplay lengthDisplay = variable.DisplayRealtime.GetComponent<LengthDisplay>();
                if (lengthDisplay != null)
                {
                    lengthDisplay.Var = variable;
                    lengthDisplay.SetColor(variable.VariableColor);
                }
            }
            if (variable.Realtime != null)
            {
                variable.Realtime.transform.GetChild(0).GetComponent<Text>().text = EntryText(variable);
            }
        }
    }

    string EntryText(Variable variable)
    {
        if (variable.HideValue)
        {
            return variable.Symbol;
        }
        bool vector = variable.IsVector || variable.Type == Variable.VariableType.Force || variable.Type == Variable.VariableType.Velocity || variable.Type == Variable.VariableType.Displacement;
        if (vector)
        {
            return variable.Symbol + " = (" + FormatNumber(variable.VectorValue.x) + ", " + FormatNumber(variable.VectorValue.y) + ")";
        }
        return variable.Symbol + " = " + FormatNumber(variable.Value);
    }

    static string FormatNumber(float value)
    {
        // At most two decimals, using the current culture's separator: 3.14159 gives "3.14" and
        // 2.5 gives "2.5".
        return value.ToString("0.##");
    }

    void ComputeValues(bool report)
    {
        foreach (Variable variable in Variables)
        {
            // Measured values need both targets; formula variables are filled in the second pass.
            if (variable.IsFormula || variable.Disabled || variable.PrimaryTarget == null || variable.SecondaryTarget == null)
            {
                continue;
            }
            if (variable.Type == Variable.VariableType.Length)
            {
                variable.Value = Vector2.Distance(variable.PrimaryTarget.position, variable.SecondaryTarget.position);
            }
            else if (variable.Type == Variable.VariableType.Displacement)
            {
                // The vector from the primary target to the secondary target.
                variable.VectorValue = variable.SecondaryTarget.position - variable.PrimaryTarget.position;
            }
        }

        // Each formula variable after the variables it is derived from (any left in a loop go in list order).
        List<Variable> pending = Variables.FindAll(x => x.IsFormula && !x.Disabled);
        while (pending.Count > 0)
        {
            // Takes the first formula that uses no other pending symbol, ignoring its own. For
            // example, with A = B*2 and B = 3, B goes first. In a cycle, pending[0] is taken. Each
            // pass removes one, so the loop ends.
            Variable next = pending.Find(x => !x.DerivedFrom.Exists(s => s != x.Symbol && pending.Exists(p => p.Symbol == s))) ?? pending[0];
            pending.Remove(next);
            // An empty formula keeps its previous value.
            if (next.FormulaQueue == null || next.FormulaQueue.Count == 0)
            {
                continue;
            }
            try
            {
                Quantity result = Evaluate(next.FormulaQueue, next);
                if (result.IsVector)
                {
                    next.VectorValue = result.Vector;
                }
                else
                {
                    next.Value = result.Scalar;
                }
            }
            catch (InvalidOperationException e)
            {
                if (report)
                {
                    Debug.Log("The variable " + next.Symbol + " could not be computed: " + e.Message);
                }
            }
        }
    }

    // Reads a postfix queue (ShuntingYardCalculator.GetStandardRPN) without emptying it.
    Quantity Evaluate(Queue<string> formulaQueue, Variable owner)
    {
        if (formulaQueue == null)
        {
            throw new InvalidOperationException("a part of the formula is missing.");
        }
        Stack<Quantity> stack = new Stack<Quantity>();
        // Enumerating a Queue does not dequeue, so the same formula can be evaluated every physics
        // step.
        foreach (string token in formulaQueue)
        {
            switch (token)
            {
                case "+": case "-": case "*": case "/": case "^":
                    // The right operand is on top: "a b -" gives a − b.
                    Quantity b = stack.Pop();
                    Quantity a = stack.Pop();
                    stack.Push(Operate(token, a, b));
                    break;
                case "sin": case "cos": case "tan": case "Sqrt": case "Neg": case "Bracket":
                    stack.Push(Function(token, stack.Pop()));
                    break;
                default:
                    stack.Push(Operand(token, owner));
                    break;
            }
        }
        if (stack.Count != 1)
        {
            throw new InvalidOperationException("the formula is incomplete.");
        }
        return stack.Pop();
    }

    Quantity Operand(string token, Variable owner)
    {
        float number;
        // Numbers are read as FormulaMaker reads them (float.TryParse, current culture).
        if (float.TryParse(token, out number))
        {
            return new Quantity(number);
        }
        // A leading "@" asks for the vector value. "@" followed by a number is a vector literal
        // built from the owner's VectorComponents with that identity; a missing component stays 0.
        bool vectorForm = token.StartsWith("@");
        string symbol = vectorForm ? token.Substring(1) : token;
        if (vectorForm && float.TryParse(symbol, out number))
        {
            // A vector literal: its x and y are the owner's VectorComponents with this identity.
            Vector2 literal = Vector2.zero;
            foreach (VectorVar component in owner.VectorComponents)
            {
                if (component.VectorIdentity == symbol)
                {
                    float value = Scalar(Evaluate(component.FormulaQueue, owner));
                    if (component.Y)
                    {
                        literal.y = value;
                    }
                    else
                    {
                        literal.x = value;
                    }
                }
            }
            return new Quantity(literal);
        }

        string suffix = string.Empty;
        // Reads "S[c]" with a one-character suffix, for example "F[x]" gives symbol F and suffix
        // x. Length > 3 keeps the symbol non-empty.
        if (symbol.Length > 3 && symbol.EndsWith("]") && symbol[symbol.Length - 3] == '[')
        {
            suffix = symbol.Substring(symbol.Length - 2, 1);
            symbol = symbol.Substring(0, symbol.Length - 3);
        }
        Variable source = Variables.Find(x => x.Symbol == symbol);
        if (source == null)
        {
            throw new InvalidOperationException("there is no variable " + symbol + ".");
        }
        // P is N rotated 90° counterclockwise: (1,0) becomes (0,1). A zero vector gives a zero
        // unit vector.
        Vector2 unit = source.VectorValue.normalized;
        switch (suffix)
        {
            case "N": return new Quantity(unit);
            case "P": return new Quantity(new Vector2(-unit.y, unit.x));
            case "M": return new Quantity(source.VectorValue.magnitude);
            case "x": return new Quantity(source.VectorValue.x);
            case "y": return new Quantity(source.VectorValue.y);
            // The first variable with a matching symbol is used.
            default: return vectorForm ? new Quantity(source.VectorValue) : new Quantity(source.Value);
        }
    }

    Quantity Operate(string operation, Quantity a, Quantity b)
    {
        if (!a.IsVector && !b.IsVector)
        {
            switch (operation)
            {
                case "+": return new Quantity(a.Scalar + b.Scalar);
                case "-": return new Quantity(a.Scalar - b.Scalar);
                case "*": return new Quantity(a.Scalar * b.Scalar);
                // Float division by zero gives infinity or NaN, not an exception.
                case "/": return new Quantity(a.Scalar / b.Scalar);
                // Any other operator here is "^".
                default: return new Quantity(Mathf.Pow(a.Scalar, b.Scalar));
            }
        }
        // Two vectors take only + and −. Mixed operands allow * in either order and / only as
        // vector by scalar; anything else throws below.
        if (a.IsVector && b.IsVector)
        {
            if (operation == "+")
            {
                return new Quantity(a.Vector + b.Vector);
            }
            if (operation == "-")
            {
                return new Quantity(a.Vector - b.Vector);
            }
        }
        else if (operation == "*")
        {
            return new Quantity(a.IsVector ? a.Vector * b.Scalar : b.Vector * a.Scalar);
        }
        else if (operation == "/" && a.IsVector)
        {
            return new Quantity(a.Vector / b.Scalar);
        }
        throw new InvalidOperationException("\"" + operation + "\" cannot join these scalars and vectors.");
    }

    Quantity Function(string name, Quantity argument)
    {
        switch (name)
        {
            case "Bracket":
                return argument;
            case "Neg":
                return argument.IsVector ? new Quantity(-argument.Vector) : new Quantity(-argument.Scalar);
            case "Sqrt":
                // A negative argument gives NaN.
                return new Quantity(Mathf.Sqrt(Scalar(argument)));
        }
        // sin, cos and tan take degrees.
        float radians = Scalar(argument) * Mathf.Deg2Rad;
        return new Quantity(name == "sin" ? Mathf.Sin(radians) : name == "cos" ? Mathf.Cos(radians) : Mathf.Tan(radians));
    }

    static float Scalar(Quantity quantity)
    {
        if (quantity.IsVector)
        {
            throw new InvalidOperationException("a vector stands where a scalar is needed.");
        }
        return quantity.Scalar;
    }
}
