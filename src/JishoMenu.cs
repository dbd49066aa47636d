/*
 * A PauseMenu variant driven by the Jisho input instead of the pause input. Awake spawns one tile
 * per jisho entry under the layout and shows the first entry's text; SetupKanji copies any tile's
 * four strings into the labels. Pause and Unpause reuse the base freeze and panel tween and add
 * the book's Open animation flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class JishoMenu : PauseMenu
{
    [Header("Jisho")]
    public Jisho jisho;
    public GameObject dictionaryLayout;
    public TMP_Text kanjiLabel, kanaLabel, romajiLabel, definitionLabel;
    public Animator bookAnimator;

    private void Awake()
    {
        foreach (GameObject dictEntry in jisho.kanjiList)
        {
            GameObject kt = Instantiate(dictEntry, dictionaryLayout.transform);
            kt.GetComponent<KanjiTile>().DictionaryInit(this);
        }

        // Reads from the prefab in kanjiList, not the spawned copy, and needs the list to hold at
        // least one entry.
        SetupKanji(jisho.kanjiList[0].GetComponent<KanjiTile>());
    }

    protected override void Start()
    {
        // Overrides the base Start without calling it, so this menu listens only to OnJishoInput.
        PlayerController.Instance.OnJishoInput += PauseInput;
    }

    protected override void OnDisable()
    {
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.OnJishoInput -= PauseInput;
        }
    }

    public override void Pause()
    {
        base.Pause();

        bookAnimator.SetBool("Open", true);
    }

    public override void Unpause()
    {
        base.Unpause();

        bookAnimator.SetBool("Open", false);
    }

    public void SetupKanji(KanjiTile kt)
    {
        kanjiLabel.text = kt.KanjiPhrase;
        kanaLabel.text = kt.Hiragana;
        romajiLabel.text = kt.Romaji;
        definitionLabel.text = kt.Definition;
    }
}
