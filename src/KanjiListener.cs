/*
 * Base for objects that react to a drawn kanji: it subscribes to KanjiBroadcast on Start and calls
 * Activate only when the drawn phrase equals the kanji field exactly.
 */
using UnityEngine;

public abstract class KanjiListener : MonoBehaviour
{
    public string kanji;

    protected virtual void Start()
    {
        KanjiBroadcast.Instance.OnKanjiDrawn += Listen;
    }

    protected virtual void OnDisable()
    {
        KanjiBroadcast.Instance.OnKanjiDrawn -= Listen;
    }

    protected virtual void Listen(string kanjiPhrase, PlayerController player)
    {
        if(kanjiPhrase == kanji)
        {
            Activate(kanjiPhrase, player);
        }
    }

    protected abstract void Activate(string kanjiPhrase, PlayerController player);
}
