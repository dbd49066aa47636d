/*
 * Builds small scenes by hand with Engine.RegisterScene and runs them with Engine.Start,
 * Engine.Run and Engine.Frame, using the game's own components. The tests check game time under
 * timeScale, Instantiate on a prefab held under an inactive root, the hand-over of singletons on a
 * scene change, and the Jisho's save file. Each scene builder stores the objects it makes in the
 * test's locals so the asserts can reach them after the scene has started.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The engine stand-in's core, through the game's own classes in small scenes.</summary>
public class EngineTests : GameTest
{
    [Fact]
    public void ChangeScenesAfterWaitsForGameTime()
    {
        // The timer needs two seconds of game time before it moves on to MainMenu.
        Engine.RegisterScene("First", () => new GameObject("Timer").AddComponent<ChangeScenesAfter>().changeAfter = 2f);
        Engine.RegisterScene("MainMenu", () => { });
        Engine.Start();
        // 1.9 seconds is short of the two, so the scene stays.
        Engine.Run(1.9f);
        Assert.Equal("First", Scene);
        // With timeScale at 0, game time stands still, so five more seconds of running change
        // nothing.
        Time.timeScale = 0;
        Engine.Run(5f);
        Assert.Equal("First", Scene);
        Time.timeScale = 1;
        // Back at full speed, 0.2 seconds take game time to 2.1, which is past the two seconds.
        Engine.Run(0.2f);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void InstantiatedTileGetsItsOwnParts()
    {
        KanjiTile prefab = null;
        TMP_Text label = null;
        GameObject parent = null;
        // The prefab sits under an inactive root, with its hotkey label two levels down inside
        // Box.
        Engine.RegisterScene("Tiles", () =>
        {
            var root = new GameObject("Prefabs");
            root.SetActive(false);
            var tile = new GameObject("Tile");
            tile.transform.SetParent(root.transform);
            label = new GameObject("Hotkey").AddComponent<TMP_Text>();
            label.transform.SetParent(new GameObject("Box").transform);
            label.transform.parent.SetParent(tile.transform);
            tile.AddComponent<Button>();
            prefab = tile.AddComponent<KanjiTile>();
            prefab.kanjiFX = tile.AddComponent<KanjiFX>();
            // hotkey is a private field, so reflection wires the label in.
            typeof(KanjiTile).GetField("hotkey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(prefab, label);
            parent = new GameObject("Bar");
        });
        Engine.Start();

        KanjiTile copy = Object.Instantiate(prefab.gameObject, parent.transform).GetComponent<KanjiTile>();
        copy.Init(null, 0, "1");

        Assert.Same(parent.transform, copy.transform.parent);
        Assert.Same(copy.GetComponent<KanjiFX>(), copy.kanjiFX);
        // Init wrote "1" only to the copy's own label, so the prefab's label stays empty. The
        // copy's Button also gets its own onClick event rather than the prefab's.
        Assert.Equal("1", copy.GetComponentInChildren<TMP_Text>().text);
        Assert.Equal("", label.text);
        Assert.NotSame(prefab.GetComponent<Button>().onClick, copy.GetComponent<Button>().onClick);
    }

    [Fact]
    public void SingletonsAreFoundBeforeAwakeAndGiveWayWhenDestroyed()
    {
        WipeTransition first = null, second = null;
        AudioManager early = null;
        Engine.RegisterScene("A", () =>
        {
            first = Wipe();
            var go = new GameObject("AudioManager");
            AudioManager audio = go.AddComponent<AudioManager>();
            audio.musicSource = audio.miscSFXSource = go.AddComponent<AudioSource>();
            // Instance is read during the scene's setup, before any Awake has run, and is still
            // the same object once the scene is running.
            early = AudioManager.Instance;
        });
        Engine.RegisterScene("B", () => second = Wipe());
        Engine.Start();
        Engine.Frame();
        Assert.Same(first, WipeTransition.Instance);
        Assert.NotNull(early);
        // NotNull checks only the reference. == on the engine's Object also counts a destroyed
        // object as null, and the check on first after the scene change relies on that.
        Assert.True(early != null);
        Assert.Same(early, AudioManager.Instance);
        Assert.True(early.musicSource.isPlaying);

        // Loading B destroys A's wipe, so it compares equal to null and B's wipe becomes the
        // instance.
        UnityEngine.SceneManagement.SceneManager.LoadScene("B");
        Engine.Frame();

        Assert.True(first == null);
        Assert.Same(second, WipeTransition.Instance);
        Assert.True(second != null);
    }

    static WipeTransition Wipe()
    {
        var go = new GameObject("Wipe");
        go.AddComponent<Image>();
        return go.AddComponent<WipeTransition>();
    }

    [Fact]
    public void JishoSavesItsPhrasesAndLoadsThemBack()
    {
        Directory.CreateDirectory(DataPath);
        // The file marks 火 and 水 as learned; 木 is in the list but not in the file.
        File.WriteAllLines(Path.Combine(DataPath, "learnedKanji.kanji"), new[] { "火", "水" });
        Engine.RegisterScene("Book", () =>
        {
            var list = new[] { "火", "水", "木" }.Select(k =>
            {
                var entry = new GameObject(k);
                typeof(KanjiTile).GetField("kanjiPhrase", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(entry.AddComponent<KanjiTile>(), k);
                return entry;
            }).ToArray();
            new GameObject("Jisho").AddComponent<Jisho>().kanjiList = list;
        });
        Engine.Start();

        // The file is deleted before Save, so the two lines Save writes come from what the Jisho
        // loaded at start.
        File.Delete(Path.Combine(DataPath, "learnedKanji.kanji"));
        Object.FindObjectOfType<Jisho>().Save();

        Assert.Equal(new[] { "火", "水" }, File.ReadAllLines(Path.Combine(DataPath, "learnedKanji.kanji")));
        // A restart reads the file that Save just wrote, and saving again keeps the same two
        // lines.
        Engine.Start();
        Object.FindObjectOfType<Jisho>().Save();
        Assert.Equal(new[] { "火", "水" }, File.ReadAllLines(Path.Combine(DataPath, "learnedKanji.kanji")));
    }
}
