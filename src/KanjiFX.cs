/*
 * Per-tile effects, found through the tile's kanjiFX field. PlayFX, called by KanjiBroadcast when
 * the tile is used, shakes the screen and plays the success clip. It also drives the Volume's
 * vignette and bloom along effectCurve, fades and moves the kana label, and shows cracks while
 * shaking the tile. UseFail gives feedback for a spent tile: it tints the cracks and shakes again
 * from the position recorded at use. Start subscribes to KanjiBroadcast.Instance, which must
 * already be enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class KanjiFX : MonoBehaviour
{
    public ParticleSystem ps;
    public Color kanjiColor;
    public Color kanaColor;
    public Color vignetteColor;
    public float vignetteIntensity;
    public float bloomIntensity;
    public AnimationCurve effectCurve;
    public float effectTime;

    [Header("Kana Label")]
    public TMP_Text kanaLabel;
    public float kanaMoveTime = 1f;
    public GameObject kanaMovePoint;
    
    [Header("Tile FX")]
    public Image cracks;
    public float tileShakeAmt = 1f;
    public float tileShakeDuration = 1f;

    [Header("Use Fail")]
    public Color useFailColor;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip successClick;
    public AudioClip failureClick;



    private KanjiTile kt;
    private Coroutine fxRoutine, failRoutine;
    private Vector3 preShakePos;
    /// <summary>
    /// Screenshake strength and duration used on every successful use.
    /// </summary>
    private float shakeIntensity = 0.5f, shakeTime = 0.5f;


    private Tween failColorTween, failPositionTween;

    private void Start()
    {
        KanjiBroadcast.Instance.OnKanjiDrawn += ImmediatelyEndFX;
        kt = GetComponent<KanjiTile>();
    }

    public virtual void PlayFX(Volume v)
    {
        Screenshake.Instance.Shake(shakeIntensity, shakeTime);
        audioSource.PlayOneShot(successClick);
        PlayPostProcessingFX(v);
        ShowKanaLabel();
        MarkKanjiUsed();
    }

    public virtual void PlayPostProcessingFX(Volume v)
    {
        Vignette vig;
        // The profile must hold Vignette and Bloom overrides, because the routine writes to both.
        v.profile.TryGet(out vig);
        Bloom b;
        v.profile.TryGet(out b);
        fxRoutine = StartCoroutine(PostProcessingRoutine(vig, b));
    }

    private IEnumerator PostProcessingRoutine(Vignette vig, Bloom b)
    {
        float t = 0f;
        // Same hue at zero alpha, so lerping by y fades the vignette colour in.
        Color startVigColor = new Color(vignetteColor.r, vignetteColor.g, vignetteColor.b, 0);
        while (t < effectTime)
        {
            t += Time.deltaTime;
            // With effectTime 2, after 0.5 s the curve is sampled at 0.25 and each value scales
            // from 0 by its output; nothing resets them after the loop, so they keep the last
            // sampled values.
            float y = effectCurve.Evaluate(t / effectTime);
            vig.color.value = Color.Lerp(startVigColor, vignetteColor, y);
            vig.intensity.value = Mathf.Lerp(0, vignetteIntensity, y);
            b.intensity.value = Mathf.Lerp(0, bloomIntensity, y);
            yield return null;
        }


    }

    protected virtual void ShowKanaLabel()
    {
        kanaLabel.text = kt.Hiragana;
        kanaLabel.color = new Color(1, 1, 1, 0);
        kanaLabel.DOColor(Color.white, kanaMoveTime);
        kanaLabel.transform.DOMove(kanaMovePoint.transform.position, kanaMoveTime).SetEase(Ease.OutElastic);
    }

    protected virtual void MarkKanjiUsed()
    {
        cracks.gameObject.SetActive(true);
        transform.DOShakePosition(tileShakeDuration, tileShakeAmt);
        // FailRoutine snaps the tile back here before its own shake, so repeated failures do not
        // drift.
        preShakePos = transform.position;
    }

    public void UseFail()
    {
        if (failRoutine != null) StopCoroutine(failRoutine);
        failRoutine = StartCoroutine(FailRoutine());
    }

    IEnumerator FailRoutine()
    {
        cracks.color = useFailColor;
        // Previous fail tweens are killed so rapid repeated failures restart instead of stacking.
        if (failColorTween != null) failColorTween.Kill();
        failColorTween = cracks.DOColor(Color.black, tileShakeDuration);
        audioSource.PlayOneShot(failureClick);
        transform.position = preShakePos;
        if (failPositionTween != null) failPositionTween.Kill();
        failPositionTween = transform.DOShakePosition(tileShakeDuration, tileShakeAmt);
        yield break;
    }


    void ImmediatelyEndFX(string kanjiDrawn, PlayerController player)
    {
        
    }
}
