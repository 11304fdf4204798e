/*
 * Spins the first Important object about z while the simulation runs, at a rate that is recomputed
 * each time ObjectManager's simulate event fires.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
public class Orbital3 : MonoBehaviour

{
    public List<GameObject> Important = new List<GameObject>();
    float AngularVelocity = 1;
    // Start is called before the first frame update
    void Start()
    {
        ObjectManager.Main.OnSimulateAct += delegate
        {
            SetEarthAngularVelocity();
        };
    }

    public void SetEarthAngularVelocity()
    {
        // Gives degrees per second for one full turn per Variables[7].Value, scaled by TimeScale,
        // so 24 with TimeScale 1 gives 15.
        AngularVelocity = 360f / ObjectManager.Main.Variables[7].Value * ObjectManager.Main.TimeScale;
    }

    public void FixedUpdate()
    {
        if (ObjectManager.Main.Simulating)
        {
            Important[0].transform.eulerAngles += new Vector3(0, 0, AngularVelocity * Time.fixedDeltaTime);
        }
    }
    private void Update()
    {
    }
}
