/*
 * Drives the menu scene: it switches tab panels, marks completed levels and routes level choices
 * through LevelManager.Main, whose Area, PlayerData and Levels it reads and writes. Start picks
 * the opening tab from Area and narrows the first four children of UIObjects[8] when that object
 * is under 1963 units wide. It also shows UIObjects[10] once, after levels 4 to 9 are all
 * complete. Most panel changes run inside TransitionManager callbacks or at the end of DOTween
 * scale tweens rather than at once. A completed level past index 1 pops up a Replay/Experiment
 * choice instead of loading directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public List<GameObject> Electrons = new List<GameObject>();

    public List<GameObject> Tabs = new List<GameObject>();

    public List<string> Quotes = new List<string>();

    public int CurrentTab;
    public int XLel = 1;
    public int YLel = 1;

    public int ElectronCount = 10;
    public Vector2 Bound = new Vector2(10, 5);

    /// <summary>
    /// Index into Levels stored by ContinueCallScene; Replay, Experiment and BackFromExpriment read
    /// it, so it holds a useful value only after a completed level was picked.
    /// </summary>
    private int SelectingLevel;

    /// <summary>
    /// Assigned in Start; LevelManager.ResetData checks it for null before refreshing the markers.
    /// </summary>
    public static MainMenu Main;

    void Start()
    {
        Main = this;

        SetCompletes();

        // Area 1 opens tab 2 and Area 2 opens tab 3; any other value leaves the tabs as the scene
        // set them.
        if (LevelManager.Main.Area == 1)
        {
            SetTab(2);
        }
        else if (LevelManager.Main.Area == 2)
        {
            SetTab(3);
        }

        //resize space
        if (Database.Singleton.UIObjects[8].GetComponent<RectTransform>().rect.width < 1963)
        {
            // Example: a width of 981.5 gives Scale 0.5, shrinking only the x axis of the first
            // four children; widths of 1963 or more leave them unchanged.
            float Scale = Database.Singleton.UIObjects[8].GetComponent<RectTransform>().rect.width / 1963f;

            for (int i = 0; i < 4; i++)
            {
                Database.Singleton.UIObjects[8].transform.GetChild(i).localScale = new Vector3(Scale, 1, 1);
            }
        }

        //congratulations screen
        if (LevelManager.Main.PD.Congratulated == false)
        {
            // Assumed true until one of levels 4 through 9 turns out incomplete; the flag is then
            // saved, so this panel appears only once.
            bool CongratulatedPlayer = true;

            for (int i = 4; i < 10; i++)
            {
                if (LevelManager.Main.Levels[i].Completed == false)
                {
                    CongratulatedPlayer = false;
                }
            }

            if (CongratulatedPlayer == true)
            {
                Database.Singleton.UIObjects[10].SetActive(true);
                Database.Singleton.UIObjects[10].GetComponent<Image>().color = new Color32(43, 43, 43, 255);

                Database.Singleton.UIObjects[10].transform.GetChild(0).localScale = new Vector3(1, 1, 1);

                LevelManager.Main.PD.Congratulated = true;
                LevelManager.Main.Save();
            }
        }
    }

    public void OpenWebsite(string url)
    {
        Application.OpenURL(url);
    }

    public void RateApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Lorbevan.ProjectPrincipia");
    }

    //Send feedback.
    public void SendEmail()
    {
        string email = "feedback@studio.example";
        string subject = MyEscapeURL("Project Principia");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    //helper methods for the code above.
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void SetCompletes()
    {
        // Levels 0-3 map to children 0-3 of UIObjects[7] and levels 4-9 to children 0-5 of
        // UIObjects[2]; the first grandchild of each is shown exactly when its level is completed.
        for (int i = 0; i < 4; i++)
        {
            if (LevelManager.Main.Levels[i].Completed)
            {
                Database.Singleton.UIObjects[7].transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                Database.Singleton.UIObjects[7].transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
            }
        }

        for (int i = 4; i < 10; i++)
        {
            if (LevelManager.Main.Levels[i].Completed)
            {
                Database.Singleton.UIObjects[2].transform.GetChild(i - 4).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                Database.Singleton.UIObjects[2].transform.GetChild(i - 4).GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void StartResetData()
    {
        // Only pops up UIObjects[9] with a scale tween inside the transition; the data is cleared
        // later through ResetData, and CancelResetData closes the panel.
        TransitionManager.TM.DoHalfTransition(.5f, delegate
        {
            Database.Singleton.UIObjects[9].SetActive(true);
            Database.Singleton.UIObjects[9].transform.localScale = Vector3.zero;
            Database.Singleton.UIObjects[9].transform.DOScale(Vector3.one, 0.2f);
        });
    }

    public void ResetData()
    {
        LevelManager.Main.ResetData();
    }

    public void PressedStart()
    {
        // Opened selects the route: 0 shows tab 1 and grows UIObjects[4]. Value 1 goes to tab 2
        // until levels 0-3 are all complete, then goes to tab 3 and saves 2. Any other value goes
        // straight to tab 3.
        if (LevelManager.Main.PD.Opened == 0)
        {
            // Scaled to zero before the transition so the tween in the callback grows it from
            // nothing.
            Database.Singleton.UIObjects[4].transform.localScale = Vector3.zero;

            TransitionManager.TM.DoHalfTransition(.5f, delegate
            {
                SetTab(1);
                Database.Singleton.UIObjects[4].transform.DOScale(Vector3.one, 0.5f);
            });
        }
        else if (LevelManager.Main.PD.Opened == 1)
        {
            // True when any of levels 0-3 is incomplete. For example, with only level 3 unfinished
            // the player still lands on tab 2 and Opened stays 1.
            bool FirstTime = false;

            for (int i = 0; i < 4; i++)
            {
                if (LevelManager.Main.Levels[i].Completed == false)
                {
                    FirstTime = true;
                }
            }

            if (FirstTime)
            {
                PressTab(2);
            }
            else
            {
                PressTab(3);
                LevelManager.Main.PD.Opened = 2;
                LevelManager.Main.Save();
            }
        }
        else
        {
            PressTab(3);
        }
    }

    public void BackFromExpriment()
    {
        // Goes back to tab 2 for tutorial levels and to tab 3 for the others.
        if (LevelManager.Main.Levels[SelectingLevel].Tutorial == true)
        {
            ProgressFromHalfTrans(2);
        }
        else
        {
            ProgressFromHalfTrans(3);
        }
    }

    public void ProgressFromHalfTrans(int tab)
    {
        // The target tab is activated before tab 1 starts shrinking, and tab 1 is deactivated only
        // when its tween ends; the half transition runs with an empty callback.
        Tabs[tab].SetActive(true);
        Tabs[1].transform.DOScale(Vector2.zero, .2f).OnComplete(delegate
        {
            Tabs[1].SetActive(false);
        });

        TransitionManager.TM.DoHalfTransition(.5f, delegate
        {
        });
    }

    public void PressTab(int tab)
    {
        // Unlike SetTab, the switch waits for the quick transition's callback.
        TransitionManager.TM.DoQuickTransition(.5f, delegate
        {
            SetTab(tab);
        });
    }

    public void CallLoadScene(int ID)
    {
        TransitionManager.TM.DoHalfTransition(.5f, delegate
        {
            ContinueCallScene(ID);
        });
    }

    public void CancelResetData()
    {
        // Once the shrink ends, the panel is hidden and ProgressFromHalfTrans shows tab 4 and
        // hides tab 1.
        Database.Singleton.UIObjects[9].transform.DOScale(Vector3.zero, 0.2f).OnComplete(delegate
        {
            Database.Singleton.UIObjects[9].SetActive(false);
            ProgressFromHalfTrans(4);
        });
    }

    public void Congratulated()
    {
        // Start already saved this flag as true when the panel opened. Here the overlay fades to
        // transparent and its first child shrinks, then the overlay is hidden.
        LevelManager.Main.PD.Congratulated = true;

        Database.Singleton.UIObjects[10].transform.GetChild(0).DOScale(Vector3.zero, 0.2f);
        Database.Singleton.UIObjects[10].GetComponent<Image>().DOColor(new Color32(43, 43, 43, 0), 0.2f).OnComplete(delegate
        {
            Database.Singleton.UIObjects[10].SetActive(false);
        });
    }

    void ContinueCallScene(int ID)
    {
        // ID indexes Levels, not build scenes. For example, a completed ID 3 stores 3 in
        // SelectingLevel and pops up UIObjects[6], while ID 0, ID 1 or any incomplete level loads
        // Levels[ID].SceneID at once.
        if (LevelManager.Main.Levels[ID].Completed == true && ID > 1)
        {
            SelectingLevel = ID;

            Database.Singleton.UIObjects[6].SetActive(true);
            Database.Singleton.UIObjects[6].transform.localScale = Vector2.zero;
            Database.Singleton.UIObjects[6].transform.DOScale(Vector2.one, 0.2f);
        }
        else
        {
            LevelManager.Main.LoadLevel(LevelManager.Main.Levels[ID].SceneID);
        }
    }

    public void SetAndSaveOpened(int op)
    {
        LevelManager.Main.PD.Opened = op;
        LevelManager.Main.Save();
    }

    public void Replay()
    {
        // Replay and Experiment both load the level picked in ContinueCallScene and differ only in
        // the Experimenting value LevelManager carries into that scene.
        LevelManager.Main.LoadLevel(LevelManager.Main.Levels[SelectingLevel].SceneID);
        LevelManager.Main.Experimenting = false;
    }

    public void Experiment()
    {
        LevelManager.Main.Experimenting = true;
        LevelManager.Main.LoadLevel(LevelManager.Main.Levels[SelectingLevel].SceneID);
    }

    public void ReturnFromReplayExperiment()
    {
        Database.Singleton.UIObjects[6].transform.DOScale(Vector2.zero, 0.2f).OnComplete(delegate
        {
            Database.Singleton.UIObjects[6].SetActive(false);
        });

        TransitionManager.TM.DoHalfTransition(.5f, delegate
        {
        });
    }

    public void SetTab(int tab)
    {
        // Exactly one tab ends up active; an index outside the list hides them all.
        for (int i = 0; i < Tabs.Count; i++)
        {
            if (i != tab)
            {
                Tabs[i].SetActive(false);
            }
            else
            {
                Tabs[i].SetActive(true);
            }
        }
    }
}
