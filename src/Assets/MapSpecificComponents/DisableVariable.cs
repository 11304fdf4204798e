/*
 * When a collider named TriggerName enters, turns the Symbol variable into a disabled, non-formula
 * zero vector; an instant stop restores its formula and enabled state.
 */
using UnityEngine;

public class DisableVariable : MonoBehaviour
{
    public string Symbol;
    public string TriggerName;
    // Start is called before the first frame update
    void Start()
    {
        // This runs on every instant stop, whether or not the trigger fired.
        ObjectManager.Main.OnInstantStopSimulateAct += () => {
            ObjectManager.Main.Variables.Find(x => x.Symbol == Symbol).IsFormula = true;
            ObjectManager.Main.Variables.Find(x => x.Symbol == Symbol).Disabled = false;
        };
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.name == TriggerName)
        {
            ObjectManager.Main.Variables.Find(x => x.Symbol == Symbol).IsFormula = false;

            ObjectManager.Main.Variables.Find(x => x.Symbol == Symbol).VectorValue = Vector2.zero;
            ObjectManager.Main.Variables.Find(x => x.Symbol == Symbol).Disabled = true;
            Debug.Log(GetComponent<Rigidbody2D>().velocity);
            Debug.Log(transform.position);
        }
    }
}
