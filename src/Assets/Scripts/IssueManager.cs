using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows a short message to the player on the issue panel for a few seconds.
public class IssueManager : MonoBehaviour
{
    public static IssueManager Main;

    // [0] the issue panel, [1] the Text that shows the message.
    public List<GameObject> UIObjects = new List<GameObject>();

    float TimeLeft;

    void Awake()
    {
        Main = this;
    }

    public void CreateIssue(string message, int seconds)
    {
        // A new message replaces the shown one, and its time starts over.
        UIObjects[1].GetComponent<Text>().text = message;
        UIObjects[0].SetActive(true);
        TimeLeft = seconds;
    }

    void Update()
    {
        if (TimeLeft > 0)
        {
            TimeLeft -= Time.deltaTime;
            if (TimeLeft <= 0)
            {
                UIObjects[0].SetActive(false);
            }
        }
    }
}
