using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. It registers the scenes, loads scene 0, runs the frames and
/// turns typed commands into input, one command a line.
/// </summary>
public static class Host
{
    /// <summary>The input actions of the scene that is loaded, bound by its builder.</summary>
    public static InputActionAsset Actions;

    public static void Main()
    {
        Boot();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Execute(line)) break;
        }
    }

    /// <summary>Registers the scenes, puts the gesture files in the data folder, loads scene 0 and runs its first frame.</summary>
    public static void Boot()
    {
        Scenes.Register();
        string gestures = Path.Combine(AppContext.BaseDirectory, "Gestures");
        if (Directory.Exists(gestures))
        {
            foreach (string file in Directory.GetFiles(gestures, "*.xml"))
            {
                string target = Path.Combine(Application.persistentDataPath, Path.GetFileName(file));
                if (!File.Exists(target)) File.Copy(file, target);
            }
        }
        Engine.Start();
        Engine.Frame();
    }

    /// <summary>Runs one command; false when the program is to end.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "press":
                    Action(words[1])?.Press(new Vector2(Number(words, 2, 1), Number(words, 3, 0)));
                    break;
                case "release":
                    Action(words[1])?.Release();
                    break;
                case "click":
                    Button button = Find<Button>(string.Join(" ", words.Skip(1)));
                    if (button != null && button.interactable) button.onClick.Invoke();
                    break;
                case "slide":
                    Slider slider = Find<Slider>(string.Join(" ", words.Skip(1).Take(words.Length - 2)));
                    if (slider != null) slider.value = Number(words, words.Length - 1, 0);
                    break;
                case "wait":
                    Engine.Run(Number(words, 1, 0));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Engine.Output("Unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            Engine.Output(e is IndexOutOfRangeException ? "Missing argument for " + words[0] : "Exception: " + (e.InnerException ?? e).Message);
        }
        return !Engine.QuitRequested;
    }

    static float Number(string[] words, int index, float fallback) =>
        index < words.Length ? float.Parse(words[index], CultureInfo.InvariantCulture) : fallback;

    static InputAction Action(string name)
    {
        InputAction action = Actions?.FindAction(name);
        if (action == null) Engine.Output("No action " + name + " in this scene");
        return action;
    }

    static T Find<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        T found = go == null ? null : go.GetComponent<T>();
        if (found == null) Engine.Output("No active " + typeof(T).Name + " at " + path);
        return found;
    }

    static void Show()
    {
        Engine.Output("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", timeScale " + Time.timeScale);
        foreach (GameObject go in Engine.LiveObjects().Where(g => g.activeInHierarchy))
        {
            TMP_Text text = go.GetComponent<TMP_Text>();
            Engine.Output(PathOf(go.transform) + " " + go.transform.position + (text == null ? "" : " \"" + text.text.Replace("\n", "\\n") + "\""));
        }
    }

    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}
