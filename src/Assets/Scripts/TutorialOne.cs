/*
 * Walks a scripted tutorial by enabling one UI control at a time and calling
 * Tutorial.Main.ProgressTutorial when the player uses it. Update polls Tutorial.Main.TutorialIndex
 * for steps 3 and 8, and VariablePressed handles steps 4 and 11. The other steps are chained
 * through button listeners added inside other listeners and short coroutine delays. Controls are
 * reached through the Important list by fixed index and fixed child paths, so reordering that list
 * or the hierarchy changes which control each step unlocks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class TutorialOne : MonoBehaviour
{
    private bool Activiated;

    public List<GameObject> Important = new List<GameObject>();

    void Start()
    {
        // Button 4 disables itself and hands control to input field 5 and button 6.
        Important[4].GetComponent<Button>().onClick.AddListener(delegate
        {
            Important[4].GetComponent<Button>().interactable = false;
            Important[5].GetComponent<InputField>().interactable = true;
            Important[6].GetComponent<Button>().interactable = true;
        });

        Important[12].GetComponent<Button>().onClick.AddListener(delegate
        {
            Important[12].GetComponent<Button>().interactable = false;
        });
    }

    void Update()
    {
        // Step 3 advances as soon as Important[0] becomes active, whatever activated it.
        if (Tutorial.Main.TutorialIndex == 3 && !Activiated)
        {
            if (Important[0].activeSelf)
            {
                Tutorial.Main.ProgressTutorial();
            }
        }
        else if (Tutorial.Main.TutorialIndex == 8 && Important[5].GetComponent<InputField>().text != string.Empty && Important[5].GetComponent<InputField>().text != "-" && Important[5].GetComponent<InputField>().text != "." && float.TryParse(Important[5].GetComponent<InputField>().text, out float Typed) && Typed == 0)
        {
            // Reached at step 8 once field 5 parses to zero. The checks for empty, "-" and "."
            // pass over partial input, so "0", "0.0" or "-0" pass while "0.5" does not.
            Tutorial.Main.ProgressTutorial();
            Important[5].GetComponent<InputField>().interactable = false;
            Important[6].GetComponent<Button>().interactable = false;
            Important[7].GetComponent<Button>().interactable = true;

            // Button 7's listener is added only here, after step 8. It moves Important[9] onto a
            // nested child of Important[8] before advancing.
            Important[7].GetComponent<Button>().onClick.AddListener(delegate
            {
                Important[9].transform.position = Important[8].transform.GetChild(2).GetChild(0).GetChild(3).GetChild(0).GetChild(1).position;
                Tutorial.Main.ProgressTutorial();
                Important[7].GetComponent<Button>().interactable = false;
                StartCoroutine(WaitToVector());
            });
        }
    }

    IEnumerator WaitToVector()
    {
        // The wait uses scaled time. After it, the nested button under Important[8] is enabled,
        // and pressing it disables it, advances and re-enables button 1 for VariablePressed.
        yield return new WaitForSeconds(0.1f);

        Important[8].transform.GetChild(2).GetChild(0).GetChild(3).GetChild(1).GetComponent<Button>().interactable = true;

        Important[8].transform.GetChild(2).GetChild(0).GetChild(3).GetChild(1).GetComponent<Button>().onClick.AddListener(delegate
        {
            Important[8].transform.GetChild(2).GetChild(0).GetChild(3).GetChild(1).GetComponent<Button>().interactable = false;
            Tutorial.Main.ProgressTutorial();
            Important[1].GetComponent<Button>().interactable = true;
        });
    }

    IEnumerator WaitToVariableButton()
    {
        // Advances once right after the 0.3 second wait and again when the eighth child's button
        // is pressed, which also unlocks button 11; Important[10] is placed on that button.
        yield return new WaitForSeconds(0.3f);

        Important[2].transform.GetChild(7).GetChild(0).GetComponent<Button>().interactable = true;

        Important[2].transform.GetChild(7).GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
        {
            Tutorial.Main.ProgressTutorial();
            Important[2].transform.GetChild(7).GetChild(0).GetComponent<Button>().interactable = false;
            Important[11].GetComponent<Button>().interactable = true;
        });

        Important[10].transform.position = Important[2].transform.GetChild(7).GetChild(0).transform.position;
        Tutorial.Main.ProgressTutorial();
    }

    IEnumerator WaitTo()
    {
        // Started by button 3's press; advances after 0.3 seconds and re-enables button 4, whose
        // Start listener then opens field 5.
        yield return new WaitForSeconds(0.3f);
        Tutorial.Main.ProgressTutorial();
        Important[4].GetComponent<Button>().interactable = true;
    }

    public void VariablePressed()
    {
        // Step 4 disables button 1 and chains two presses: child 1's button, then button 3, which
        // starts WaitTo. Step 11 instead starts WaitToVariableButton.
        if (Tutorial.Main.TutorialIndex == 4)
        {
            Tutorial.Main.ProgressTutorial();
            Important[1].GetComponent<Button>().interactable = false;
            Important[2].transform.GetChild(1).GetChild(0).GetComponent<Button>().interactable = true;

            Important[2].transform.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(delegate
            {
                Important[2].transform.GetChild(1).GetChild(0).GetComponent<Button>().interactable = false;
                Tutorial.Main.ProgressTutorial();
                Important[3].GetComponent<Button>().interactable = true;

                Important[3].GetComponent<Button>().onClick.AddListener(delegate
                {
                    Important[3].GetComponent<Button>().interactable = false;
                    StartCoroutine(WaitTo());
                });
            });
        }
        else if (Tutorial.Main.TutorialIndex == 11)
        {
            Important[1].GetComponent<Button>().interactable = false;
            StartCoroutine(WaitToVariableButton());
        }
    }
}
