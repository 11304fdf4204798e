using UnityEngine;

// One drawn piece of a formula: its size, what it holds ("?", "Vector", "AddMinus", ...) and its object.
public class ElementF
{
    public Vector2 SizeDelta;
    public string Properties;
    public GameObject Realtime;

    public ElementF(Vector2 sizeDelta, string properties, GameObject realtime)
    {
        SizeDelta = sizeDelta;
        Properties = properties;
        Realtime = realtime;
    }
}
