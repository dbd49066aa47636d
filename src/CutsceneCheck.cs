/*
 * Sends the first run to the Intro scene, setting firstPlay to 1 beforehand so later starts stay
 * put.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneCheck : MonoBehaviour
{
    private void Start()
    {
        if (PlayerPrefs.GetInt("firstPlay", 0) == 0)
        {
            PlayerPrefs.SetInt("firstPlay", 1);
            SceneManager.LoadScene("Intro");
        }
    }
}
