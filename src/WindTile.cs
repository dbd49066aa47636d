/*
 * Kanji tile that creates an inactive wind gust on Init and activates it on each Use after the
 * base tile handling.
 */
using UnityEngine;
public class WindTile : KanjiTile
{
    public GameObject windGustPrefab;
    private GameObject windGust;
    public override void Use()
    {
        base.Use();
        windGust.SetActive(true);
    }

    public override void Init(KanjiBroadcast kb, int id, string keybind)
    {
        base.Init(kb, id, keybind);

        // Make the gust now but make it inactive.
        windGust = GameObject.Instantiate(windGustPrefab);
        windGust.SetActive(false);
    }
}
