/*
 * Shakes the camera around the position it had when this component was enabled, for a given
 * intensity and duration, restarting any shake already running. Each frame picks a fresh random
 * point within intensity of that position and moves toward it by the curve's value at the elapsed
 * fraction, then snaps back at the end. Pausing through PauseMenu stops the shake and restores the
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Screenshake : MonoBehaviour
{
    public static Screenshake Instance;

    public Camera camera;
    public AnimationCurve shakeCurve;

    Vector3 startPos;
    Coroutine shakeRoutine;

    private void OnEnable()
    {
        Instance = this;

        // Captured once per enable, so a camera that moves later is still pulled back to this
        // point.
        startPos = camera.transform.position;

        PauseMenu.OnPauseNoVisuals += StopShake;
    }

    private void OnDisable()
    {
        PauseMenu.OnPauseNoVisuals -= StopShake;
    }

    public void Shake(float intensity, float duration)
    {
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
        }
        shakeRoutine = StartCoroutine(ShakeRoutine(intensity, duration));
    }

    IEnumerator ShakeRoutine(float intensity, float duration)
    {
        float time = 0f;
        while (time < duration)
        {
            // The random point is offset from the rest position, and the curve blends from the
            // rest position toward it. A curve value of 0.5 lands halfway.
            Vector3 randomPoint = Random.insideUnitSphere * intensity + startPos;

            Vector3 v = Vector3.Lerp(startPos, randomPoint, shakeCurve.Evaluate(time / duration));

            camera.transform.position = v;

            time += Time.deltaTime;
            yield return null;
        }

        ShakeEndReset();
    }

    void ShakeEndReset()
    {
        camera.transform.position = startPos;
    }

    void StopShake()
    {
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
        }
        ShakeEndReset();
    }
}
