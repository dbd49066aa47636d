/*
 * Exposes specialMask through a static Instance that the most recent Awake assigns.
 */
using UnityEngine;

public class LayerManager : MonoBehaviour
{
   public static LayerManager Instance;

    public LayerMask specialMask;

    private void Awake()
    {
        Instance = this;
    }
}
