/*
 * Hint and FormulaStruct are plain serializable records. A hint holds a title, a description, an
 * open flag, closed and open heights, a linked GameObject and a list of formula entries, and each
 * entry pairs a symbol and formula text with a display color.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Hint
{
    public string Title;
    public string Description;
    public bool Open;
    public GameObject Realtime;
    public float ClosedHeight;
    public float OpenHeight;
    public List<FormulaStruct> Formulas = new List<FormulaStruct>();
    /// <summary>
    /// Every hint starts closed, and the constructor leaves Formulas as its empty initial list.
    /// </summary>
    public Hint(string title, string description, float closedHeight, float openHeight, GameObject realtime)
    {
        Title = title;
        Description = description;
        Open = false;
        ClosedHeight = closedHeight;
        OpenHeight = openHeight;
        Realtime = realtime;
    }
}
[System.Serializable]
public class FormulaStruct
{
    public string Symbol;
    public string Formula;
    public Color FormulaColor;
    public FormulaStruct(string symbol, string formula, Color formulaColor)
    {
        Symbol = symbol;
        Formula = formula;
        FormulaColor = formulaColor;
    }
}
