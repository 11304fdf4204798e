using System;
using System.Collections.Generic;

// A token of a formula and its index in the token list it came from.
public class TID
{
    public string Content;
    public int ID;

    public TID(string content, int id)
    {
        Content = content;
        ID = id;
    }
}

// Turns a formula, as FormulaMaker writes it, into postfix (reverse Polish) order.
// Functions are written "(", name, "(", argument, ")", ")"; "(" and ")" are not output.
// "^" binds tightest and to the right, then "*" "/", then "+" "-".
// A "-" with no left operand comes out as the function "Neg".
public static class ShuntingYardCalculator
{
    public static string[] Operators = { "+", "-", "*", "/", "^" };
    public static string[] Functions = { "sin", "cos", "tan", "Sqrt", "Neg", "Bracket" };

    static int Precedence(string op)
    {
        switch (op)
        {
            case "^":
                return 4;
            case "Neg":
                return 3;
            case "*":
            case "/":
                return 2;
            default:
                return 1;
        }
    }

    public static Queue<TID> GetRPN(string[] tokens)
    {
        Queue<TID> Output = new Queue<TID>();
        Stack<TID> OperatorStack = new Stack<TID>();
        string Previous = null;

        for (int i = 0; i < tokens.Length; i++)
        {
            string Token = tokens[i];

            if (Token == "(")
            {
                OperatorStack.Push(new TID(Token, i));
            }
            else if (Token == ")")
            {
                while (OperatorStack.Count > 0 && OperatorStack.Peek().Content != "(")
                {
                    Output.Enqueue(OperatorStack.Pop());
                }
                if (OperatorStack.Count > 0)
                {
                    OperatorStack.Pop();
                }
                // A function written "name(" is output once its argument is closed.
                if (OperatorStack.Count > 0 && OperatorStack.Peek().Content != "Neg" && Array.IndexOf(Functions, OperatorStack.Peek().Content) >= 0)
                {
                    Output.Enqueue(OperatorStack.Pop());
                }
            }
            else if (Token == "-" && (Previous == null || Previous == "(" || Array.IndexOf(Operators, Previous) >= 0 || Array.IndexOf(Functions, Previous) >= 0))
            {
                // Nothing on its left: a negation, which only binds what follows it.
                OperatorStack.Push(new TID("Neg", i));
            }
            else if (Array.IndexOf(Functions, Token) >= 0)
            {
                OperatorStack.Push(new TID(Token, i));
            }
            else if (Array.IndexOf(Operators, Token) >= 0)
            {
                int TokenPrecedence = Precedence(Token);
                while (OperatorStack.Count > 0)
                {
                    string Top = OperatorStack.Peek().Content;
                    if (Top == "(" || (Top != "Neg" && Array.IndexOf(Functions, Top) >= 0))
                    {
                        break;
                    }
                    int TopPrecedence = Precedence(Top);
                    if (TopPrecedence > TokenPrecedence || (TopPrecedence == TokenPrecedence && Token != "^"))
                    {
                        Output.Enqueue(OperatorStack.Pop());
                    }
                    else
                    {
                        break;
                    }
                }
                OperatorStack.Push(new TID(Token, i));
            }
            else
            {
                Output.Enqueue(new TID(Token, i));
            }

            Previous = Token;
        }

        while (OperatorStack.Count > 0)
        {
            TID Left = OperatorStack.Pop();
            if (Left.Content != "(")
            {
                Output.Enqueue(Left);
            }
        }

        return Output;
    }

    public static Queue<string> GetStandardRPN(string[] tokens)
    {
        Queue<string> Output = new Queue<string>();
        foreach (TID Token in GetRPN(tokens))
        {
            Output.Enqueue(Token.Content);
        }
        return Output;
    }
}
