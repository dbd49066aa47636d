/*
 * Slows the player and changes its gravity while in water, scaling the speed and gravity recorded
 * at Start by the water factors and restoring them on exit.
 */
using UnityEngine;

public class SpeedController : MonoBehaviour, IWaterAffectable
{
    public PlayerController pc;
    float regularSpeed;
    public float waterSpeedFactor;

    float regularGravity;
    public float waterGravityFactor;

    bool inWater;
    public bool startInWater = false;

    private void Start()
    {
        regularSpeed = pc.MoveSpeed;
        // PlayerController sets Rb in its own Start, which may not have run yet, so the body is
        // fetched directly when Rb is still null.
        if (pc.Rb == null)
        {
            regularGravity = pc.gameObject.GetComponent<Rigidbody2D>().gravityScale;
        }
        else
        {
            regularGravity = pc.Rb.gravityScale;
        }

        inWater = startInWater;
        if (startInWater)
        {
            pc.MoveSpeed = regularSpeed * waterSpeedFactor;
            pc.gameObject.GetComponent<Rigidbody2D>().gravityScale = regularGravity * waterGravityFactor;
        }
    }

    public void OnEnterWater(GameObject waterSource)
    {
        // The inWater flag keeps repeat entries from compounding: with speed 5 and factor 0.5, any
        // number of entries gives 2.5, and exit restores 5.
        if (!inWater)
        {
            pc.MoveSpeed = regularSpeed * waterSpeedFactor;
            pc.Rb.gravityScale = regularGravity * waterGravityFactor;
            inWater = true;
            Debug.Log("played is now in water");
        }
    }


    public void OnExitWater(GameObject waterSource)
    {
        if (inWater)
        {
            pc.MoveSpeed = regularSpeed;
            pc.Rb.gravityScale = regularGravity;
            inWater = false;
            Debug.Log("played is now out of water");
        }
    }
}
