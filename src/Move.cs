/*
 * Moves a platform in two ways. The UntilWall methods set a constant rigidbody velocity, and a
 * collision with a hitStopMask layer sets it back to zero. MoveUp and MoveRight instead tween the
 * transform a set distance with DOTween.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Platform movement methods that can be called from event systems.
/// </summary>
public class Move : MonoBehaviour
{
    public float moveSpeed = 1;
    /// <summary>
    /// When true a new tween request kills a running one; when false the request is ignored until
    /// the running tween ends.
    /// </summary>
    public bool interruptMoves = false;

    Rigidbody2D rb;

    [SerializeField] // The platform will try to stay away from any colliders on the specified mask.
    private LayerMask hitStopMask;

    Tween moveTween = null;
    Coroutine moveCoroutine = null;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // True only when the collided layer's bit is already set in the mask, e.g. layer 8 matches
        // a mask holding layers 8 and 9.
        if ((hitStopMask.value) == (hitStopMask.value | (1 << collision.gameObject.layer)))
        {
            WallDetected();
        }
    }

    private void WallDetected()
    {
        StopMove();
    }


    private void StopMove()
    {
        rb.velocity = Vector2.zero;
    }

    public void MoveUpUntilWall()
    {
        StopMove();
        rb.velocity = new Vector2(0, moveSpeed);
    }

    public void MoveDownUntilWall()
    {
        StopMove();
        rb.velocity = new Vector2(0, -moveSpeed);

    }

    public void MoveRightUntilWall()
    {
        StopMove();
        rb.velocity = new Vector2(moveSpeed, 0);

    }

    public void MoveLeftUntilWall()
    {
        StopMove();
        rb.velocity = new Vector2(-moveSpeed, 0);

    }

    public void MoveUp(float units)
    {
        if (moveTween != null && moveTween.IsActive())
        {
            if (interruptMoves) moveTween.Kill();
            else return; // Move is in progress, so early return.
        }
        
        // DOMoveY takes a duration as its second argument, so moveSpeed acts here as seconds per
        // move.
        moveTween = transform.DOMoveY(transform.position.y + units, moveSpeed);
    }

    public void MoveRight(float units)
    {
        if (moveTween != null && moveTween.IsActive())
        {
            if (interruptMoves) moveTween.Kill();
            else return;
        }

        moveTween = transform.DOMoveX(transform.position.x + units, moveSpeed);
    }
}
