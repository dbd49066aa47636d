using UnityEngine;

/// <summary>
/// Opens the exit on kanji activation.
/// </summary>
public class ExitLock : KanjiListener
{
    public GameObject exit;

    protected override void Start()
    {
        base.Start();
        // The exit stays hidden from level start until the kanji is drawn.
        exit.SetActive(false);
    }

    protected override void Activate(string kanjiPhrase, PlayerController player)
    {
        exit.SetActive(true);
        // Switching to dynamic lets physics move this object once opened.
        GetComponent<Rigidbody2D>().isKinematic = false;
    }
}
