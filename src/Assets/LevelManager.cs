/*
 * Keeps a single LevelManager alive across scenes that owns the Levels list and the player's
 * progress. It copies each Level.Completed flag into PlayerData by position and stores the result
 * as a string under the PlayerPrefs key "save". Other scripts reach it through the static Main,
 * and the menu reads Area to choose its opening tab.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Main;

    public List<Level> Levels = new List<Level>();

    public PlayerData PD;

    public int CurrentScence = 1;
    public int Area;

    public bool Experimenting;

    void Awake()
    {
        // A second instance removes itself, so Main and the loaded data stay with the first.
        if (Main != null)
        {
            Destroy(this);
        }
        else
        {
            Main = this;
            DontDestroyOnLoad(this);
            Load();
        }
    }

    public void Save()
    {
        // Rebuilt from scratch so index i in the save is always Levels[i].
        PD.CompletedLevels.Clear();

        for (int i = 0; i < Levels.Count; i++)
        {
            PD.CompletedLevels.Add(Levels[i].Completed);
        }

        PlayerPrefs.SetString("save", Helper.Serialize(PD));
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("save"))
        {
            PD = Helper.Deserialize<PlayerData>(PlayerPrefs.GetString("save"));

            // The loop follows the saved count, so levels past it keep their inspector value.
            for (int i = 0; i < PD.CompletedLevels.Count; i++)
            {
                Levels[i].Completed = PD.CompletedLevels[i];
            }
        }
        else
        {
            PD = new PlayerData();

            for (int i = 0; i < Levels.Count; i++)
            {
                PD.CompletedLevels.Add(false);
            }

            // Writes the all-false defaults at once so the key exists on the next launch.
            Save();
        }
    }

    public void ResetData()
    {
        PD.CompletedLevels.Clear();

        for (int i = 0; i < Levels.Count; i++)
        {
            PD.CompletedLevels.Add(false);
            Levels[i].Completed = false;
        }

        PD.Opened = 0;
        PD.Congratulated = false;

        PlayerPrefs.SetString("save", Helper.Serialize(PD));

        Area = 0;
        // Area 0 matches neither branch of the menu's Start, so the reloaded scene keeps the tabs
        // it starts with.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);

        if (MainMenu.Main != null)
        {
            MainMenu.Main.SetCompletes();
        }
    }

    public void ReturnToLevels()
    {
        Area = 2;

        Experimenting = false;

        //for level completeing move to next chapter
        if (Levels.Find(x => x.SceneID == SceneManager.GetActiveScene().buildIndex).Tutorial == true)
        {
            // When leaving a tutorial level, any incomplete level among the first four drops Area
            // to 1. For example, with level 2 unfinished the menu opens tab 2 instead of 3.
            for (int i = 0; i < 4; i++)
            {
                if (Levels[i].Completed == false)
                {
                    Area = 1;
                }
            }
        }

        TransitionManager.TM.DoHalfTransition(0.5f, delegate
        {
            SceneManager.LoadSceneAsync(0);
        });
    }

    public void LoadLevel(int ID)
    {
        SceneManager.LoadScene(ID);
    }
}
