/*
 * Runs UnityEvent handlers assigned in the inspector whenever this listener's kanji is drawn.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class KanjiListenEvent : KanjiListener
{
    public UnityEvent onListen;

    protected override void Activate(string kanjiPhrase, PlayerController player)
    {
        onListen?.Invoke();
    }
}
