/*
 * Card showing a learned kanji's phrase, kana, romaji and meaning, faded through a CanvasGroup. It
 * starts transparent and click-through. DisplayLearn fills the labels, triggers Enter, fades in,
 * slides the message to learnMsgPos and sets menuOpen. The player's continue input then closes it,
 * reversing the tweens, unpausing and telling PlayerController learning is over. Tweens run on
 * unscaled time because the game is paused while shown.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class KanjiLearnMenu : MonoBehaviour
{
    public TMP_Text kanjiLabel;
    public TMP_Text kanaLabel;
    public TMP_Text romajiLabel;
    public TMP_Text meaningLabel;
    public float fadeTime = 1f;

    [SerializeField] private GameObject youLearnedMessage;
    [SerializeField] private Transform learnMsgPos;
    [SerializeField] private PauseMenu pauseMenu;

    [Header("Audio")]
    public AudioSource audioSource;

    private CanvasGroup cg;
    private Vector3 startLearnMsgPos;
    private bool menuOpen;


    public static KanjiLearnMenu Instance;

    private void OnEnable()
    {
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
        // Remembered so CloseMenu can slide the message back to where it started.
        startLearnMsgPos = youLearnedMessage.transform.position;
        Instance = this;
    }

    void Start()
    {
        PlayerController.Instance.OnContinueInput += ContinueInput;
    }

    void OnDisable()
    {
        // The null check allows the player singleton to be torn down first.
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.OnContinueInput -= ContinueInput;
        }
    }

    private void ContinueInput(UnityEngine.InputSystem.InputAction.CallbackContext val)
    {
        // Without the flag, continue presses while hidden would unpause and end learning.
        if (menuOpen) CloseMenu();
    }

    public void DisplayLearn(KanjiTile kt)
    {
        
        GetComponent<Animator>().SetTrigger("Enter");
        kanjiLabel.text = kt.KanjiPhrase;
        kanaLabel.text = "Kana: " + kt.Hiragana;
        romajiLabel.text = "Romaji: " + kt.Romaji;
        meaningLabel.text = "Meaning: " + kt.Definition;
        youLearnedMessage.transform.DOMove(learnMsgPos.position, fadeTime).SetEase(Ease.OutBounce).SetUpdate(true);
        cg.blocksRaycasts = true;
        cg.DOFade(1, fadeTime).SetEase(Ease.InCubic).SetUpdate(true);
        audioSource.Play();
        menuOpen = true;
        
    }

    public void CloseMenu()
    {
        pauseMenu.UnpauseNoVisuals();
        youLearnedMessage.transform.DOMove(startLearnMsgPos, fadeTime).SetEase(Ease.OutBounce).SetUpdate(true);
        cg.blocksRaycasts = false;
        cg.DOFade(0, fadeTime).SetEase(Ease.InCubic).SetUpdate(true);
        PlayerController.Instance.FinishedLearningKanji();
        AudioManager.Instance.PlayButtonClick();
        menuOpen = false;
    }
}
