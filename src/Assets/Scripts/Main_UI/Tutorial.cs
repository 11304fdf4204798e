/*
 * Runs a step-by-step tutorial by moving one callout, a box with an arrow, between the marker
 * pairs listed for each step. Start shrinks the callout to nothing and shows step 0.
 * ProgressTutorial hides the current step's button, advances TutorialIndex and, after a 0.5 s
 * shrink, calls DisplayTutorial, which places, sizes and fills the callout for the new step and
 * grows it back. A step can also turn on a button and swap which catcher object is active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Tutorial : MonoBehaviour {

    public List<TutorialPart> tutorialParts = new List<TutorialPart>();
    public int TutorialIndex;
    public GameObject TutorialObject;
    public GameObject MarkerDump;
    GameObject CurrentCatcher;
    /// <summary>
    /// Set in Start, so it is null until this component has started.
    /// </summary>
    public static Tutorial Main;

    // Use this for initialization
    void Start () {
        Main = this;
        TutorialObject.transform.localScale = Vector2.zero;
        DisplayTutorial(0);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    public void ProgressTutorial()
    {
        if (tutorialParts[TutorialIndex].ButtonRealtime != null)
        {
            tutorialParts[TutorialIndex].ButtonRealtime.SetActive(false);
        }
        TutorialIndex++;

        // The next step is shown only after the shrink completes, so the callout never jumps while
        // it is visible.
        TutorialObject.transform.DOScale(0, 0.5f).OnComplete(delegate { DisplayTutorial(TutorialIndex); });
    }

    void DisplayTutorial(int ID)
    {
        // Past the last step nothing happens, and the callout stays shrunk to zero.
        if (ID >= tutorialParts.Count)
        {
            return;
        }
        TutorialObject.transform.position = tutorialParts[ID].BoxPosition.transform.position;
        Vector2 BoxPos = tutorialParts[ID].BoxPosition.transform.position;
        Vector2 TargetPos = tutorialParts[ID].TargetPosition.transform.position;

        // Both markers are moved under MarkerDump keeping their world positions, given centered
        // anchors, then put back at the saved positions, so their anchoredPositions share one
        // origin and can be subtracted.
        tutorialParts[ID].BoxPosition.transform.SetParent(MarkerDump.transform, true);
        tutorialParts[ID].TargetPosition.transform.SetParent(MarkerDump.transform, true);
        tutorialParts[ID].BoxPosition.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
        tutorialParts[ID].BoxPosition.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        tutorialParts[ID].BoxPosition.transform.position = BoxPos;
        tutorialParts[ID].TargetPosition.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
        tutorialParts[ID].TargetPosition.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        tutorialParts[ID].TargetPosition.transform.position = TargetPos;

        // Pos is the box-to-target offset. The arrow's width becomes its length and 90 - atan2(x,
        // y) gives its angle from the +x axis, so (0, 100) yields width 100 at 90 degrees.
        Vector2 Pos = tutorialParts[ID].TargetPosition.GetComponent<RectTransform>().anchoredPosition - tutorialParts[ID].BoxPosition.GetComponent<RectTransform>().anchoredPosition;
        TutorialObject.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Pos.magnitude, TutorialObject.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y);
        TutorialObject.transform.GetChild(0).eulerAngles = new Vector3(0, 0,  90 - Mathf.Atan2(Pos.x, Pos.y) * Mathf.Rad2Deg);

        TutorialObject.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = tutorialParts[ID].Desc;
        // The preferred text height times the text's y scale sizes the inner panel, and the outer
        // panel gets 40 more: 120 at scale 0.5 gives 60 and 100.
        float TextHeight = LayoutUtility.GetPreferredHeight(TutorialObject.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<RectTransform>()) * TutorialObject.transform.GetChild(1).GetChild(0).GetChild(0).localScale.y;
        TutorialObject.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(TutorialObject.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta.x , TextHeight);
        TutorialObject.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(TutorialObject.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta.x, TextHeight + 40);

        TutorialObject.transform.DOScale(1, 0.5f);
        
        if (tutorialParts[ID].ButtonRealtime != null)
        {
            tutorialParts[ID].ButtonRealtime.SetActive(true);
        }
        // A step without a catcher leaves the previous catcher active, while a step with one
        // switches the old catcher off and the new one on.
        if (tutorialParts[ID].Catcher != null)
        {
            if (CurrentCatcher != null)
            {
                CurrentCatcher.SetActive(false);
            }
            CurrentCatcher = tutorialParts[ID].Catcher;
            CurrentCatcher.SetActive(true);
        }
    }
}
[System.Serializable]
public class TutorialPart
{
    public GameObject BoxPosition;
    public GameObject TargetPosition;
    public GameObject ButtonRealtime;
    public GameObject Catcher;
    public string Desc = string.Empty;
}
