using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{
    public TMP_Text thisLevelName;
    public TMP_Text nextLevelName;
    public Image nextLevelSnapshot;
    public Button nextLevelButton;

    private bool atEndScreen = false;

    private void Start()
    {
        // Subscribed in Start. Removal in OnDisable checks for null because PlayerController may
        // already be gone.
        PlayerController.Instance.OnContinueInput += GoNext;
    }
    private void OnDisable()
    {
        if (PlayerController.Instance != null)
            PlayerController.Instance.OnContinueInput -= GoNext;
    }

    // Pressing enter or X button will activate the next level. No need to explicitly target the button.
    private void GoNext(InputAction.CallbackContext val)
    {
        // Continue input does nothing until SetupNextLevel has run.
        if (atEndScreen)
            PlayNextLevel();
    }

    public void PlayNextLevel()
    {
        PlayerController.Instance.PlayNextLevel();
        AudioManager.Instance.PlayButtonClick();
    }

    public void ReplayLevel()
    {
        AudioManager.Instance.PlayButtonClick();
        PlayerController.Instance.ReplayLevel();
    }

    /// <summary>
    /// Called when a level is won. It fills the panel from the level after the current one, if
    /// there is one, and arms continue input.
    /// </summary>
    public void SetupNextLevel()
    {
        LevelAsset currLevel = PlayerController.Instance.CurrLevel;
        LevelAsset nextLevel = PlayerController.Instance.LevelList.GetNextLevel(currLevel);
        thisLevelName.text = currLevel.levelName;
        if (nextLevel != null)
        {
            nextLevelName.text = nextLevel.levelName;
            nextLevelSnapshot.sprite = nextLevel.levelSnapshot;
        }

        atEndScreen = true;
    }
}
