/*
 * Eases this object horizontally toward the player, clamped to within movementLimits of its
 * starting x. When the player is farther than trackingWindow away, it eases back to the start
 * instead. Each frame closes a lerpSpeed fraction of the gap, so speed depends on frame rate, and
 * z is forced to 0.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    [SerializeField] private float movementLimits = 0.5f;
    [SerializeField] private float lerpSpeed = 0.1f;
    [SerializeField] private float trackingWindow = 4f;

    private GameObject followingObject;
    private float xStart;


    private void Start()
    {
        followingObject = PlayerController.Instance.gameObject;
        xStart = transform.position.x;
    }

    private void Update()
    {
        float xToLookAt = followingObject.transform.position.x;
        // If we are outside of the "hard" tracking window
        if (Mathf.Abs(xToLookAt - transform.position.x) > trackingWindow)
        {
            // Go back to start position.
            if (!Mathf.Approximately(transform.position.x, xStart))
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, xStart, lerpSpeed), transform.position.y, 0);
            }
        }
        else
        {
            // Otherwise just follow the player, with a limited range.
            xToLookAt = Mathf.Clamp(xToLookAt, xStart - movementLimits, xStart + movementLimits);
            // Stops updating once within 0.01 of the target.
            if (Mathf.Abs(transform.position.x - xToLookAt) > 0.01f)
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, xToLookAt, lerpSpeed), transform.position.y, 0);
            }
        }


    }
}
