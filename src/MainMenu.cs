/*
 * Opens and closes the level select by setting the OpenLevelSelect animator bool; opening also
 * calls levelSelect.SetupLevelSelect with false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] Animator menuAnimator;
    [SerializeField] LevelSelect levelSelect;

    readonly int openLevelSelect_Key = Animator.StringToHash("OpenLevelSelect");

    public void OpenLevelSelect()
    {
        menuAnimator.SetBool(openLevelSelect_Key, true);
        levelSelect.SetupLevelSelect(false);
    }

    public void CloseLevelSelect()
    {
        menuAnimator.SetBool(openLevelSelect_Key, false);
    }
}
