/*
 * Screen wipe made by tweening an Image's fill amount on unscaled time: Open empties it and Close
 * fills it. Reset closes, waits, unpauses if needed, runs an optional callback, then reopens. One
 * instance is kept, and it also starts the win animation and end screen setup.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WipeTransition : MonoBehaviour
{
    public float holdTime = 0.5f;
    public float closeTime;
    public float openTime;

    public Animator levelEndAnimator;
    public EndScreen endScreenManager;

    Image mask;

    public static WipeTransition Instance;

    private void Awake()
    {
        // A later copy destroys itself so that the first instance stays in Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        if (mask == null)
            mask = GetComponent<Image>();
        mask.fillAmount = 1;
        Open();

        Instance = this;
    }

    public void Reset(System.Action doWhileClosed = null)
    {
        StartCoroutine(ResetRoutine(doWhileClosed));
    }

    IEnumerator ResetRoutine(System.Action doWhileClosed = null)
    {
        Close();
        // A realtime wait matches the unscaled tweens, so the wipe completes while paused; the
        // callback runs after closeTime plus holdTime, e.g. 0.5 + 0.5 = 1 second.
        yield return new WaitForSecondsRealtime(closeTime + holdTime);
        if (PauseMenu.paused) PauseMenu.Instance.UnpauseNoVisuals();
        if (doWhileClosed != null) doWhileClosed();
        Open();
    }

    public void Open()
    {
        if (mask == null)
            mask = GetComponent<Image>();
        mask.DOFillAmount(0, openTime).SetEase(Ease.OutCubic).SetUpdate(true);
    }

    public void Close()
    {
        if (mask == null)
            mask = GetComponent<Image>();
        mask.DOFillAmount(1, closeTime).SetEase(Ease.OutCubic).SetUpdate(true);
    }

    public void WinLevel()
    {
        levelEndAnimator.SetBool("Win", true);
        endScreenManager.SetupNextLevel();
    }
}
