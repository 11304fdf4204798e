/*
 * Serializable holders for formula data: VectorVar is one vector component's formula and sizes
 * plus a live Realtime GameObject, VectorVarSerial carries the same fields without that object,
 * and FormulaSave bundles a formula list, its components and a cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

[Serializable]
public class VectorVar
{
    public string VectorIdentity;
    public bool Y;
    public List<string> Formula = new List<string>();
    public Queue<string> FormulaQueue = new Queue<string>();
    public float SizeDeltaX;
    public float SizeDeltaY;
    public GameObject Realtime;

    public VectorVar(string vectorIdentity, bool y, List<string> formula, Queue<string> formulaQueue, float sizedeltax, float sizedeltay, GameObject realtime)
    {
        VectorIdentity = vectorIdentity;
        Y = y;
        // The list and queue are stored by reference, so later changes made through the caller's
        // references show here too.
        Formula = formula;
        FormulaQueue = formulaQueue;
        SizeDeltaX = sizedeltax;
        SizeDeltaY = sizedeltay;
        Realtime = realtime;
    }
}
/// <summary>
/// Mirrors VectorVar without Realtime, so it holds only plain data.
/// </summary>
[Serializable]
public class VectorVarSerial
{
    public string VectorIdentity;
    public bool Y;
    public List<string> Formula = new List<string>();
    public Queue<string> FormulaQueue = new Queue<string>();
    public float SizeDeltaX;
    public float SizeDeltaY;

    public VectorVarSerial(string vectorIdentity, bool y, List<string> formula, Queue<string> formulaQueue, float sizedeltax, float sizedeltay)
    {
        VectorIdentity = vectorIdentity;
        Y = y;
        Formula = formula;
        FormulaQueue = formulaQueue;
        SizeDeltaX = sizedeltax;
        SizeDeltaY = sizedeltay;
    }
}
[Serializable]
public class FormulaSave
{
    public List<string> Formula;
    public List<VectorVarSerial> VectorComponents;
    /// <summary>
    /// CursorIndex and CursorPlace are stored together as the saved cursor.
    /// </summary>
    public int CursorIndex;
    public string CursorPlace;

    public FormulaSave(List<string> formula, List<VectorVarSerial> vectorComponents, int cursorIndex, string cursorPlace)
    {
        Formula = formula;
        VectorComponents = vectorComponents;
        CursorIndex = cursorIndex;
        CursorPlace = cursorPlace;
    }
    
}
