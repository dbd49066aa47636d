/*
 * Freezes and resumes a level: pausing raises OnPauseNoVisuals, turns off input on every listed
 * controller that implements IInputReceivable, sets Time.timeScale to 0, then fades in a
 * background and slides the panel down. PauseInput is subscribed to the player's pause input and
 * flips between the two states using the static paused flag. The NoVisuals halves can be used
 * alone for freezing without the panel, and GoMainMenu and SkipLevel unfreeze before handing a
 * scene load to WipeTransition.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public delegate void PauseDelegate();

    public GameObject pauseMenu;
    public CanvasGroup fadeBG;

    [Header("Timing")]
    public float inTime = 0.5f;

    public GameObject pausePanel;
    public Transform moveDownPoint;
    public Transform moveUpPoint;
    Tween moveTween;

    public string mainMenuScene;

    [Header("Input Controllers")]
    public GameObject[] inputControllers;

    public static PauseMenu Instance;
    /// <summary>
    /// Static, so it is shared by every PauseMenu, JishoMenu included; OnEnable resets it to false
    /// on each enable.
    /// </summary>
    public static bool paused = false;

    public static event PauseDelegate OnPauseNoVisuals;

    private void OnEnable()
    {
        Instance = this;
        paused = false;
    }

    protected virtual void Start()
    {
        PlayerController.Instance.OnPauseInput += PauseInput;
        
    }

    protected virtual void OnDisable()
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.OnPauseInput -= PauseInput;
        }
    }

    protected void PauseInput(InputAction.CallbackContext val)
    {
        TogglePause();
    }

    void TogglePause()
    {
        if (paused)
        {
            Unpause();
        }
        else
        {
            Pause();
        }
    }

    public virtual void Pause()
    {
        PauseNoVisuals();

        fadeBG.blocksRaycasts = true;
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while timeScale is 0.
        fadeBG.DOFade(1f, inTime).SetUpdate(true);
        
        // Killing the running slide first keeps a quick pause and unpause from leaving two tweens
        // moving the panel at once.
        if (moveTween != null)
        {
            moveTween.Kill();
        }
        moveTween = pausePanel.transform.DOMove(moveDownPoint.position, inTime).SetUpdate(true);
    }

    public virtual void Unpause()
    {
        UnpauseNoVisuals();

        fadeBG.blocksRaycasts = false;
        fadeBG.DOFade(0f, inTime).SetUpdate(true);
        if (moveTween != null)
        {
            moveTween.Kill();
        }
        moveTween = pausePanel.transform.DOMove(moveUpPoint.position, inTime).SetUpdate(true);
    }

    /// <summary>
    /// Stop dictionary from triggering Pause without flashy effects
    /// </summary>
    public void PauseNoVisuals()
    {
        // Listeners such as Screenshake run before timeScale drops to 0.
        OnPauseNoVisuals?.Invoke();

        paused = true;

        for (int i = 0; i < inputControllers.Length; i++)
        {
            // Controllers without an IInputReceivable component are skipped silently.
            if (inputControllers[i].TryGetComponent<IInputReceivable>(out IInputReceivable inputReceiver))
            {
                inputReceiver.DisableInputs();
            }
        }

        Time.timeScale = 0f;
    }

    public void UnpauseNoVisuals()
    {
        paused = false;

        for (int i = 0; i < inputControllers.Length; i++)
        {
            if (inputControllers[i].TryGetComponent<IInputReceivable>(out IInputReceivable inputReceiver))
            {
                inputReceiver.EnableInputs();
            }
        }

        Time.timeScale = 1f;
    }

    public void GoMainMenu()
    {
        UnpauseNoVisuals();

        // Time is restored before the wipe starts, so the next scene does not begin at timeScale
        // 0.
        WipeTransition.Instance.Reset(() =>
        {
            SceneManager.LoadScene(mainMenuScene);
        });
    }

    public void SkipLevel()
    {
        UnpauseNoVisuals();

        WipeTransition.Instance.Reset(() =>
        {
            LevelAsset currLevel = PlayerController.Instance.CurrLevel;
            LevelAsset nextLevel = PlayerController.Instance.LevelList.GetNextLevel(currLevel);
            // If there is no next level the callback loads nothing.
            if (nextLevel != null)
                SceneManager.LoadScene(nextLevel.sceneName);
        });
    }

    public void QuitToDesktop()
    {
        Application.Quit();
        Debug.Log("Quit");
    }
}
