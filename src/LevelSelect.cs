/*
 * Fills the child level buttons with the current world's slice of the level list, moves between
 * worlds with wraparound, and loads a level's scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour
{
    public AllLevels allLevels;

    public int worldCount = 2;

    private int currWorld = 0;
    private readonly int levelsPerWorld = 25;

    public void SetupLevelSelect(bool changingWorlds)
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // Child i shows level i + currWorld * 25, e.g. child 2 in world index 1 is list entry
            // 27, labelled 2 - 3; the list must hold that many entries.
            transform.GetChild(i).GetComponent<LevelSelectButton>().SetupLevelIcon(allLevels.levels[i + currWorld * levelsPerWorld], this, currWorld+1, i+1, changingWorlds);
        }
    }

    public void NextWorld()
    {
        // With worldCount 2, NextWorld goes 0, 1, 0 and PrevWorld wraps 0 back to worldCount - 1,
        // which is 1.
        currWorld = (currWorld + 1) % worldCount;
        SetupLevelSelect(true);
    }

    public void PrevWorld()
    {
        currWorld--;
        if (currWorld < 0)
            currWorld = worldCount - 1;
        SetupLevelSelect(true);
    }


    public void PlayLevel(LevelAsset la)
    {
        SceneManager.LoadScene(la.sceneName);
    }

    public void PlayLevelOne()
    {
        SceneManager.LoadScene(allLevels.levels[0].sceneName);
    }

    public void QuitToDesktop()
    {
        Application.Quit();
    }
}
