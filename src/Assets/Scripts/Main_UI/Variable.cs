/*
 * Variable is a serializable record for one quantity. It is either a plain number with a minimum
 * and maximum or a formula held as a list of strings, optionally with vector components, and it
 * also carries display flags, two targets, a unit string, a color and linked GameObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Variable
{
    public string Symbol;
    public VariableType Type;
    public enum VariableType
    {
        Length,
        Force,
        Velocity,
        Mass,
        Constant,
        Displacement
    }
    public List<string> Formula = new List<string>();
    public bool IsFormula;
    public bool ConstantFormula;
    public bool IsVector;
    public List<VectorVar> VectorComponents = new List<VectorVar>();
    public Queue<string> FormulaQueue = new Queue<string>();
    public float Value;
    public float MinimumValue;
    public float MaximumValue;
    public Transform PrimaryTarget;
    public Transform SecondaryTarget;
    public Vector2 VectorValue;
    public bool Slider;
    public bool Locked;
    public bool HideValue;
    public bool Invisable;
    public string Properties;
    public string SIUnit = string.Empty;
    public List<string> DerivedFrom = new List<string>();
    public List<string> DirectlyFrom = new List<string>();
    public bool Updated;
    public bool Disabled;
    public Color VariableColor;
    public GameObject Realtime;
    public GameObject DisplayRealtime;
    /// <summary>
    /// Builds a plain-value variable with IsFormula, ConstantFormula and IsVector false, and
    /// Formula and VectorComponents keep their empty initial lists. Neither constructor sets
    /// HideValue, SIUnit, the color or the dependency lists.
    /// </summary>
    public Variable(string symbol, Variable.VariableType type, float value, float minimumvalue, float maximumvalue, Vector2 vectorValue, bool slider, bool locked, bool invisable, string properties)
    {
        Symbol = symbol;
        Type = type;
        IsFormula = false;
        ConstantFormula = false;
        IsVector = false;
        Value = value;
        MinimumValue = minimumvalue;
        MaximumValue = maximumvalue;
        VectorValue = vectorValue;
        Slider = slider;
        Locked = locked;
        Invisable = invisable;
        Properties = properties;
    }
    /// <summary>
    /// Builds a formula variable: IsFormula is true, Value and both limits start at 0, and the
    /// passed lists are stored by reference rather than copied.
    /// </summary>
    public Variable(string symbol, Variable.VariableType type, List<string> formula, List<VectorVar> vectorComponents, bool constantFormula, bool isVector, Vector2 vectorValue, bool slider, bool locked, bool invisable, string properties)
    {
        Symbol = symbol;
        Type = type;
        Formula = formula;
        VectorComponents = vectorComponents;
        IsFormula = true;
        ConstantFormula = constantFormula;
        IsVector = isVector;
        Value = 0;
        MinimumValue = 0;
        MaximumValue = 0;
        VectorValue = vectorValue;
        Slider = slider;
        Locked = locked;
        Invisable = invisable;
        Properties = properties;
    }
    /// <summary>
    /// Leaves every field at its default or initializer value.
    /// </summary>
    public Variable()
    {

    }
}
