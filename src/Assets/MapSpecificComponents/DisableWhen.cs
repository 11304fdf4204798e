/*
 * While simulating, checks every frame whether Symbol's vector is shorter than MinimumMagnitude
 * and, if so, disables DisableSymbol and zeroes its vector; an instant stop re-enables it.
 */
using UnityEngine;

public class DisableWhen : MonoBehaviour
{
    public string Symbol;
    public string DisableSymbol;
    public float MinimumMagnitude = 1;
    // Start is called before the first frame update
    void Start()
    {
        ObjectManager.Main.OnInstantStopSimulateAct += () => {
            ObjectManager.Main.Variables.Find(x => x.Symbol == DisableSymbol).Disabled= false;
        };
    }

    public void AttemptVariableDisable()
    {
        // Example: with MinimumMagnitude 1, the value (0.6, 0.6) has a magnitude of about 0.85 and
        // triggers the disable.
        if(ObjectManager.Main.Variables.Find(x => x.Symbol == Symbol).VectorValue.magnitude<MinimumMagnitude)
        {
            ObjectManager.Main.Variables.Find(x => x.Symbol == DisableSymbol).Disabled = true;
            ObjectManager.Main.Variables.Find(x => x.Symbol == DisableSymbol).VectorValue = Vector2.zero;

        }
    }
    private void Update()
    {
        if (ObjectManager.Main.Simulating)
        {
            AttemptVariableDisable();

        }
    }
}
