/*
 * Plays a fixed, timed intro sequence in one coroutine and then loads nextScene. Each step toggles
 * marker objects, animator flags or DOTween moves, separated by WaitForSeconds pauses that add up
 * to 14.2 seconds: 3.5, 1, 2, 2, 1, 0.5, 1.2, 1 and 2.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroCutscene : MonoBehaviour
{
    public string nextScene;
    public Animator pingAnimator;
    public GameObject gwenAnimator;

    public GameObject questionMark, exclamationMark, sadFace;

    public GameObject jisho;

    /// <summary>
    /// ANIMATION
    /// </summary>
    int walkingParam = Animator.StringToHash("Walking");
    int happyParam = Animator.StringToHash("Happy");
    int receivingParam = Animator.StringToHash("Receiving");

    private void Start()
    {
        StartCoroutine(CutsceneRoutine());
    }

    IEnumerator CutsceneRoutine()
    {
        yield return new WaitForSeconds(3.5f);

        exclamationMark.SetActive(true);
        yield return new WaitForSeconds(1f);
        exclamationMark.SetActive(false);

        pingAnimator.SetBool(walkingParam, true);
        // The move lasts 2.2 seconds but Walking is cleared after 2, so the last 0.2 seconds of
        // movement play without the walk flag.
        pingAnimator.transform.DOMoveX(3f, 2.2f);
        yield return new WaitForSeconds(2f);
        pingAnimator.SetBool(walkingParam, false);

        yield return new WaitForSeconds(2f);
        questionMark.SetActive(true);
        yield return new WaitForSeconds(1f);
        questionMark.SetActive(false);

        pingAnimator.gameObject.SetActive(false);
        jisho.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        // The sprite on the child renderer is flipped before the object moves to x = 2 over 1.5
        // seconds.
        gwenAnimator.GetComponentInChildren<SpriteRenderer>().flipX = true;
        gwenAnimator.transform.DOMoveX(2f, 1.5f);

        yield return new WaitForSeconds(1.2f);

        yield return new WaitForSeconds(1f);

        sadFace.SetActive(true);

        yield return new WaitForSeconds(2f);

        SceneManager.LoadScene(nextScene);
    }
}
