/*
 * Moves a fire effect toward a target, raising a progress event every frame and a completion event
 * on arrival. StartBurn plays the particles and launches the movement coroutine, while drawing
 * this listener's kanji stops both.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves towards the nearest target while on fire.
/// </summary>
public class Burn : KanjiListener
{
    public float burnSpeed;
    /// <summary>
    /// Arrival threshold in world units; the loop completes once the remaining distance drops below
    /// it.
    /// </summary>
    readonly float closeEnoughValue = 0.1f;

    public ParticleSystem ps;

    public delegate void BurnEvent(GameObject burn);
    public event BurnEvent OnBurnComplete;
    public event BurnEvent OnBurnProgress;

    public void StartBurn(Transform toTarget)
    {
        ps.Play();
        StartCoroutine(BurnRoutine(toTarget));
    }

    public void StopBurn()
    {
        ps.Stop();
        OnBurnComplete?.Invoke(gameObject);
    }

    public void Extinguish()
    {
        ps.Stop();
        StopAllCoroutines();
    }

    private IEnumerator BurnRoutine(Transform toTarget)
    {
        while(true)
        {
            // Move towards target.
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, toTarget.position, burnSpeed * Time.deltaTime);

            // If close enough, complete burning.
            if(Vector3.Distance(gameObject.transform.position, toTarget.transform.position) < closeEnoughValue)
            {
                // Completion is raised here and the routine exits, so OnBurnProgress is not raised
                // on the arriving frame.
                StopBurn();
                yield break;
            }

            OnBurnProgress?.Invoke(gameObject);
            yield return null;
        }
    }

    /// <summary>
    /// Extinguish stops the coroutine without calling StopBurn, so OnBurnComplete is not raised for
    /// a burn put out this way.
    /// </summary>
    protected override void Activate(string kanjiPhrase, PlayerController player)
    {
        Extinguish();
    }
}
