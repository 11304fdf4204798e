using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static readonly string[] TabNames = { "Start", "Intro", "Tutorials", "Levels", "Settings" };

    /// <summary>
    /// Joins every active tab, so two open tabs give "A,B" and fail an equality with a single name.
    /// </summary>
    static string Tab() => string.Join(",", TabNames.Where(n => Host.Find("Canvas/" + n).activeSelf));

    static PlayerData Saved() => Helper.Deserialize<PlayerData>(PlayerPrefs.GetString("save"));

    static List<RectTransform> Bars() => Host.Find("Canvas/Transition").transform.Cast<Transform>().Select(t => t.GetComponent<RectTransform>()).ToList();

    /// <summary>
    /// A path that finds nothing counts as off instead of throwing.
    /// </summary>
    static bool On(string path) => Host.Find(path)?.activeSelf == true;

    static int Scene() => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// The state after any finished transition: bars hidden and parked 3840 off screen, nothing in
    /// Host.Errors and no exception in the game log.
    /// </summary>
    static void Ended()
    {
        Assert.All(Bars(), b => Assert.False(b.gameObject.activeSelf));
        Assert.All(Bars(), b => Assert.Equal(b.name == "Left Bars" ? 3840 : -3840, b.anchoredPosition.x, 1));
        Assert.Empty(Host.Errors);
        Assert.DoesNotContain("EXCEPTION", Game.Log.ToString());
    }

    /// <summary>
    /// tab is an index into TabNames and is set without a transition; done lists the levels
    /// completed before that.
    /// </summary>
    static Player Menu(int tab, params int[] done)
    {
        Player p = Game.Start();
        foreach (int i in done) p.Do("complete " + i);
        MainMenu.Main.SetTab(tab);
        return p;
    }

    // A first start saves one false a level under "save"; a later start loads the progress.
    [Fact]
    public void SavedProgress()
    {
        Player p = Game.Start();
        PlayerData pd = Saved();
        // A fresh save holds ten entries, one per level.
        Assert.Equal(Enumerable.Repeat(false, 10), pd.CompletedLevels);
        Assert.Equal(0, pd.Opened);
        p.Do("complete 5");
        MainMenu.Main.SetAndSaveOpened(2);
        // keepSave keeps the PlayerPrefs of the earlier start, so this start loads them.
        Game.Start(keepSave: true);
        Assert.Equal(2, LevelManager.Main.PD.Opened);
        Assert.True(LevelManager.Main.Levels[5].Completed);
        Assert.True(On("Canvas/Levels/List/Level5/Tick"));
        Assert.Empty(Host.Errors);
    }

    // A first Play opens the intro; Continue saves Opened 1 and ends on the tutorials; tabs; the menu opens on Area's tab.
    [Fact]
    public void StartButtonAndTabs()
    {
        Player p = Game.Start();
        Assert.Equal("Start", Tab());
        p.Do("click Canvas/Start/Play");
        // Seventy frames let a whole menu transition run out before the tab is checked.
        p.Frames(70);
        Assert.Equal("Intro", Tab());
        Assert.Equal(Vector3.one, Host.Find("Canvas/Intro/Panel").transform.localScale);
        p.Do("click Canvas/Intro/Panel/Continue");
        p.Frames(70);
        Assert.Equal("Tutorials", Tab());
        Assert.Equal(1, Saved().Opened);
        p.Do("click Canvas/Tutorials/Levels");
        p.Frames(70);
        Assert.Equal("Levels", Tab());
        Ended();
        // Area 1 makes the reloaded menu open on the tutorials tab.
        LevelManager.Main.Area = 1;
        SceneManager.LoadScene(0);
        p.Frames(2);
        Assert.Equal("Tutorials", Tab());
    }

    // Opened 1 goes to the tutorials until all four are done, then to the levels and saves Opened 2.
    [Theory]
    [InlineData(1, 3, "Tutorials", 1)]
    [InlineData(1, 4, "Levels", 2)]
    [InlineData(2, 0, "Levels", 2)]
    public void PressedStart_ByOpenedAndTutorials(int opened, int done, string tab, int saved)
    {
        // Completes levels 0 to done - 1; the tutorials are levels 0 to 3, so done 4 finishes all
        // of them.
        Player p = Menu(0, Enumerable.Range(0, done).ToArray());
        // Set after the start so it replaces what the start saved.
        MainMenu.Main.SetAndSaveOpened(opened);
        p.Do("click Canvas/Start/Play");
        p.Frames(70);
        Assert.Equal(tab, Tab());
        Assert.Equal(saved, Saved().Opened);
        Ended();
    }

    // A new level loads; a completed one asks Replay, Experiment or back.
    [Fact]
    public void LevelSelect()
    {
        Player p = Menu(3);
        p.Do("click Canvas/Levels/List/Level4");
        p.Frames(70);
        Assert.Equal(2, Scene());
        Ended();
        // Level 5 is completed beforehand, so clicking it asks instead of loading.
        p = Menu(3, 5);
        p.Do("click Canvas/Levels/List/Level5");
        p.Frames(70);
        Assert.Equal(0, Scene());
        Assert.True(On("Canvas/ReplayDialog"));
        // Only x and y of the scale are compared.
        Assert.Equal(Vector2.one, (Vector2)Host.Find("Canvas/ReplayDialog").transform.localScale);
    }

    // Replay and Experiment load the level (Experimenting off/on); Back closes the dialog and ends the transition.
    [Theory]
    [InlineData("Replay", 2, false)]
    [InlineData("Experiment", 2, true)]
    [InlineData("Back", 0, true)]
    public void ReplayDialog_Choices(string button, int scene, bool experimenting)
    {
        Player p = Menu(3, 6);
        // Set beforehand so the Replay row shows it being switched off and the Back row shows it
        // left alone.
        LevelManager.Main.Experimenting = true;
        p.Do("click Canvas/Levels/List/Level6");
        p.Frames(70);
        p.Do("click Canvas/ReplayDialog/" + button);
        p.Frames(70);
        Assert.Equal(scene, Scene());
        Assert.Equal(experimenting, LevelManager.Main.Experimenting);
        Assert.False(On("Canvas/ReplayDialog"));
        Ended();
    }

    // Only a completed level with ID above 1 asks; tutorial 1 loads at once.
    [Theory]
    [InlineData(1, 1, false)]
    [InlineData(2, 0, true)]
    public void CompletedTutorial_AsksAboveIdOne(int id, int scene, bool asks)
    {
        // Tab 2 is the tutorials and id is the only completed level; tutorial 1 loads build index
        // 1, while a question keeps the menu scene 0.
        Player p = Menu(2, id);
        p.Do("click Canvas/Tutorials/List/Level" + id);
        p.Frames(70);
        Assert.Equal(scene, Scene());
        Assert.Equal(asks, On("Canvas/ReplayDialog"));
    }

    // Back in a level sets Area 2 and the half transition ends in the menu on the levels tab.
    [Fact]
    public void BackToMenu()
    {
        Player p = Menu(3);
        p.Do("click Canvas/Levels/List/Level4");
        p.Frames(70);
        // Set inside the level so the check below shows that Back clears it.
        LevelManager.Main.Experimenting = true;
        p.Do("click Canvas/Back");
        p.Frames(70);
        Assert.Equal(0, Scene());
        Assert.Equal(2, LevelManager.Main.Area);
        Assert.False(LevelManager.Main.Experimenting);
        Assert.Equal("Levels", Tab());
        Ended();
    }

    // From a tutorial: Area 1 (tutorials tab) while one is not done, else Area 2.
    [Theory]
    [InlineData(3, 1, "Tutorials")]
    [InlineData(4, 2, "Levels")]
    public void ReturnFromTutorial_AreaByTutorialsDone(int done, int area, string tab)
    {
        Player p = Game.Level(1);
        // Completes the first done tutorials, levels 0 to done - 1.
        for (int i = 0; i < done; i++) p.Do("complete " + i);
        p.Do("click Canvas/Back");
        p.Frames(70);
        Assert.Equal(area, LevelManager.Main.Area);
        Assert.Equal(tab, Tab());
        Ended();
    }

    // Reset shows the dialog mid transition; No hides it and ends on settings; Yes clears the progress.
    [Fact]
    public void ResetProgress()
    {
        // Level 4 is completed so No can be seen to keep it and Yes to clear it.
        Player p = Menu(4, 4);
        p.Do("click Canvas/Settings/Reset");
        p.Frames(70);
        Assert.True(On("Canvas/ResetDialog"));
        Assert.Equal(Vector3.one, Host.Find("Canvas/ResetDialog").transform.localScale);
        p.Do("click Canvas/ResetDialog/No");
        p.Frames(70);
        Assert.False(On("Canvas/ResetDialog"));
        Assert.Equal("Settings", Tab());
        Assert.True(LevelManager.Main.Levels[4].Completed);
        Ended();
        p.Do("click Canvas/Settings/Reset");
        p.Frames(70);
        p.Do("click Canvas/ResetDialog/Yes");
        p.Frames(70);
        Assert.False(LevelManager.Main.Levels[4].Completed);
        Assert.False(On("Canvas/Levels/List/Level4/Tick"));
        Assert.Equal("Start", Tab());
        Ended();
    }

    // ResetData clears every level, Opened, Congratulated and Area, saves that and reloads the menu.
    [Fact]
    public void ResetData_ClearsEverythingAndReloadsMenu()
    {
        PlayerPrefs.DeleteAll();
        // Every field is set away from its default so the reset of each one shows.
        PlayerPrefs.SetString("save", Helper.Serialize(new PlayerData { Opened = 2, Congratulated = true, CompletedLevels = Enumerable.Repeat(true, 10).ToList() }));
        Player p = Game.Start(keepSave: true);
        LevelManager.Main.Area = 2;
        // Held across the reload to check that it is gone.
        GameObject oldCanvas = Host.Find("Canvas");
        MainMenu.Main.ResetData();
        p.Frames(2);
        // Unity's overloaded == reports a destroyed object as null; Assert.Null would see the live
        // C# reference.
        Assert.True(oldCanvas == null);
        Assert.Equal(0, Scene());
        Assert.Equal("Start", Tab());
        Assert.Equal(0, LevelManager.Main.Area);
        Assert.All(LevelManager.Main.Levels, l => Assert.False(l.Completed));
        PlayerData pd = Saved();
        Assert.Equal(Enumerable.Repeat(false, 10), pd.CompletedLevels);
        Assert.Equal(0, pd.Opened);
        Assert.False(pd.Congratulated);
        Assert.False(On("Canvas/Tutorials/List/Level0/Tick"));
        Assert.False(On("Canvas/Levels/List/Level9/Tick"));
        Assert.Empty(Host.Errors);
    }

    // Completing levels 4 to 9 shows the congratulations at the next start, once; OK hides it.
    [Fact]
    public void Congratulations()
    {
        Player p = Game.Start();
        // Only levels 4 to 9; the tutorials are not needed for the congratulations.
        for (int i = 4; i < 10; i++) p.Do("complete " + i);
        p = Game.Start(keepSave: true);
        Assert.True(On("Canvas/Congrats"));
        // The flag is saved as soon as the congratulations are shown.
        Assert.True(Saved().Congratulated);
        p.Do("click Canvas/Congrats/Box/OK");
        p.Frames(20);
        Assert.False(On("Canvas/Congrats"));
        // The saved flag keeps a third start from showing them again.
        Game.Start(keepSave: true);
        Assert.False(On("Canvas/Congrats"));
        Assert.Empty(Host.Errors);
    }

    // One of levels 4 to 9 missing: no congratulations.
    [Theory]
    [InlineData(4, 8)]
    [InlineData(5, 9)]
    public void Congratulations_NeedAllOfFourToNine(int from, int to)
    {
        Player p = Game.Start();
        for (int i = from; i <= to; i++) p.Do("complete " + i);
        Game.Start(keepSave: true);
        Assert.False(On("Canvas/Congrats"));
        Assert.False(Saved().Congratulated);
    }

    // Website, Rate and Email print their URLs.
    [Fact]
    public void Links()
    {
        Player p = Menu(4);
        // Clicked in the order of the expected lines below.
        foreach (string b in new[] { "Website", "Rate", "Email" }) p.Do("click Canvas/Settings/" + b);
        Assert.Equal(new[]
        {
            "OpenURL " + Scenes.Website,
            "OpenURL https://play.google.com/store/apps/details?id=com.Lorbevan.ProjectPrincipia",
            "OpenURL mailto:feedback@studio.example?subject=Project%20Principia&body=",
        }, Game.Log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("OpenURL")));
    }

    // Quick: bars cross, act at half time, end off screen; half: bars stop covering until the next half or a scene load.
    [Fact]
    public void Transitions()
    {
        Player p = Game.Start();
        int acts = 0;
        // With .5 the action runs half way, by frame 31, while the bars still cover the screen.
        TransitionManager.TM.DoQuickTransition(.5f, () => acts++);
        p.Frames(31);
        Assert.Equal(1, acts);
        Assert.All(Bars(), b => Assert.True(b.gameObject.activeSelf));
        p.Frames(40);
        Ended();
        Assert.False(TransitionManager.TM.Transitioning);
        // A half transition runs its action and stops the bars at ±1920, half the parked distance,
        // still covering.
        TransitionManager.TM.DoHalfTransition(.5f, () => acts++);
        p.Frames(40);
        Assert.Equal(2, acts);
        Assert.All(Bars(), b => Assert.Equal(b.name == "Left Bars" ? 1920 : -1920, b.anchoredPosition.x, 1));
        Assert.All(Bars(), b => Assert.True(b.gameObject.activeSelf));
        // The next half transition finishes the first without calling its own action, so acts
        // stays 2.
        TransitionManager.TM.DoHalfTransition(.5f, () => acts++);
        p.Frames(40);
        Assert.Equal(2, acts);
        Ended();
        // A scene load also ends a half transition; the log then shows scene 0 loaded twice, once
        // at the start and once here.
        TransitionManager.TM.DoHalfTransition(.5f, () => SceneManager.LoadScene(0));
        p.Frames(70);
        // Splitting yields one piece more than there are matches.
        Assert.Equal(2, Game.Log.ToString().Split("scene 0 loaded").Length - 1);
        Ended();
    }

    // A transition asked for while one runs is ignored, of either kind.
    [Fact]
    public void TransitionGuard_IgnoresSecond()
    {
        Player p = Game.Start();
        int acts = 0;
        // Tab 4 starts a transition; the press of tab 2 and the half transition during it are
        // ignored, so no action runs and the settings open.
        MainMenu.Main.PressTab(4);
        MainMenu.Main.PressTab(2);
        TransitionManager.TM.DoHalfTransition(.5f, () => acts++);
        p.Frames(70);
        Assert.Equal(0, acts);
        Assert.Equal("Settings", Tab());
        TransitionManager.TM.DoHalfTransition(.5f, () => acts++);
        p.Frames(5);
        // Five frames into a half transition neither this press nor the next transition is taken:
        // acts ends at 1, not 11.
        MainMenu.Main.PressTab(3);
        TransitionManager.TM.DoHalfTransition(.5f, () => acts += 10);
        p.Frames(40);
        Assert.Equal(1, acts);
        Assert.Equal("Settings", Tab());
    }

    // A save is loaded whole (a shorter one too); with none, a fresh one is made, nothing kept from before.
    [Fact]
    public void Load_WithAndWithoutSave()
    {
        PlayerPrefs.DeleteAll();
        // A collection initializer without new adds to the list PlayerData already holds; three
        // entries where a full save has ten.
        PlayerPrefs.SetString("save", Helper.Serialize(new PlayerData { Opened = 1, Congratulated = true, CompletedLevels = { true, false, true } }));
        Player p = Game.Start(keepSave: true);
        Assert.Equal(1, LevelManager.Main.PD.Opened);
        Assert.True(LevelManager.Main.PD.Congratulated);
        // The missing fourth and later entries load as not completed.
        Assert.Equal(new[] { true, false, true, false }, LevelManager.Main.Levels.Take(4).Select(l => l.Completed));
        Assert.True(On("Canvas/Tutorials/List/Level2/Tick"));
        Assert.False(On("Canvas/Tutorials/List/Level1/Tick"));
        // Completing a level writes a full save of ten entries, keeping the three loaded values.
        p.Do("complete 9");
        Assert.Equal(new[] { true, false, true }, Saved().CompletedLevels.Take(3));
        Assert.Equal(10, Saved().CompletedLevels.Count);
        // Without keepSave the start drops the save, and nothing of the loaded progress stays in
        // memory.
        Game.Start();
        Assert.Equal(0, LevelManager.Main.PD.Opened);
        Assert.False(LevelManager.Main.PD.Congratulated);
        Assert.All(LevelManager.Main.Levels, l => Assert.False(l.Completed));
        Assert.False(On("Canvas/Tutorials/List/Level2/Tick"));
        Assert.Empty(Host.Errors);
    }
}
