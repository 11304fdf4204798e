/*
 * Covers and uncovers the screen with interleaved horizontal bars under Canvas/Transition, where
 * "Left Bars" slide toward +x and "Right Bars" toward -x. A quick transition slides the bars in,
 * runs a callback and slides them out in one call. A half transition stops after the callback with
 * the bars at their midpoint, and its second half runs on the next DoHalfTransition call or from
 * SetupTransitions after a scene load. Transitioning blocks overlapping starts, Halfway marks the
 * midpoint, and HalfTime carries the duration to the scene-load half.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

//This class manages the screen's transition behaviour.
public class TransitionManager : MonoBehaviour
{
    public static TransitionManager TM;
    float HalfTime = 1;
    bool Halfway;
    Vector2 CanvasSize;
    public bool Transitioning;
    void Awake()
    {
        // A second instance destroys only this component. The first keeps TM and the sceneLoaded
        // subscription, so SetupTransitions runs after every scene load.
        if (TM != null)
        {
            Destroy(this);
        }
        else
        {
            TM = this;
            SceneManager.sceneLoaded += SetupTransitions;
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    public void SetupTransitions(Scene scene, LoadSceneMode mode)
    {
        int LeftCount = 0;
        int RightCount = 0;
        // Bars are laid out from the new scene's canvas size at full width and one sixth of the
        // height (h). Left bars sit at y 0, -2h, -4h and right bars at -h, -3h, -5h, so h = 180 on
        // a 1080 canvas gives 0, -360, -720 and -180, -540, -900.
        CanvasSize = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
        foreach (Transform child in GameObject.Find("Canvas").transform.Find("Transition"))
        {
            if (child.name == "Left Bars")
            {
                child.GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasSize.x, CanvasSize.y / 6);
                child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -2 * LeftCount * (CanvasSize.y / 6));
                LeftCount++;
            }
            if (child.name == "Right Bars")
            {
                child.GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasSize.x, CanvasSize.y / 6);
                child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(CanvasSize.y / 6) - 2 * RightCount * (CanvasSize.y / 6));
                RightCount++;
            }
        }
        LeftCount = 0;
        RightCount = 0;
        // A half transition left pending before the load is finished here: the bars slide to twice
        // the width and are hidden, using the stored HalfTime.
        if (Halfway)
        {
            foreach (Transform child in GameObject.Find("Canvas").transform.Find("Transition"))
            {
                if (child.name == "Left Bars")
                {
                    child.gameObject.SetActive(true);
                    child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); });
                    LeftCount++;
                }
                if (child.name == "Right Bars")
                {
                    child.gameObject.SetActive(true);
                    child.GetComponent<RectTransform>().DOAnchorPosX(-Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); });
                    RightCount++;
                }
            }
            Halfway = false;
        }
    }
    /// <summary>
    /// The HalfTime parameter hides the field, so this call does not change the duration
    /// SetupTransitions uses.
    /// </summary>
    public void DoQuickTransition(float HalfTime, Action MidAct)
    {
        if (Transitioning)
        {
            return;
        }
        Transitioning = true;
        int LeftCount = 0;
        int RightCount = 0;
        foreach (Transform child in GameObject.Find("Canvas").transform.Find("Transition"))
        {
            if (child.name == "Left Bars")
            {
                // Only the first left bar runs MidAct at the midpoint and clears Transitioning at
                // the end, so the callback fires once per transition.
                if (LeftCount == 0)
                {
                    child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x, HalfTime).OnComplete(delegate { MidAct(); child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); Transitioning = false; }); });
                }
                else
                {
                    child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x, HalfTime).OnComplete(delegate { child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); }); });
                }
                // Each left bar is reset to x = 0 in its own stripe.
                child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -2 * LeftCount * (Database.CanvasSize.y / 6));
                LeftCount++;

            }
            if (child.name == "Right Bars")
            {
                child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(Database.CanvasSize.y / 6) - 2 * RightCount * (Database.CanvasSize.y / 6));
                RightCount++;
                child.GetComponent<RectTransform>().DOAnchorPosX(-Database.CanvasSize.x, HalfTime).OnComplete(delegate { child.GetComponent<RectTransform>().DOAnchorPosX(-Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); }); });
            }
            child.gameObject.SetActive(true);

        }
    }
    public void DoHalfTransition(float halfTime, Action MidAct)
    {
        // Rejects a new start while any transition runs, but lets the second-half call through
        // once Halfway is set.
        if (Transitioning && !Halfway)
        {
            return;
        }
        if (!Halfway)
        {
            Transitioning = true;
        }
        // Stored so that a scene load can finish the transition with the same duration.
        HalfTime = halfTime;
        if (!Halfway)
        {
            int LeftCount = 0;
            int RightCount = 0;
            foreach (Transform child in GameObject.Find("Canvas").transform.Find("Transition"))
            {
                if (child.name == "Left Bars")
                {
                    child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -2 * LeftCount * (Database.CanvasSize.y / 6));
                    LeftCount++;
                    if (LeftCount == 1)
                    {
                        // The first left bar's completion marks the midpoint. Halfway is set
                        // before MidAct runs, so a scene load started by MidAct finds the pending
                        // half, and clearing Transitioning lets the second half start.
                        child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x, HalfTime).OnComplete(delegate { Halfway = true; MidAct(); Transitioning = false; });
                    }
                    else
                    {
                        child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x, HalfTime);
                    }
                }
                if (child.name == "Right Bars")
                {
                    child.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -(Database.CanvasSize.y / 6) - 2 * RightCount * (Database.CanvasSize.y / 6));
                    RightCount++;
                    child.GetComponent<RectTransform>().DOAnchorPosX(-Database.CanvasSize.x, HalfTime);
                }
                child.gameObject.SetActive(true);
            }
        }
        else
        {
            // In the second half the bars slide on to twice the width and are hidden.
            // Transitioning is not touched here because the first half already cleared it.
            foreach (Transform child in GameObject.Find("Canvas").transform.Find("Transition"))
            {

                if (child.name == "Left Bars")
                {
                    child.GetComponent<RectTransform>().DOAnchorPosX(Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); });
                }
                if (child.name == "Right Bars")
                {
                    child.GetComponent<RectTransform>().DOAnchorPosX(-Database.CanvasSize.x * 2, HalfTime).OnComplete(delegate { child.gameObject.SetActive(false); });
                }
            }
            Halfway = false;
        }
    }
}
