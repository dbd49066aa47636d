using UnityEngine;

/// <summary>
/// A water trigger: tells whatever enters or leaves it, and reports when its top surface moves.
/// </summary>
public class WaterBlock : MonoBehaviour
{
    public delegate void WaterTopEvent(Vector3 top);
    public event WaterTopEvent OnUpdatedWaterTop;

    Collider2D col;
    Vector3 lastTop;

    private void Start()
    {
        col = GetComponent<Collider2D>();
        lastTop = WaterTop();
    }

    private void Update()
    {
        // Raised whenever the top surface has moved since the last frame, e.g. while a Move raises it.
        Vector3 top = WaterTop();
        if (top != lastTop)
        {
            lastTop = top;
            OnUpdatedWaterTop?.Invoke(top);
        }
    }

    private Vector3 WaterTop()
    {
        return new Vector3(col.bounds.center.x, col.bounds.max.y, 0);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        foreach (IWaterAffectable affected in collision.GetComponents<IWaterAffectable>())
        {
            affected.OnEnterWater(gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        foreach (IWaterAffectable affected in collision.GetComponents<IWaterAffectable>())
        {
            affected.OnExitWater(gameObject);
        }
    }
}
