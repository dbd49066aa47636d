using UnityEngine;

public class Carrier : MonoBehaviour
{
    // Parent any elements taken on the platform.
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Parenting makes anything touching the platform move with it.
        collision.transform.SetParent(transform); 
    }

    // Deparent items that leave the platform.
    private void OnCollisionExit2D(Collision2D collision)
    {
        // World position is kept, so riders stay where they are when they leave.
        collision.transform.SetParent(null, true);
    }

    private void OnDestroy()
    {
        // Deparent everything on the platform as it disappears.
        while (transform.childCount > 0)
        {
            // Always takes child 0 because each reparent shrinks the child list.
            transform.GetChild(0).SetParent(null, true);
        }
    }
}
