/*
 * Plays the example's first level through Host commands and checks the kanji bar's tiles. A
 * pressed tile shows its kanji and kana, shakes the camera, raises the vignette and plays a sound,
 * and its phrase reaches KanjiBroadcast listeners between 0.4 and 0.6 seconds later. The listeners
 * include the fire, the haybale and the water in the level. Further tests cover how the pause menu
 * stops time and input and skips levels, and how the jisho lists and shows entries. Finding.Find
 * walks named, active children so the asserts can reach nested UI.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

/// <summary>The kanji bar, its listeners, the pause menu and the jisho, in the example's first level.</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Phrases heard by the listener that Listen adds to KanjiBroadcast.
    /// </summary>
    readonly List<string> broadcasts = new List<string>();

    void Listen() => KanjiBroadcast.Instance.OnKanjiDrawn += (kanji, player) => broadcasts.Add(kanji);

    [Fact]
    public void TilesPlayTheirEffectsAndBroadcastAfterActivateTime()
    {
        Boot();
        // Half a second in, the grid has no tiles yet; they are there by 1.5 seconds, labelled
        // with hotkeys 1 to 3.
        Do("click Menu/OpenLevelSelect", "click LevelSelect/Level1", "wait 0.5");
        Assert.Equal(0, Grid.childCount);
        Do("wait 1");
        Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, 3).Select(i => Grid.GetChild(i).Find<TMP_Text>("HotkeyBox/Hotkey").text));
        Listen();
        Transform fire = Grid.GetChild(0);
        Vector3 camera = Camera.main.transform.position;

        Do("press Tile1", "release Tile1", "wait 0.1");
        Assert.Equal("火", Get<TMP_Text>("KanjiBar/GiantKanji").text);
        Assert.Equal("ひ", Get<TMP_Text>("KanjiBar/GiantKana").text);
        Assert.NotEqual(camera, Camera.main.transform.position);
        Assert.True(Get<UnityEngine.Rendering.Volume>("FXVolume").profile.components.OfType<Vignette>().Single().intensity.value > 0);
        Assert.Equal("ひ", fire.Find<TMP_Text>("KanaLabel").text);
        Assert.NotNull(fire.Find<Image>("Cracks"));
        Assert.Equal("Success", fire.GetComponent<AudioSource>().lastOneShot.name);
        // By 0.6 seconds after Tile1 only 火 has been broadcast; the Tile3 press at 0.1 has added
        // nothing by then.
        Do("press Tile3", "release Tile3", "wait 0.3");
        Assert.Empty(broadcasts);
        Do("wait 0.2");
        Assert.Equal(new[] { "火" }, broadcasts);

        // Using Tile1 a second time plays Failure and broadcasts nothing.
        Do("press Tile1", "wait 0.6");
        Assert.Equal("Failure", fire.GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal(new[] { "火" }, broadcasts);

        // While paused, neither the Tile3 hotkey nor a click on the water tile does anything.
        // After unpausing, the click alone broadcasts 水.
        Do("press Pause", "press Tile3", "click KanjiBar/Grid/Tile mizu(Clone)", "press Pause", "wait 0.6");
        Assert.Equal(new[] { "火" }, broadcasts);
        Do("click KanjiBar/Grid/Tile mizu(Clone)", "wait 0.6");
        Assert.Equal(new[] { "火", "水" }, broadcasts);
    }

    [Fact]
    public void BroadcastPhrasesDriveTheListeners()
    {
        PlayerController pc = StartLevel();
        Do("press Tile1", "wait 0.6");
        // The fire that 火 spawns burns between y 0 and 0.5. A second later the haybale has lost
        // its collider and is burning, and a second after that it is gone.
        Transform flame = GameObject.Find("Fire(Clone)").transform;
        Assert.True(flame.position.y < 0.5f && flame.position.y > 0);
        Assert.True(flame.GetComponent<ParticleSystem>().isPlaying);
        Do("wait 1");
        Assert.False(Get<BoxCollider2D>("Haybale").enabled);
        Assert.True(Get<Animator>("Haybale").GetBool("Burned"));
        Do("wait 1");
        Assert.Null(GameObject.Find("Haybale"));

        // Tile4 exists only after walking left over the pickup.
        Do("press Move -1", "wait 0.5", "release Move", "press Tile4", "wait 0.6");
        Assert.NotNull(GameObject.Find("Exit"));

        // After the restart, Tile1 and then Tile3 0.8 seconds later: the fire stops where it is,
        // the Water reaches y 1 and the haybale keeps its collider.
        Do("click RestartButton", "wait 2.1", "press Tile1", "wait 0.8", "press Tile3", "wait 0.6");
        flame = GameObject.Find("Fire(Clone)").transform;
        float stoppedAt = flame.position.y;
        Assert.False(flame.GetComponent<ParticleSystem>().isPlaying);
        Do("wait 1");
        Assert.Equal(1f, GameObject.Find("Water").transform.position.y, 2);
        Assert.Equal(stoppedAt, flame.position.y);
        Assert.True(Get<BoxCollider2D>("Haybale").enabled);
    }

    [Fact]
    public void PauseStopsTimeAndInputsAndLeavesTheLevel()
    {
        PlayerController pc = StartLevel();
        Transform panel = GameObject.Find("PauseMenu/Panel").transform;
        Do("press Pause", "wait 0.6");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Vector3.zero, panel.position);
        // Inputs pressed while paused have no effect: no GiantKanji appears, and the Move press
        // does not move the player even after play resumes.
        Do("press Tile1", "press Move 1", "wait 0.5");
        Assert.False(GameObject.Find("KanjiBar/GiantKanji"));
        Do("press Pause", "wait 0.6");
        Assert.Equal(1f, Time.timeScale);
        // Unpaused, the panel is back up at y 10.
        Assert.Equal(10f, panel.position.y, 3);
        Assert.Equal(0f, pc.transform.position.x, 3);
        Do("press Tile1", "wait 0.1");
        Assert.True(GameObject.Find("KanjiBar/GiantKanji"));

        // SkipLevel loads the next level, Level1-2, within 1.1 seconds.
        Do("press Pause", "click PauseMenu/Panel/SkipLevel", "wait 1.1");
        Assert.Equal("Level1-2", Scene);
        Do("wait 1", "press Pause", "click PauseMenu/Panel/MainMenu", "wait 1.1");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1f, Time.timeScale);

        // The last level has nothing to skip to, so the wipe opens on it again.
        OpenLastLevel();
        // With no later level, the wipe reopens on Level2-3 and is back to zero fill after 1.6
        // seconds.
        Do("press Pause", "click PauseMenu/Panel/SkipLevel", "wait 1.6");
        Assert.Equal("Level2-3", Scene);
        Assert.Equal(0f, Get<Image>("Wipe").fillAmount, 3);
        Do("press Pause");
        // Execute returns false for the Quit click.
        Assert.False(Host.Execute("click PauseMenu/Panel/Quit"));
    }

    [Fact]
    public void JishoListsEveryKanjiAndShowsTheChosenOne()
    {
        StartLevel();
        Transform entries = GameObject.Find("JishoMenu/Book/Entries").transform;
        // The entries appear in this order, and jisho entries carry no HotkeyBox.
        Assert.Equal(new[] { "火", "土", "水", "風", "木" }, Enumerable.Range(0, entries.childCount).Select(i => entries.GetChild(i).Find<TMP_Text>("Kanji").text));
        Assert.Null(entries.GetChild(0).Find<Transform>("HotkeyBox"));

        // Opening the jisho stops time and opens the book; closing it restores time.
        Do("press Jisho");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Get<Animator>("JishoMenu/Book").GetBool("Open"));
        Do("click JishoMenu/Book/Entries/Tile mizu(Clone)");
        Assert.Equal(new[] { "水", "みず", "mizu", "water" },
            new[] { "Kanji", "Kana", "Romaji", "Definition" }.Select(n => Get<TMP_Text>("JishoMenu/Book/" + n).text));
        Do("press Jisho");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Get<Animator>("JishoMenu/Book").GetBool("Open"));
    }
}

static class Finding
{
    /// <summary>
    /// Follows the path one name at a time, looking only at active children and taking the first
    /// child with that name. A missing or inactive step gives default, which is null for components
    /// and Transform; otherwise the result is the last child's component of type T.
    /// </summary>
    public static T Find<T>(this Transform t, string path)
    {
        foreach (string name in path.Split('/'))
        {
            t = Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy);
            if (t == null) return default;
        }
        return t.GetComponent<T>();
    }
}
