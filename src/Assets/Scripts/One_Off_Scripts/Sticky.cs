/*
 * Stops a body dead when it collides during simulation, records the impact speed and runs
 * CollisionAct. Unless NoKin is set, the body also turns kinematic until the instant-stop event
 * calls Undo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System;
public class Sticky : MonoBehaviour

{
    bool SetToKin = false;
    public float CollisionSpeed;
    /// <summary>
    /// Starts as an empty action, so Invoke needs no null check.
    /// </summary>
    public Action CollisionAct = new Action(() => { });
    public bool NoKin;
    static Action et;
    // Start is called before the first frame update
    void Start()
    {
        // NoKin is read only here, so changing it after Start does not change the subscription.
        if (!NoKin)
        {
            ObjectManager.Main.OnInstantStopSimulateAct += delegate
            {
                Undo();
            };
        }
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (ObjectManager.Main.Simulating)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            GetComponent<Rigidbody2D>().angularVelocity = 0;
            if (!NoKin)
            {
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                SetToKin = true;
            }
            CollisionSpeed = col.relativeVelocity.magnitude;
            CollisionAct.Invoke();
        }
    }

    /// <summary>
    /// Restores Dynamic only if this component made the body kinematic, leaving other kinematic
    /// bodies alone.
    /// </summary>
    public void Undo()
    {
        if (SetToKin)
        {
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            SetToKin = false;
        }
    }
}
