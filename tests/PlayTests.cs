/*
 * Plays the example's first level through Host commands and direct moves of the player's
 * transform. It checks movement, the exit and end screen, the restart trigger and button, the
 * ground and wind tiles, the tile pickup, the learning card, a moving platform, water, and the
 * camera and title effects. StartLevel boots and waits until the opening wipe has let go, so most
 * tests begin with input already live. Many asserts sit between two waits to pin a change to that
 * window of game time.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Playing the example's first level: moving, winning, failing, pickups, platforms and water.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void PlayerWalksAfterTheWipeAndStopsAtObstacles()
    {
        Boot();
        // Move is pressed before the wipe has let go, so half a second later the player has not
        // moved.
        Do("click Menu/OpenLevelSelect", "click LevelSelect/Level1", "press Move 1", "wait 0.5");
        PlayerController pc = PlayerController.Instance;
        Assert.Equal(0f, pc.transform.position.x);
        Do("release Move", "wait 1");
        Assert.True(pc.Grounded);

        Do("press Move 1", "wait 0.2");
        // Walking speed is 5 units a second, and flipX is set while facing right.
        Assert.Equal(5f, pc.Rb.velocity.x, 3);
        Assert.True(pc.GetComponentInChildren<SpriteRenderer>().flipX);
        Assert.True(pc.GetComponent<AudioSource>().isPlaying);
        Assert.True(pc.GetComponentInChildren<ParticleSystem>().isPlaying);
        Do("wait 1");
        // At 5 units a second, 1.2 seconds would reach x 6, so ending at x 2 on the ground shows
        // the obstacle stopped the player.
        Assert.Equal(2f, pc.transform.position.x, 2);
        Assert.Equal(0f, pc.transform.position.y, 2);
        Do("release Move", "wait 0.1");
        // Releasing Move stops the player outright and silences the player's AudioSource.
        Assert.Equal(0f, pc.Rb.velocity.x);
        Assert.False(pc.GetComponent<AudioSource>().isPlaying);
        Do("press Move -1", "wait 0.2");
        Assert.Equal(-5f, pc.Rb.velocity.x, 3);
        Assert.False(pc.GetComponentInChildren<SpriteRenderer>().flipX);
    }

    [Fact]
    public void TouchingTheOpenExitWinsAndContinueLoadsTheNextLevel()
    {
        PlayerController pc = StartLevel();
        var broadcasts = new List<string>();
        KanjiBroadcast.Instance.OnKanjiDrawn += (kanji, player) => broadcasts.Add(kanji);
        // Tile1 burns the haybale, walking left half a second picks up the wind tile, Tile4 uses
        // it, and running right for 1.8 seconds reaches the open exit.
        string[] burnFetchWindAndRun = { "press Tile1", "press Move -1", "wait 0.5", "release Move", "press Tile4", "wait 2.5", "press Move 1", "wait 1.8" };
        Do(burnFetchWindAndRun);
        Assert.True(Get<AudioSource>("Exit").isPlaying);
        Assert.True(pc.GetComponent<Animator>().GetBool("Happy"));
        // The end screen fills in its level names between 1.4 and 2 seconds after this.
        Do("release Move", "press Tile3", "wait 1.4");
        Assert.Equal(new[] { "火", "風" }, broadcasts);
        Assert.Equal("", Get<TMP_Text>("EndScreen/NextLevel").text);
        Do("wait 0.6");
        Assert.True(Get<Animator>("EndScreen").GetBool("Win"));
        Assert.Equal("Meadow 1", Get<TMP_Text>("EndScreen/ThisLevel").text);
        Assert.Equal("Meadow 2", Get<TMP_Text>("EndScreen/NextLevel").text);
        Assert.Equal("Snapshot 1-2", Get<Image>("EndScreen/Snapshot").sprite.name);
        // Continue loads Level1-2 within 1.1 seconds.
        Do("press Continue", "wait 1.1");
        Assert.Equal("Level1-2", Scene);

        // The last level has no next one: the end screen still comes up, and Continue stays put.
        Engine.Reset();
        Boot();
        OpenLastLevel();
        // On the last level the same route still brings up the end screen; Continue then logs that
        // no next level was found and keeps the scene.
        Do(burnFetchWindAndRun);
        Do("release Move", "wait 2");
        Assert.Equal("Riverside 3", Get<TMP_Text>("EndScreen/ThisLevel").text);
        Do("press Continue", "wait 1.1");
        Assert.Contains("No next level found!", Log.ToString());
        Assert.Equal("Level2-3", Scene);
    }

    [Fact]
    public void RestartTriggerAndButtonReloadTheLevelBehindTheWipe()
    {
        PlayerController pc = StartLevel();
        Image wipe = Get<Image>("Wipe");
        Assert.Equal(0f, wipe.fillAmount, 3);
        // x = -8 sets off the restart. Within 0.6 seconds the wipe is fully closed while Level1-1
        // is still the old scene, and 0.5 seconds later a new player stands at the origin.
        pc.transform.position = new Vector3(-8, 0);
        Do("wait 0.6");
        Assert.Equal(1f, wipe.fillAmount, 2);
        Assert.Equal("Level1-1", Scene);
        Do("wait 0.5");
        Assert.NotSame(pc, PlayerController.Instance);
        Assert.Equal(Vector3.zero, PlayerController.Instance.transform.position);

        pc = PlayerController.Instance;
        // The restart button works from the pause menu and leaves timeScale at 1.
        Do("wait 1.5", "press Pause", "click RestartButton", "wait 1.1");
        Assert.NotSame(pc, PlayerController.Instance);
        Assert.Equal(1f, Time.timeScale);
        // There are three Level1-1 scene lines in all: the first load, the trigger's reload and
        // the button's reload. Taking one off for the first load leaves 2.
        Assert.Equal(2, Log.ToString().Split('\n').Count(l => l.StartsWith("[scene] Level1-1")) - 1);
    }

    [Fact]
    public void GroundTileRaisesABlockOnlyOnTheGroundAndWindTurnsTheGustOn()
    {
        PlayerController pc = StartLevel();
        // In the air at y 3 the ground tile does nothing. Once the player has landed, it raises a
        // block under GroundA at the player's x of 0.4, at ground height.
        pc.transform.position = new Vector3(0.4f, 3);
        Do("wait 0.05", "press Tile2", "wait 0.6");
        Assert.Null(GameObject.Find("GroundBlock(Clone)"));
        Do("wait 1", "press Tile2");
        Transform block = GameObject.Find("GroundA/GroundBlock(Clone)").transform;
        Assert.Equal(new Vector3(0.4f, 0), block.position);
        Assert.True(block.GetComponent<Animator>().WasTriggered("Raise"));

        // After the pickup, Tile4 sends out a wind gust.
        Do("press Move -1", "wait 0.5", "release Move", "press Tile4", "wait 0.1");
        Assert.NotNull(GameObject.Find("WindGust(Clone)"));
    }

    [Fact]
    public void PickupAddsItsTileWithTheNextHotkeyAndBouncesAway()
    {
        StartLevel();
        Do("press Move -1", "wait 0.5", "release Move");
        // The picked-up tile becomes the fourth in the grid, with hotkey 4.
        Assert.Equal(4, Grid.childCount);
        Assert.Equal("4", Grid.GetChild(3).Find<TMP_Text>("HotkeyBox/Hotkey").text);
        Assert.NotNull(Grid.GetChild(3).GetComponent<WindTile>());
        // The pickup turns off its collider and rises above 0.3. Walking over it again adds
        // nothing, and within ten seconds it is destroyed.
        Assert.False(Get<BoxCollider2D>("WindPickup").enabled);
        Assert.True(GameObject.Find("WindPickup").transform.position.y > 0.3f);
        Do("press Move -1", "wait 0.1", "release Move", "wait 10");
        Assert.Null(GameObject.Find("WindPickup"));
        Assert.Equal(4, Grid.childCount);
    }

    [Fact]
    public void LearningPausesAndShowsTheCardUntilContinue()
    {
        PlayerController pc = StartLevel();
        // Walking left for 0.9 seconds reaches the tree lesson, which stops time and parents
        // TreeLearn to the player.
        Do("press Move -1", "wait 0.9");
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(pc.transform, GameObject.Find("TreeLearn").transform.parent);
        // TreeLearn settles at (0,1) above the player after half a second, and the card fades in
        // over the next second.
        Do("wait 0.5");
        Assert.Equal(new Vector3(0, 1), GameObject.Find("TreeLearn").transform.localPosition);
        Assert.Equal(0f, Get<CanvasGroup>("LearnCard").alpha);
        Do("wait 1");
        Assert.Equal(1f, Get<CanvasGroup>("LearnCard").alpha, 3);
        Assert.Equal(new[] { "木", "Kana: き", "Romaji: ki", "Meaning: tree" },
            new[] { "Kanji", "Kana", "Romaji", "Meaning" }.Select(n => Get<TMP_Text>("LearnCard/" + n).text));
        float x = pc.transform.position.x;

        // Continue restores time; Move -1 is still held, so the player covers more than 0.5 to the
        // left in 0.2 seconds.
        Do("press Continue", "wait 0.2", "release Move");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(pc.transform.position.x < x - 0.5f);
        Do("wait 0.5");
        // The card fades out within 0.5 seconds, and TreeLearn is no longer under Player.
        Assert.Equal(0f, Get<CanvasGroup>("LearnCard").alpha, 3);
        Assert.Null(GameObject.Find("Player/TreeLearn"));
    }

    [Fact]
    public void PlatformCarriesItsRiderAndMovesByTweenOrVelocity()
    {
        PlayerController pc = StartLevel();
        Transform platform = GameObject.Find("Platform").transform;
        Move move = platform.GetComponent<Move>();
        // Standing on the platform at x 10 makes it the player's parent within 0.1 seconds.
        pc.transform.position = new Vector3(10, 0);
        Do("wait 0.1");
        Assert.Same(platform, pc.transform.parent);
        Do("press Tile2", "wait 1");
        Assert.InRange(platform.position.y, 0f, 1.2f);
        move.MoveUp(2);
        Do("wait 0.6");
        // After MoveUp(2) the platform rests at 1.25, and its rider, carried along, stands at 2.
        Assert.Equal(1.25f, platform.position.y, 3);
        Assert.Equal(2f, pc.transform.position.y, 2);

        // With interruptMoves set, a move started mid-move begins from the current height, so
        // MoveUp(-1) from halfway ends exactly one unit below that point.
        move.interruptMoves = true;
        move.MoveUp(2);
        Do("wait 0.5");
        float halfway = platform.position.y;
        move.MoveUp(-1);
        Do("wait 1.1");
        Assert.Equal(halfway - 1, platform.position.y, 3);

        Do("press Move 1", "wait 1", "release Move");
        // Walking off the platform clears the player's parent.
        Assert.Null(pc.transform.parent);
        move.MoveUpUntilWall();
        Do("wait 4");
        // MoveUpUntilWall stops the platform at y 3.5 and leaves its Rigidbody2D at rest.
        Assert.Equal(3.5f, platform.position.y, 2);
        Assert.Equal(Vector2.zero, platform.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void WaterSlowsThePlayerAndCarriesTheFloatie()
    {
        PlayerController pc = StartLevel();
        Transform floatie = GameObject.Find("Floatie").transform;
        var heights = new List<float>();
        // Samples the floatie's height every 0.1 seconds for three seconds; it bobs between about
        // 0 and 0.25.
        for (int i = 0; i < 30; i++)
        {
            Do("wait 0.1");
            heights.Add(floatie.position.y);
        }
        Assert.InRange(heights.Min(), -0.01f, 0.05f);
        Assert.InRange(heights.Max(), 0.2f, 0.26f);

        // At x 13 the player is in water, where speed and gravity are half of 5 and 1.
        pc.transform.position = new Vector3(13, 0);
        Do("press Move 1", "wait 0.4");
        Assert.Equal(2.5f, pc.MoveSpeed);
        Assert.Equal(0.5f, pc.Rb.gravityScale);
        Assert.Equal(2.5f, pc.Rb.velocity.x, 3);
        Do("wait 2", "release Move");
        // Past x 18 the player is out of the water, and both values are back.
        Assert.True(pc.transform.position.x > 18);
        Assert.Equal(5f, pc.MoveSpeed);
        Assert.Equal(1f, pc.Rb.gravityScale);

        // A controller set to start in water slows the player from its start.
        Object.Destroy(pc.GetComponent<SpeedController>());
        // The wait lets the destroy go through before the new controller is added.
        Do("wait 0.1");
        SpeedController inWater = pc.gameObject.AddComponent<SpeedController>();
        inWater.pc = pc;
        inWater.waterSpeedFactor = inWater.waterGravityFactor = 0.5f;
        inWater.startInWater = true;
        pc.transform.position = new Vector3(15.5f, 0);
        Do("wait 0.1");
        Assert.Equal(2.5f, pc.MoveSpeed);
        Assert.Equal(0.5f, pc.Rb.gravityScale);

        // Tile3 lifts the floatie to between about 1.25 and 1.5 within 1.6 seconds.
        Do("press Tile3", "wait 1.6");
        Assert.InRange(floatie.position.y, 1.24f, 1.51f);
    }

    [Fact]
    public void CameraShakesAndSnapsBackAndTheBackgroundFollowsThePlayer()
    {
        PlayerController pc = StartLevel();
        Transform background = GameObject.Find("Background").transform;
        Vector3 rest = Camera.main.transform.position;
        // Tile1 shakes the camera, and pausing snaps it straight back to its rest position.
        Do("press Tile1", "wait 0.1");
        Assert.NotEqual(rest, Camera.main.transform.position);
        Do("press Pause");
        Assert.Equal(rest, Camera.main.transform.position);
        Do("press Pause", "press Move 1", "wait 1");
        // Walking right for a second moves the background to x 0.5. With the player moved to x 13,
        // it returns to x 0.
        Assert.Equal(0.5f, background.position.x, 1);
        pc.transform.position = new Vector3(13, 0);
        Do("release Move", "wait 1");
        Assert.Equal(0f, background.position.x, 2);
        TMP_Text title = Get<TMP_Text>("LevelTitle/Text");
        // The title text has eight characters.
        Assert.Equal(8, title.textInfo.characterCount);
        // The first letter's mesh corner is lifted by the wave, and kept in its place in the row.
        Vector3 corner = title.textInfo.meshInfo[0].vertices[0];
        Assert.Equal(0f, corner.x);
        Assert.InRange(corner.y, 0.5f, 5f);
    }
}
