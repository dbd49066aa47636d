/*
 * Runs the hotbar of kanji tiles. It instantiates tiles into a grid when the level restarts and
 * maps number-key actions and tile buttons to tile indices. When a usable tile fires, it plays
 * that tile's screen effects at once and raises OnKanjiDrawn with the phrase and player after
 * activateTime. A static Instance lets pickups and effects reach it. Two flags gate use:
 * inputsEnabled blocks UseTile(int) outright, while lockedOut, set during UseRoutine's wait, only
 * blocks the key-press path, so button clicks still get through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;

public class KanjiBroadcast : MonoBehaviour, IInputReceivable
{
    public delegate void KanjiEvent(string kanjiDrawn, PlayerController player);

    [Header("References")]
    [SerializeField] private PlayerController playerController;
    [SerializeField] private GridLayoutGroup gridLayout;
    [Header("Attach by Scene")]
    public Volume fxVolume;

    [Header("FX")]
    [SerializeField] private TMP_Text giantKanji;
    [SerializeField] private TMP_Text giantKana;


    [Header("Setting")]
    [SerializeField] private float activateTime = 0.5f;
    [SerializeField] private float textVisualsDuration = 1f;

    readonly private float visualTweenTime = 0.5f;
    private Vector3 endPos = new Vector3(0, 10, 0);
    private Vector3 startPos = new Vector3(0, 0, 0);
    private readonly Vector3 particlePos = new Vector3(0, -8, 0);


    [Header("Level")]
    [SerializeField] private GameObject[] startingTiles;

    // Events
    public event KanjiEvent OnKanjiDrawn;
    /// <summary>
    /// Assigned in OnEnable, so subscribers that read it in their own Start need this object
    /// enabled first.
    /// </summary>
    public static KanjiBroadcast Instance;

    KanjiTile[] tiles;

    Vector3 giantKanjiScale;
    bool inputsEnabled; // Whether or not to allow inputs by player
    bool lockedOut; // Locked out temporarily

    private void OnEnable()
    {
        Instance = this;
        playerController.OnLevelRestart += SetTiles;
        // The fields start as offsets from screen centre: on a 1920x1080 screen endPos becomes
        // (960, 550, 0) and startPos (960, 540, 0), so the kanji rises 10 pixels.
        endPos.Set(endPos.x + Screen.width/2f, endPos.y + Screen.height/2f, 0);
        startPos.Set(startPos.x + Screen.width / 2f, startPos.y + Screen.height / 2f, 0);
        // Cached so PlayFX can restore the inspector scale before each showing.
        giantKanjiScale = giantKanji.transform.localScale;
        inputsEnabled = true;
        lockedOut = false;
    }
    
    private void SetTiles()
    {
        // Place tiles in grid
        tiles = new KanjiTile[startingTiles.Length];
        for (int i = 0; i < startingTiles.Length; i++)
        {
            GameObject gobj = Instantiate(startingTiles[i], gridLayout.transform);
            tiles[i] = gobj.GetComponent<KanjiTile>();
            // Hotkey labels are one-based: index 0 shows "1", matching Tile0 on the first key.
            tiles[i].Init(this, i, (i+1).ToString());
        }
    }

    public void AddKanjiToBar(GameObject kt)
    {
        // Appends one slot, so with three tiles the new one gets index 3 and label "4"; SetTiles
        // must have run so tiles is not null.
        int currentLength = tiles.Length;
        System.Array.Resize(ref tiles, currentLength + 1);
        GameObject gobj = Instantiate(kt, gridLayout.transform);
        tiles[currentLength] = gobj.GetComponent<KanjiTile>();
        tiles[currentLength].Init(this, currentLength, (currentLength + 1).ToString());
    }

    public void SetVolume(Volume v)
    {
        fxVolume = v;
    }

    /// <summary>
    /// Call bindings for each key press
    /// </summary>

    public void Tile0(InputAction.CallbackContext val)
    {
        // Tile0 to Tile9 map keys to indices 0 to 9, so keys reach at most ten tiles; UseTile
        // ignores indices past the end.
        UseTile(0, val);
    }
    public void Tile1(InputAction.CallbackContext val)
    {
        UseTile(1, val);
    }
    public void Tile2(InputAction.CallbackContext val)
    {
        UseTile(2, val);
    }
    public void Tile3(InputAction.CallbackContext val)
    {
        UseTile(3, val);
    }
    public void Tile4(InputAction.CallbackContext val)
    {
        UseTile(4, val);
    }
    public void Tile5(InputAction.CallbackContext val)
    {
        UseTile(5, val);
    }
    public void Tile6(InputAction.CallbackContext val)
    {
        UseTile(6, val);
    }
    public void Tile7(InputAction.CallbackContext val)
    {
        UseTile(7, val);
    }
    public void Tile8(InputAction.CallbackContext val)
    {
        UseTile(8, val);
    }
    public void Tile9(InputAction.CallbackContext val)
    {
        UseTile(9, val);
    }

    private void UseTile(int tileID, InputAction.CallbackContext val)
    {
        // A callback can arrive for several action phases; acting only when the action triggered
        // this frame keeps one press from using a tile more than once.
        if (val.action.triggered)
        {
            if (lockedOut) return;
            UseTile(tileID);
        }
    }


    public void EnableInputs()
    {
        inputsEnabled = true;
    }

    public void DisableInputs()
    {
        inputsEnabled = false;
    }
    public void UseTile(int tileID)
    {
        if (!inputsEnabled) return;
        // Out-of-range ids are ignored, e.g. Tile9 pressed with only four tiles.
        if (tileID < 0 || tileID >= tiles.Length) return;
        if (tiles[tileID] == null) return;
        // A tile that reports unusable without having been used (Usable is virtual) returns
        // silently; a spent tile plays its failure feedback instead.
        if (!tiles[tileID].Usable())
        {
            if (tiles[tileID].HasBeenUsed())
            {
                tiles[tileID].UseFail();
            }
            return;
        }
        KanjiTile kt = tiles[tileID];
        
        // Visuals start immediately, while the event waits in UseRoutine.
        PlayFX(kt.kanjiFX, kt);
        StartCoroutine(UseRoutine(kt));
    }

    private IEnumerator UseRoutine(KanjiTile kt)
    {
        kt.Use();
        // Held for activateTime so key presses cannot stack a second tile inside the delay.
        lockedOut = true;
        yield return new WaitForSeconds(activateTime);
        OnKanjiDrawn?.Invoke(kt.KanjiPhrase, playerController);
        lockedOut = false;
    }

    private void PlayFX(KanjiFX kfx, KanjiTile kt)
    {
        // Particle System setup
        if (kfx.ps != null)
        {
            // Detached from the tile so the grid's transform no longer scales or places it, then
            // shown at a fixed world point.
            kfx.ps.transform.SetParent(null);
            kfx.ps.transform.localScale = new Vector3(1, 1, 1);
            kfx.ps.transform.position = particlePos;
            kfx.ps.Play();
        }
        // Set up kanji color
        giantKanji.transform.localScale = giantKanjiScale;
        giantKanji.text = kt.KanjiPhrase;
        giantKana.text = kt.Hiragana;
        // Reapplying the configured colours also restores the alpha that TurnoffRoutine faded to
        // zero.
        giantKanji.color = kfx.kanjiColor;
        giantKana.color = kfx.kanaColor;
        giantKanji.gameObject.SetActive(true);
        // Set up Kanji location
            // Move the text to the top of the screen
        giantKanji.transform.position = startPos;
        giantKanji.transform.DOMove(endPos, visualTweenTime).SetEase(Ease.OutCubic);
        giantKana.gameObject.SetActive(true);
        kfx.PlayFX(fxVolume);

        StartCoroutine(TurnoffRoutine(kfx, kt));
    }

    private IEnumerator TurnoffRoutine(KanjiFX kfx, KanjiTile kt)
    {
        
        // With defaults the text stays for 1 s, fades over 0.5 s and is hidden at 1.5 s after use.
        yield return new WaitForSeconds(textVisualsDuration);
        giantKanji.DOColor(new Color(giantKanji.color.r, giantKanji.color.g, giantKanji.color.b, 0), visualTweenTime);
        giantKana.DOColor(new Color(giantKana.color.r, giantKana.color.g, giantKana.color.b, 0), visualTweenTime);
        if (kfx.ps != null)
        {
            kfx.ps.Stop();
        }

        yield return new WaitForSeconds(visualTweenTime);
        TurnOffFXImmediate();
    }

    private void TurnOffFXImmediate()
    {
        giantKanji.gameObject.SetActive(false);
        giantKana.gameObject.SetActive(false);
    }
}
