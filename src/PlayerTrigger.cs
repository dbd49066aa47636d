using UnityEngine;

/// <summary>
/// A trigger that reacts when the player enters it.
/// </summary>
public abstract class PlayerTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders whose object holds a PlayerController count.
        if (collision.TryGetComponent(out PlayerController pc))
        {
            OnTriggered(pc);
        }
    }

    protected abstract void OnTriggered(PlayerController pc);
}
