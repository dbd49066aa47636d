/*
 * Bobs an object around a water surface. A coroutine sets its y from floatCenter plus a curve
 * sampled over a looping phase. Start checks for water under the object's lower edge and, if it
 * finds a block, makes its rigidbody kinematic and follows that block's OnUpdatedWaterTop events,
 * which move floatCenter. Entering a WaterBlock trigger moves the subscription to that block and
 * restarts the routine.
 */
using System.Collections;
using UnityEngine;

public class Floatie : MonoBehaviour, IWaterAffectable
{
    public AnimationCurve floatCurve;
    public float floatHeight = 0.25f;
    public float floatsPerSecond = 0.5f;
    public float verticalOffset = -0.25f;

    bool inWater = false;
    float floatCenter;
    Collider2D col;

    Coroutine floatRoutine;

    WaterBlock waterBlock;

    private void Start()
    {
        col = GetComponent<Collider2D>();
        FindWaterBlock(); // If starting overlapping water, get updates on the block.
        if (waterBlock != null)
        {
            inWater = true;
            waterBlock.OnUpdatedWaterTop += UpdateFloatCenter;
            if (TryGetComponent(out Rigidbody2D rb))
            {
                rb.isKinematic = true;
            }
        }
        // floatCenter starts at the object's own y and changes only when a subscribed water block
        // reports a new top.
        floatCenter = transform.position.y;
        floatRoutine = StartCoroutine(FloatRoutine());
    }

    public void OnEnterWater(GameObject waterSource)
    {
        if (!inWater)
        {
            inWater = true;
            floatRoutine = StartCoroutine(FloatRoutine());
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.TryGetComponent(out WaterBlock wb))
        {
            EnterWaterSource(wb);
        }
    }

    /// <summary>
    /// Restarting the routine here resets the phase t to 0, so the bob starts over on each new
    /// block.
    /// </summary>
    private void EnterWaterSource(WaterBlock wb)
    {
        inWater = true;

        // Only the latest water block reports to this float.
        if (waterBlock != null) waterBlock.OnUpdatedWaterTop -= UpdateFloatCenter;
        waterBlock = wb;
        waterBlock.OnUpdatedWaterTop += UpdateFloatCenter; // Move float with water.

        if (floatRoutine != null)
            StopCoroutine(floatRoutine);
        floatRoutine = StartCoroutine(FloatRoutine());
    }


    public void OnExitWater(GameObject waterSource)
    {
    }

    private IEnumerator FloatRoutine()
    {
        float t = 0;

        while(true)
        {
            // While out of water the routine waits a frame at a time and keeps t, so bobbing
            // resumes at the same phase.
            if(!inWater)
            {
                yield return null;
                continue;
            }

            t += Time.deltaTime * floatsPerSecond;
            // t is a phase that wraps past 1; at floatsPerSecond 0.5 one cycle takes two seconds,
            // and subtracting 1 keeps the overshoot.
            if (t > 1) t--;
            float offset = floatCurve.Evaluate(t) * floatHeight;

            // y is set absolutely, e.g. floatCenter 2, curve value 0.5, floatHeight 0.25 and
            // offset -0.25 give 2 + 0.125 - 0.25 = 1.875.
            transform.position = new Vector3(transform.position.x, offset + floatCenter + verticalOffset, transform.position.z);
            yield return new WaitForFixedUpdate();
        }
    }

    private void UpdateFloatCenter(Vector3 newCenter)
    {
        floatCenter = newCenter.y;
    }

    private void FindWaterBlock()
    {
        Collider2D[] hits = new Collider2D[10];
        // Samples the point half the collider's height below the transform, on the special layer
        // mask.
        hits = Physics2D.OverlapPointAll(transform.position - new Vector3(0, col.bounds.size.y / 2), LayerManager.Instance.specialMask);
        if (hits.Length == 0)
        {
            inWater = false;
            return;
        }
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].TryGetComponent(out WaterBlock wb))
            {
                waterBlock = wb;
                return;
            }
        }

        // Reached when there are hits but none carries a WaterBlock.
        inWater = false;
    }
}
