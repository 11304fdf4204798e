using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, with its saved progress in a temporary file.
public static class Game
{
    public static readonly StringWriter Log = new StringWriter();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void KeepSaveAside()
    {
        Environment.SetEnvironmentVariable("PRINCIPIA_PREFS", Path.Combine(Path.GetTempPath(), "principia-tests-" + Environment.ProcessId + ".json"));
    }

    // The menu, after a first start unless keepSave.
    public static Player Start(bool keepSave = false)
    {
        Host.Reset();
        if (!keepSave) PlayerPrefs.DeleteAll();
        Log.GetStringBuilder().Clear();
        var player = new Player(Log);
        player.Start();
        return player;
    }

    // A level scene (2) or the tutorial level (1), reached after the menu has been loaded once.
    public static Player Level(int scene = 2)
    {
        Player player = Start();
        SceneManager.LoadScene(scene);
        player.Frames(3);
        return player;
    }
}
