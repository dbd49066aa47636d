/*
 * Drives the pen in the first level through Host commands. DrawStrokes turns stroke coordinates
 * into per-frame DrawDirection presses while Draw is held, and the test checks the strokes
 * collected under Shapes and what Wipe and Recognize do to them. It also checks the kanji and
 * score that Recognize writes as the last log line. Recognitions reach the drawn list through
 * ShapeDrawer's OnKanjiDrawn event: 土 drawn at scale 1.2 scores above 0.8 and is added, while a
 * scribble scoring at most 0.8 adds nothing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Drawing strokes in a level and recognising them against the shipped gesture files.</summary>
public class DrawingTests : GameTest
{
    readonly List<string> drawn = new List<string>();

    /// <summary>The strokes of 土 as its gesture file has them, in other units and at another place.</summary>
    static readonly float[][] Earth = { new float[] { 25, 60, 75, 60 }, new float[] { 50, 90, 50, 10 }, new float[] { 10, 10, 90, 10 } };
    /// <summary>
    /// One stroke of four segments; drawn at scale 2 it must score no more than 0.8 against the
    /// gesture files.
    /// </summary>
    static readonly float[][] Scribble = { new float[] { 0, 50, 30, 90, 60, 0, 90, 80, 100, 40 } };

    /// <summary>
    /// Turns a frame count into a wait at sixty frames a second, so Frames(10) waits about 0.167
    /// seconds.
    /// </summary>
    static string Frames(int n) => "wait " + (n / 60f).ToString(CultureInfo.InvariantCulture);

    /// <summary>Moves the pen with Draw up, then draws each stroke with Draw held, ten frames a segment.</summary>
    static void DrawStrokes(float[][] strokes, float scale)
    {
        // The pen's offset from where it started. Each move is the difference to the next point,
        // which lets the final step bring the pen back to the origin.
        Vector2 pen = Vector2.zero;
        foreach (float[] s in strokes)
        {
            // A one-frame step jumps to the stroke's start with Draw up; Draw goes down only after
            // DrawDirection is released, so the jump leaves no line.
            Do(Step(new Vector2(s[0], s[1]) * scale - pen, 1), Frames(1), "release DrawDirection", "press Draw", Frames(1));
            pen = new Vector2(s[0], s[1]) * scale;
            for (int i = 2; i < s.Length; i += 2)
            {
                Vector2 next = new Vector2(s[i], s[i + 1]) * scale;
                Do(Step(next - pen, 10), Frames(10), "release DrawDirection");
                pen = next;
            }
            Do("release Draw", Frames(1));
        }
        Do(Step(-pen, 1), Frames(1), "release DrawDirection");
    }

    /// <summary>
    /// Gives each frame's share of the delta. The segment (25,60) to (75,60) at scale 3 is a delta
    /// of (150,0); over 10 frames this prints press DrawDirection 15 0.
    /// </summary>
    static string Step(Vector2 delta, int frames) =>
        string.Format(CultureInfo.InvariantCulture, "press DrawDirection {0} {1}", delta.x / frames, delta.y / frames);

    static Transform Shapes => GameObject.Find("Shapes").transform;

    [Fact]
    public void StrokesDrawnAfterTheStartAreRecognisedAgainstTheGestureFiles()
    {
        Boot();
        // The first EnterDraw comes only 0.3 seconds in and must not bring out the pen; the
        // second, 1.5 seconds later, does.
        Do("click Menu/OpenLevelSelect", "click LevelSelect/Level1", "wait 0.3", "press EnterDraw", "release EnterDraw");
        Assert.Null(GameObject.Find("Pen"));
        Do("wait 1.5", "press EnterDraw", "release EnterDraw");
        ShapeDrawer.Instance.OnKanjiDrawn += (kanji, player) => drawn.Add(kanji);
        Assert.Equal(new Vector3(0, 1), GameObject.Find("Pen").transform.position);

        DrawStrokes(Earth, 3);
        // There is one child per stroke. The third stroke has a single segment held for ten
        // frames, and its line has ten points.
        Assert.Equal(3, Shapes.childCount);
        Assert.Equal(10, Shapes.GetChild(2).GetComponent<LineRenderer>().positionCount);
        Do("press Wipe", Frames(1));
        Assert.Equal(0, Shapes.childCount);
        Assert.NotNull(GameObject.Find("Pen"));

        DrawStrokes(Earth, 1.2f);
        Do("press Recognize", Frames(1));
        // Recognize logs the kanji and its score, separated by a space, as the last log line.
        string[] result = Log.ToString().Trim().Split('\n').Last().Split(' ');
        Assert.Equal("土", result[0]);
        Assert.True(float.Parse(result[1], CultureInfo.InvariantCulture) > 0.8f);
        Assert.Equal(new[] { "土" }, drawn);
        // A successful recognition puts the pen away and clears the strokes.
        Assert.Null(GameObject.Find("Pen"));
        Assert.Equal(0, Shapes.childCount);

        Do("release Recognize", "press EnterDraw", "release EnterDraw");
        DrawStrokes(Scribble, 2);
        Do("press Recognize");
        result = Log.ToString().Trim().Split('\n').Last().Split(' ');
        Assert.True(float.Parse(result[1], CultureInfo.InvariantCulture) <= 0.8f);
        Assert.Equal(new[] { "土" }, drawn);

        Do("release Recognize", "press EnterDraw");
        Assert.NotNull(GameObject.Find("Pen"));
        // Moving the player to x = -8 closes the open pen within two frames.
        PlayerController.Instance.transform.position = new Vector3(-8, 0);
        Do(Frames(2));
        Assert.Null(GameObject.Find("Pen"));
    }
}
