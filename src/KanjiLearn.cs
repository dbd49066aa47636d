/*
 * A kanji to be learned in the level. On player contact it reports its tile to
 * PlayerController.LearnKanji, reparents under the player, tweens above the head while scaling up,
 * and pauses the game without showing menus. After timeAbovePlayer it opens KanjiLearnMenu for the
 * tile. Tweens use SetUpdate(true) and the wait uses realtime, so all of it runs while the game is
 * paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class KanjiLearn : PlayerTrigger
{

    [Header("Move Above Player")]
    public float heightAbovePlayer = 1f;
    public float moveTime = 1f;
    public float upScale = 1f;
    public float timeAbovePlayer = 1f;

    [Header("Bounce Collect")]
    public float collectForce;
    public Vector2 xForce;

    [Header("References")]
    public TMP_Text kanjiLabel;
    public KanjiTile kt;

    private Rigidbody2D rb;


    void OnEnable()
    {
        kanjiLabel.text = kt.KanjiPhrase;
        rb = GetComponent<Rigidbody2D>();
    }

    protected override void OnTriggered(PlayerController pc)
    {
        pc.LearnKanji(kt, this);
        MoveAbovePlayer(pc);
    }

    public void MoveAbovePlayer(PlayerController pc)
    {
        transform.SetParent(pc.transform);
        // Local move because the object is now a child of the player and follows it.
        transform.DOLocalMove(new Vector3(0, heightAbovePlayer), moveTime).SetEase(Ease.InOutCirc).SetUpdate(true);
        transform.DOScale(new Vector3(upScale, upScale, upScale), moveTime).SetEase(Ease.InOutCirc).SetUpdate(true);
        PauseMenu.Instance.PauseNoVisuals();
        StartCoroutine(LearnRoutine());
    }

    private IEnumerator LearnRoutine()
    {
        yield return new WaitForSecondsRealtime(timeAbovePlayer);
        KanjiLearnMenu.Instance.DisplayLearn(kt);
    }

    public void Disappear()
    {
        Destroy(gameObject);
    }

    public void BounceCollect()
    {
        rb.isKinematic = false;
        // Horizontal impulse is random between xForce.x and xForce.y; vertical is collectForce;
        // the object is removed after 10 seconds.
        Vector2 bounce = new Vector2(Random.Range(xForce.x, xForce.y), collectForce);
        rb.AddForce(bounce, ForceMode2D.Impulse);
        Destroy(gameObject, 10f);
    }
}
