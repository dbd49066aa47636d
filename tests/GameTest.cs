using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine world and its own data folder; Debug.Log lines and scene loads go to Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringBuilder Log = new StringBuilder();
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "kanji-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        Engine.Output = line => Log.AppendLine(line);
        GameData.levelsCompleted = 0;
    }

    /// <summary>Starts the example as a player who has seen the intro.</summary>
    protected void Boot()
    {
        PlayerPrefs.SetInt("firstPlay", 1);
        Host.Boot();
    }

    /// <summary>Boots and opens the first button's level, running until the opening wipe has let go.</summary>
    protected PlayerController StartLevel(string button = "Level1")
    {
        Boot();
        Do("click Menu/OpenLevelSelect", "click LevelSelect/" + button, "wait 1.5");
        return PlayerController.Instance;
    }

    /// <summary>From the main menu, with every level completed, opens the last level (world 2, level 3).</summary>
    protected static void OpenLastLevel()
    {
        GameData.levelsCompleted = 27;
        Do("click Menu/OpenLevelSelect", "click Menu/PrevWorld", "click LevelSelect/Level3", "wait 1.5");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
    }

    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();

    protected static Transform Grid => GameObject.Find("KanjiBar/Grid").transform;

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public void Dispose()
    {
        Engine.Reset();
        Engine.Output = Console.WriteLine;
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
