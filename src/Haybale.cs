/*
 * Sets the bale on fire when its kanji is drawn: a burn spawned at the top travels to the bottom,
 * then collision is disabled, the burned animation plays and the bale is destroyed a second later.
 */
using UnityEngine;

public class Haybale : KanjiListener
{
    public Transform baleTop;
    public Transform baleBottom;
    public GameObject burnPrefab;

    protected override void Activate(string kanjiPhrase, PlayerController player)
    {
        Burn burn = Instantiate(burnPrefab, baleTop.position, Quaternion.identity).GetComponent<Burn>();
        burn.StartBurn(baleBottom);
        burn.OnBurnComplete += BurnAway;
    }

    public void BurnAway(GameObject b)
    {
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<Animator>().SetBool("Burned", true);
        Destroy(gameObject, 1);
    }
}
