/*
 * Records the object's position when ObjectManager.Main starts a simulation and tweens it back
 * there over 0.2 seconds on an instant stop, with its collider off and its body type changed until
 * the tween completes.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ResetPositionTo : MonoBehaviour
{
    Vector3 PositionToReset;

    // Start is called before the first frame update
    void Start()
    {
        ObjectManager.Main.OnSimulateAct += () =>
        {
            SetPosR();
        };
        ObjectManager.Main.OnInstantStopSimulateAct += () =>
        {
            ReturnTo();
        };
    }

    public void SetPosR()
    {
        PositionToReset = transform.position;
    }
    public void ReturnTo()
    {
        // R collects restore steps, each added only when its change is made, and they all run in
        // the tween's OnComplete.
        Action R = delegate { };
        if (GetComponent<Rigidbody2D>() != null && GetComponent<Rigidbody2D>().bodyType!= RigidbodyType2D.Static)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // Only a non-static body is changed; its type is captured before it is forced to
            // Dynamic so R can put it back.
            RigidbodyType2D RT = GetComponent<Rigidbody2D>().bodyType;
            R += () =>
            {
                GetComponent<Rigidbody2D>().bodyType = RT;
            };
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        }
        if(GetComponent<Collider2D>()!=null)
        {
            GetComponent<Collider2D>().enabled = false;
            R += () =>
            {
                GetComponent<Collider2D>().enabled = true;
            };
        }
        transform.DOMove(PositionToReset, 0.2f).OnComplete(() =>
        {
            R.Invoke();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
