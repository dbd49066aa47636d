/*
 * Boots the example from an empty data folder and checks the menus and saved state. First play
 * runs the intro, level select unlocks buttons by GameData.levelsCompleted, the volume sliders set
 * mixer values, and DataSaver reads and writes the progress file. Engine.Reset followed by a boot
 * stands for a restart, so anything that survives it was kept by the game's own saving.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Start, intro, level select, volume and the progress file.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void FirstRunPlaysTheIntroWhileTheMenuMusicCarriesOn()
    {
        Directory.CreateDirectory(DataPath);
        // A progress file with three levels done. Host.Boot is called without GameTest.Boot, so
        // firstPlay is unset and the intro plays.
        File.WriteAllText(Path.Combine(DataPath, "PinguData.data"), "LEVELS COMPLETED: 3\n");
        Host.Boot();

        Assert.Equal("Intro", Scene);
        Assert.Equal(3, GameData.levelsCompleted);
        AudioManager music = AudioManager.Instance;
        Assert.True(music.musicSource.isPlaying);
        Do("wait 15");
        Assert.Equal("MainMenu", Scene);
        // The same AudioManager carries over from the intro to the menu, stays the only one alive,
        // and keeps its music playing.
        Assert.Same(music, AudioManager.Instance);
        Assert.Single(Engine.LiveObjects(), go => go.GetComponent<AudioManager>() != null);
        Assert.True(music.musicSource.isPlaying);

        // After the intro has run, the next boot opens the main menu directly.
        Engine.Reset();
        Host.Boot();
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void IntroShowsItsMarksMovesItsCharactersAndGoesOn()
    {
        Host.Boot();
        Transform ping = GameObject.Find("Ping").transform, gwen = GameObject.Find("Gwen").transform;
        // The exclamation mark shows between 3.4 and 3.6 seconds. By 6.8 Ping is at x 3, the
        // question mark is up by 8.8, and at 11.8 Ping is gone and Gwen stands at x 2 facing the
        // other way.
        Do("wait 3.4");
        Assert.Null(GameObject.Find("ExclamationMark"));
        Do("wait 0.2");
        Assert.NotNull(GameObject.Find("ExclamationMark"));
        Do("wait 3.2");
        Assert.Equal(3f, ping.position.x, 2);
        Do("wait 2");
        Assert.NotNull(GameObject.Find("QuestionMark"));
        Do("wait 3");
        Assert.Null(GameObject.Find("Ping"));
        Assert.Equal(2f, gwen.position.x, 2);
        Assert.True(gwen.GetComponentInChildren<SpriteRenderer>().flipX);
        Do("wait 0.7");
        Assert.NotNull(GameObject.Find("SadFace"));
        Do("wait 1.6");
        // The menu loads between 14.1 and 14.5 seconds.
        Assert.Equal("Intro", Scene);
        Do("wait 0.4");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void LevelSelectShowsEachWorldAndLoadsItsLevels()
    {
        Boot();
        Do("click Menu/OpenLevelSelect");
        Assert.True(Get<Animator>("Menu").GetBool("OpenLevelSelect"));
        // Labels read world and level, then the world's name. With nothing completed, only Level1
        // can be clicked.
        Assert.Equal("1 - 1\nMeadow 1", Get<TMP_Text>("LevelSelect/Level1").text);
        Assert.Equal("Snapshot 1-1", Get<Image>("LevelSelect/Level1").sprite.name);
        Assert.True(Get<Button>("LevelSelect/Level1").interactable);
        Assert.False(Get<Button>("LevelSelect/Level2").interactable);

        // 25 levels a world: with 25 done, world 2's first level is open and its second is not.
        GameData.levelsCompleted = 25;
        // NextWorld slides the buttons in: 0.2 seconds after the click Level1 is still above 0.1,
        // and it rests at 0 by 0.7.
        Do("click Menu/NextWorld", "wait 0.2");
        Assert.Equal("2 - 1\nRiverside 1", Get<TMP_Text>("LevelSelect/Level1").text);
        Assert.True(Get<Button>("LevelSelect/Level1").interactable);
        Assert.False(Get<Button>("LevelSelect/Level2").interactable);
        Assert.True(GameObject.Find("LevelSelect/Level1").transform.position.y > 0.1f);
        Do("wait 0.5");
        Assert.Equal(0f, GameObject.Find("LevelSelect/Level1").transform.position.y);
        // After world 2, NextWorld shows world 1 again, where 25 completed levels open Level2;
        // PrevWorld from world 1 goes back to world 2.
        Do("click Menu/NextWorld");
        Assert.Equal("1 - 3\nMeadow 3", Get<TMP_Text>("LevelSelect/Level3").text);
        Assert.True(Get<Button>("LevelSelect/Level2").interactable);
        Do("click Menu/PrevWorld");
        Assert.Equal("2 - 3\nRiverside 3", Get<TMP_Text>("LevelSelect/Level3").text);

        // The locked Level2 of world 2 ignores the click, while Level1 loads Level2-1.
        Do("click LevelSelect/Level2", "wait 0.1");
        Assert.Equal("MainMenu", Scene);
        Do("click LevelSelect/Level1", "wait 0.1");
        Assert.Equal("Level2-1", Scene);

        Engine.Reset();
        Boot();
        Do("click Menu/PlayLevelOne", "wait 0.1");
        Assert.Equal("Level1-1", Scene);
        Engine.Reset();
        Boot();
        // Execute returns false for the menu's Quit click.
        Assert.False(Host.Execute("click Menu/Quit"));
    }

    [Fact]
    public void VolumeSlidersShowAndSaveTheVolumes()
    {
        Boot();
        var settings = Get<VolumeSettings>("Settings");
        // The default volume is 60 on the slider. The mixer gets 0.01 + 20·log10(0.6), about -4.43
        // dB.
        Assert.Equal(60f, settings.masterSlider.value, 3);
        settings.audioMixer.GetFloat("MASTER_VOL", out float master);
        Assert.Equal(0.01f + 20 * Mathf.Log10(0.6f), master, 4);

        // Setting the slider to 25 gives 0.01 + 20·log10(0.25), about -12.03 dB.
        Do("slide Settings/Music 25");
        settings.audioMixer.GetFloat("MUSIC_VOL", out float music);
        Assert.Equal(0.01f + 20 * Mathf.Log10(0.25f), music, 4);

        Engine.Reset();
        Boot();
        // After a restart, the music slider comes back at 25 and SFX keeps its default of 60.
        Assert.Equal(25f, Get<Slider>("Settings/Music").value, 3);
        Assert.Equal(60f, Get<Slider>("Settings/SFX").value, 3);
    }

    [Fact]
    public void ProgressFileSavesAndLoadsTheLevelsCompleted()
    {
        Boot();
        var saver = Object.FindObjectOfType<DataSaver>();
        string file = Path.Combine(DataPath, "PinguData.data");
        GameData.levelsCompleted = 4;
        // LoadFile here leaves the 4 set just before it.
        saver.LoadFile();
        Assert.Equal(4, GameData.levelsCompleted);

        GameData.levelsCompleted = 7;
        saver.SaveFile();
        Assert.Equal("LEVELS COMPLETED: 7", File.ReadAllLines(file).First());
        GameData.levelsCompleted = 0;
        saver.LoadFile();
        Assert.Equal(7, GameData.levelsCompleted);

        // A count that is not a number loads as 0.
        File.WriteAllText(file, "LEVELS COMPLETED: lots\n");
        saver.LoadFile();
        Assert.Equal(0, GameData.levelsCompleted);
    }
}
