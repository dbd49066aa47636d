/*
 * Collectible carrying a tile prefab. On player contact it appends the tile to the hotbar through
 * KanjiBroadcast and flies off.
 */
using UnityEngine;
using TMPro;

public class KanjiPickup : PlayerTrigger
{
    [Header("References")]
    public TMP_Text kanjiLabel;
    public GameObject kanjiTile;

    [Header("Bounce Collect")]
    public float collectForce = 5f;
    public Vector2 xForce = new Vector2(-3, 3);

    void Start()
    {
        // Label text comes from the prefab's KanjiTile.
        kanjiLabel.text = kanjiTile.GetComponent<KanjiTile>().KanjiPhrase;
    }

    protected override void OnTriggered(PlayerController pc)
    {
        KanjiBroadcast.Instance.AddKanjiToBar(kanjiTile);
        BounceCollect();
    }

    public void BounceCollect()
    {
        // Disabled first so further contact cannot add the tile again while it flies away.
        GetComponent<Collider2D>().enabled = false;
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.isKinematic = false;
        Vector2 bounce = new Vector2(Random.Range(xForce.x, xForce.y), collectForce);
        rb.AddForce(bounce, ForceMode2D.Impulse);
        Destroy(gameObject, 10f);
    }
}
