/*
 * Holds one kanji's phrase, kana, definition and romaji, plus whether it has been used. Init binds
 * it as a hotbar tile whose click asks KanjiBroadcast to use its index. DictionaryInit instead
 * removes the hotkey label's parent and routes clicks to JishoMenu.SetupKanji.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class KanjiTile : MonoBehaviour
{
    [SerializeField] private string kanjiPhrase, hiragana, definition, romaji;
    [SerializeField] private TMP_Text hotkey;

    public KanjiFX kanjiFX;

    private KanjiBroadcast broadcast;
    private JishoMenu jishoMenu;
    private int tileID;
    /// <summary>
    /// Base Usable and HasBeenUsed both read this flag with opposite results.
    /// </summary>
    private bool usable = true; // True if not yet used

    public string KanjiPhrase { get { return kanjiPhrase; } }
    public string Hiragana { get { return hiragana; } }

    public string Definition { get { return definition; } }

    public string Romaji { get { return romaji; } }
    
    // When we use, just disable usability
    public virtual void Use()
    {
        usable = false;
    }

    public void UseFail()
    {
        kanjiFX.UseFail();
    }

    public void ButtonUse()
    {
        // Uses the same checks as the keyboard but skips KanjiBroadcast's lockedOut.
        broadcast.UseTile(tileID);
    }

    public void DictionaryButtonUse()
    {
        jishoMenu.SetupKanji(this);
    }

    public void DictionaryInit(JishoMenu jm)
    {
        jishoMenu = jm;
        // Removes the container holding the hotkey text, so a tile set up this way can no longer
        // take Init.
        Destroy(hotkey.transform.parent.gameObject);
        GetComponent<Button>().onClick.AddListener(DictionaryButtonUse);
    }


    /// <summary>
    /// Configures the button prefab so that it binds to the correct player action
    /// </summary>
    public virtual void Init(KanjiBroadcast kb, int id, string keybind)
    {
        broadcast = kb;
        tileID = id;
        hotkey.text = keybind;
        GetComponent<Button>().onClick.AddListener(ButtonUse);
    }

    public virtual bool Usable()
    {
        return usable; 
    }

    public bool HasBeenUsed()
    {
        return !usable;
    }
}
