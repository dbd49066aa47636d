/*
 * Waits changeAfter seconds from start, 14 by default, then loads sceneName, MainMenu unless set
 * otherwise.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScenesAfter : MonoBehaviour
{
    public float changeAfter = 14f;
    public string sceneName = "MainMenu";

    private void Start()
    {
        StartCoroutine(ChangeRoutine());
    }

    IEnumerator ChangeRoutine()
    {
        // WaitForSeconds runs on scaled time, so a timeScale of 0 holds the switch back.
        yield return new WaitForSeconds(changeAfter);
        SceneManager.LoadScene(sceneName);
    }
}
