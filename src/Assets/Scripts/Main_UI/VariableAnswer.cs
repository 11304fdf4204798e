/*
 * VariableAnswer is a serializable result record for one symbol, holding formula strings, a scalar
 * and a vector value, a failure flag and dependency lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class VariableAnswer
{
    public string Symbol;
    /// <summary>
    /// Unlike the other lists, Formula has no initializer and is null until assigned.
    /// </summary>
    public List<string> Formula;
    public float Value;
    public bool Failure;
    public Queue<string> FormulaQueue = new Queue<string>();
    public List<VectorVar> VectorComponents = new List<VectorVar>();
    public Vector2 VectorValue = Vector2.zero;
    public List<string> DerivedFrom = new List<string>();
    public List<string> DirectlyFrom = new List<string>();
    public VariableAnswer()
    {

    }
}
